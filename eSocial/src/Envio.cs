/*
 * Sends event batches to the SOAP service of the environment selected by
 * Configuracao.TP_Webservice and returns the service's reply as text. Each entry point wraps the
 * caller's XML in a fixed SOAP envelope and hands the full envelope back through
 * lcEnvelopeCompleto. Most failures are reported as text in lcErro (message, source and stack
 * trace) instead of being thrown. Lote chooses between the web-reference proxies and the WCF
 * connected-service clients; the WCF clients retry across TLS versions by changing the
 * process-wide ServicePointManager.SecurityProtocol. Lote2 also builds the batch wrapper around
 * one event and uses the web-reference proxies in every case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.Xml;
using System.Xml.Linq;
using System.Windows.Forms;

namespace eSocial
{
    public class Envio
    {

        /// <summary>
        /// lnMetodo 1 selects the web-reference path; every other value uses the connected-service
        /// path. A non-empty lcErro marks a failed send.
        /// </summary>
        public string Lote(string lcXML, out string lcEnvelopeCompleto, out string lcErro, int lnMetodo)
        {
            string lcRetorno = "";
            switch (lnMetodo)
            {
                case 1:
                    lcRetorno = EnviarViaWebReferences(lcXML, out lcEnvelopeCompleto, out lcErro);
                    break;
                default:
                    lcRetorno = EnviarViaConnectedServices(lcXML, out lcEnvelopeCompleto, out lcErro);
                    break;
            }

            return lcRetorno;

        }


        private string EnviarViaWebReferences(string lcXML, out string lcEnvelopeCompleto, out string lcErro)
        {


            lcErro = "";
            lcEnvelopeCompleto = "";

            string lcSoap = "<?xml version='1.0' encoding='UTF-8' ?><soap:Envelope xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance'  xmlns:xsd='http://www.w3.org/2001/XMLSchema' xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/' xmlns:v1='http://www.esocial.gov.br/schema/lote/eventos/envio/v1_1_1'><soap:Body><v1:EnviarLoteEventos><v1:loteEventos>";
            string lcSoapFim = "</v1:loteEventos></v1:EnviarLoteEventos></soap:Body></soap:Envelope>";
            // lcXML is placed inside v1:loteEventos as given, so it must already be the complete
            // batch element. The envelope is assigned before the try, so callers receive it even
            // when sending fails.
            lcEnvelopeCompleto = lcSoap + lcXML + lcSoapFim;

            try
            {


                // NT se retirar <?xml version='1.0' encoding='UTF-8' ?> do início da String, xsi e xsd ficam pendurados
                XmlDocument xml = new XmlDocument();
                xml.LoadXml(lcEnvelopeCompleto);

                XmlElement root = null;
                XmlElement result = null;

                // The document element is the soap:Envelope itself, so the whole envelope is the
                // argument handed to EnviarLoteEventos below.
                root = xml.DocumentElement;

                string lcRetorno = "";


                switch (Configuracao.TP_Webservice)
                {

                    case Configuracao.Ws.homologacao:

                        var wsLH = new wsEnviaLoteHomologacao.ServicoEnviarLoteEventos();
                        // Timeout is in milliseconds: 6 seconds per request.
                        wsLH.Timeout = 6000;
                        wsLH.SoapVersion = System.Web.Services.Protocols.SoapProtocolVersion.Soap11;
                        wsLH.ClientCertificates.Add(Configuracao.Certificado);
                        result = wsLH.EnviarLoteEventos(root);
                        // InnerXml keeps only the reply element's children.
                        lcRetorno = result.InnerXml;
                        break;

                    case Configuracao.Ws.producao:
                        var wsLP = new wsEnviaLoteProducao.ServicoEnviarLoteEventos();
                        wsLP.Timeout = 6000;
                        wsLP.SoapVersion = System.Web.Services.Protocols.SoapProtocolVersion.Soap11;
                        wsLP.ClientCertificates.Add(Configuracao.Certificado);
                        result = wsLP.EnviarLoteEventos(root);
                        lcRetorno = result.InnerXml;

                        break;
                    default:
                        // With an unknown environment the method returns "" and leaves lcErro
                        // empty, so only the message box signals the problem.
                        MessageBox.Show("Configuração de webservice não definida.");
                        lcRetorno = "";
                        break;
                }

                return lcRetorno;
            }

            catch (Exception Ex)
            {

                // The exception becomes lcErro text and control falls through to return an empty
                // string; nothing is rethrown.
                lcErro = "Falha no envio \n  Mensagem: " + Ex.Message.Trim() + "\nFonte: " + Ex.Source + "\nPilha: " + Ex.StackTrace;

            }

            return "";
        }


        private string EnviarViaConnectedServices(string lcXML, out string lcEnvelopeCompleto, out string lcErro)
        {
            lcErro = "";
            lcEnvelopeCompleto = "";

            string retorno = "";
            bool endurecido = false;
            string erro = "";

            string lcSoap = "<?xml version='1.0' encoding='UTF-8' ?><soap:Envelope xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance'  xmlns:xsd='http://www.w3.org/2001/XMLSchema' xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/' xmlns:v1='http://www.esocial.gov.br/schema/lote/eventos/envio/v1_1_1'><soap:Body><v1:EnviarLoteEventos><v1:loteEventos>";
            string lcSoapFim = "</v1:loteEventos></v1:EnviarLoteEventos></soap:Body></soap:Envelope>";
            lcEnvelopeCompleto = lcSoap + lcXML + lcSoapFim;

            // Parsing sits outside the try block, so malformed lcXML throws the parser's exception
            // to the caller instead of filling lcErro. lcEnvelopeCompleto is already set by then.
            XElement xe = XElement.Parse(lcEnvelopeCompleto);

            ServicePointManager.SecurityProtocol = SecurityProtocolType.SystemDefault;

            // Popped last-in first-out: TLS 1.2 is tried first, then 1.1, then 1.0, for at most
            // three attempts.
            Stack<SecurityProtocolType> tipoSeguranca = new Stack<SecurityProtocolType>();

            tipoSeguranca.Push(SecurityProtocolType.Tls);
            tipoSeguranca.Push(SecurityProtocolType.Tls11);
            tipoSeguranca.Push(SecurityProtocolType.Tls12);


            try
            { // método endurecido de conexão
                switch (Configuracao.TP_Webservice)
                {
                    case Configuracao.Ws.producao:
                        string enderecoProducao = @"https://webservices.envio.esocial.gov.br/servicos/empregador/enviarloteeventos/WsEnviarLoteEventos.svc";
                        var casProducao = new EndpointAddress(enderecoProducao);
                        // BasicHttpsBinding uses transport security by default. The receive limit
                        // set below lifts the 65536-byte WCF default.
                        var basProducao = new BasicHttpsBinding();
                        basProducao.Security.Transport.ClientCredentialType = HttpClientCredentialType.Certificate;
                        basProducao.MaxReceivedMessageSize = 100000000;

                        // Each pass installs one protocol globally and builds a new client. A
                        // success clears erro and stops the loop; a failure stores its message and
                        // moves to the next protocol while any remain.
                        do
                        {
                            ServicePointManager.SecurityProtocol = tipoSeguranca.Pop();
                            try
                            {
                                var _loteClient = new wsEnviarLoteProducao.ServicoEnviarLoteEventosClient(basProducao, casProducao);
                                _loteClient.ClientCredentials.ClientCertificate.Certificate = Configuracao.Certificado;
                                retorno = _loteClient.EnviarLoteEventos(xe).ToString();
                                _loteClient.Close();
                                erro = "";
                                endurecido = false;
                            }
                            catch (Exception Ex)
                            {
                                erro = Ex.Message;
                                endurecido = true;
                            }

                        } while (endurecido && (tipoSeguranca.Count() > 0));

                        // erro stays non-empty only after all three attempts fail. Throwing it
                        // sends the last message into lcErro through the outer catch.
                        if (erro != "") throw new Exception(erro);

                        break;

                    case Configuracao.Ws.homologacao:

                        string enderecoHomologacao = @"https://webservices.producaorestrita.esocial.gov.br/servicos/empregador/enviarloteeventos/WsEnviarLoteEventos.svc";
                        var casHomologacao = new EndpointAddress(enderecoHomologacao);
                        var basHomologacao = new BasicHttpsBinding();
                        basHomologacao.Security.Transport.ClientCredentialType = HttpClientCredentialType.Certificate;
                        basHomologacao.MaxReceivedMessageSize = 100000000;

                        // Same retry sequence against the restricted-production endpoint, with its
                        // own generated client type.
                        do
                        {
                            ServicePointManager.SecurityProtocol = tipoSeguranca.Pop();
                            try
                            {
                                var _loteClient = new wsEnviarLoteHomologacao.ServicoEnviarLoteEventosClient(basHomologacao, casHomologacao);
                                _loteClient.ClientCredentials.ClientCertificate.Certificate = Configuracao.Certificado;
                                retorno = _loteClient.EnviarLoteEventos(xe).ToString();
                                _loteClient.Close();
                                erro = "";
                                endurecido = false;
                            }
                            catch (Exception Ex)
                            {
                                erro = Ex.Message;
                                endurecido = true;
                            }

                        } while (endurecido && (tipoSeguranca.Count() > 0));

                        if (erro != "") throw new Exception(erro);

                        break;
                    default:
                        MessageBox.Show("Configuração de webservice não definida.");
                        retorno = "";
                        break;
                }

            }
            catch (Exception Ex)
            {

                // Message, Source and StackTrace are joined with newline characters; the method
                // then returns retorno rather than rethrowing.
                lcErro = "Falha no envio \n  Mensagem: " + Ex.Message.Trim() + "\nFonte: " + Ex.Source + "\nPilha: " + Ex.StackTrace;

            }

            return retorno;
        }




        /// <summary>
        /// Builds a one-event batch. lcXML becomes the content of a single evento whose Id is lcID
        /// trimmed, inside an envioLoteEventos that carries grupo and the employer and transmitter
        /// identification. This wrapper is then nested in the same SOAP envelope that Lote uses.
        /// There is no method choice here.
        /// </summary>
        public string Lote2(string lcXML, int tpInscEmpregador, string nrInscEmpregador, int tpInscTransmissor, string nrInscTransmissor, string lcID, int lnGrupo, out string lcEnvelopeCompleto, out string lcErro)
        {
            lcErro = "";
            lcEnvelopeCompleto = "";

            // Example: lnGrupo 1, tpInscEmpregador 1 and nrInscEmpregador "123" yield
            // <envioLoteEventos
            // grupo='1'><ideEmpregador><tpInsc>1</tpInsc><nrInsc>123</nrInsc></ideEmpregador>...
            // Numbers pass through ToString, and strings are inserted as given, so they must keep
            // the markup well-formed.
            string lcSoap = "<eSocial xmlns = 'http://www.esocial.gov.br/schema/lote/eventos/envio/v1_1_1'><envioLoteEventos grupo='" + lnGrupo.ToString() + "'><ideEmpregador><tpInsc>" + tpInscEmpregador.ToString() + "</tpInsc><nrInsc>" + nrInscEmpregador + "</nrInsc></ideEmpregador><ideTransmissor><tpInsc>" + tpInscTransmissor.ToString() + "</tpInsc><nrInsc>" + nrInscTransmissor + "</nrInsc></ideTransmissor><eventos><evento Id=\"" + lcID.Trim() + "\">";
            string lcSoapFim = "</evento></eventos></envioLoteEventos></eSocial>";

            string lcForaSoap = "<?xml version='1.0' encoding='UTF-8' ?><soap:Envelope xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance'  xmlns:xsd='http://www.w3.org/2001/XMLSchema' xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/' xmlns:v1='http://www.esocial.gov.br/schema/lote/eventos/envio/v1_1_1'><soap:Body><v1:EnviarLoteEventos><v1:loteEventos>";
            string lcForaSoapFim = "</v1:loteEventos></v1:EnviarLoteEventos></soap:Body></soap:Envelope>";

            // Nesting order is SOAP envelope, batch wrapper, the caller's event XML, then the
            // closing tags in reverse. The text is returned through lcEnvelopeCompleto even if
            // sending fails.
            lcEnvelopeCompleto = lcForaSoap + lcSoap + lcXML + lcSoapFim + lcForaSoapFim;

            try
            {
                XmlDocument xml = new XmlDocument();
                xml.LoadXml(lcEnvelopeCompleto);

                XmlElement root = null;
                XmlElement result = null;

                root = xml.DocumentElement;

                string lcRetorno = "";


                switch (Configuracao.TP_Webservice)
                {

                    case Configuracao.Ws.homologacao:

                        var wsLH = new wsEnviaLoteHomologacao.ServicoEnviarLoteEventos();
                        wsLH.Timeout = 6000;
                        wsLH.SoapVersion = System.Web.Services.Protocols.SoapProtocolVersion.Soap11;
                        wsLH.ClientCertificates.Add(Configuracao.Certificado);
                        result = wsLH.EnviarLoteEventos(root);
                        lcRetorno = result.InnerXml;
                        break;

                    case Configuracao.Ws.producao:
                        var wsLP = new wsEnviaLoteProducao.ServicoEnviarLoteEventos();
                        wsLP.Timeout = 6000;
                        wsLP.SoapVersion = System.Web.Services.Protocols.SoapProtocolVersion.Soap11;
                        wsLP.ClientCertificates.Add(Configuracao.Certificado);
                        result = wsLP.EnviarLoteEventos(root);
                        lcRetorno = result.InnerXml;

                        break;
                    default:
                        MessageBox.Show("Configuração de webservice não definida.");
                        lcRetorno = "";
                        break;
                }

                return lcRetorno;
            }

            catch (Exception Ex)
            {

                // As in the other send paths, a failure shows up only as lcErro text and an empty
                // return value.
                lcErro = "Falha no envio \n  Mensagem: " + Ex.Message.Trim() + "\nFonte: " + Ex.Source + "\nPilha: " + Ex.StackTrace;

            }

            return "";
        }



    }
}
