/*
 * Asks the SOAP service for the processing result of a batch that was already sent, identified by
 * its submission protocol, in the environment chosen by Configuracao.TP_Webservice. Lote picks the
 * client stack. Method 1 uses the web-reference proxies with an XmlElement request. Any other
 * value uses the WCF connected-service clients with an XElement request and a retry loop over TLS
 * versions. Both build the same request document, attach Configuracao.Certificado, and change
 * nothing but the process-wide ServicePointManager.SecurityProtocol, which stays set after the WCF
 * path returns.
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
    public class Consulta
    {

        /// <summary>
        /// Only the value 1 selects the web-reference path; 0, 2 or any other number falls through
        /// to the connected-service path.
        /// </summary>
        public string Lote(string lcProtocolo, int lnMetodo)
        {
            string lcRetorno = "";

            switch (lnMetodo)
            {
                case 1:
                    lcRetorno = ConsultarViaWebReferences(lcProtocolo);
                    break;
                default:
                    lcRetorno = ConsultarViaConnectedServices(lcProtocolo);
                    break;
            }
            return lcRetorno;
        }
        private string ConsultarViaWebReferences(string lcProtocolo)
        {

            // The protocol goes in as raw text between the protocoloEnvio tags. If the result is
            // not well-formed, LoadXml throws and the catch below rewraps it like any service
            // error.
            string lcXML = "<eSocial xmlns='http://www.esocial.gov.br/schema/lote/eventos/envio/consulta/retornoProcessamento/v1_0_0'><consultaLoteEventos><protocoloEnvio>" + lcProtocolo + "</protocoloEnvio></consultaLoteEventos></eSocial>";
            XmlDocument xml = new XmlDocument();
            XmlElement root = null;
            XmlElement result = null;

            try
            {

                string lcRetorno = "";

                xml.LoadXml(lcXML);

                root = xml.DocumentElement;

                switch (Configuracao.TP_Webservice)
                {

                    case Configuracao.Ws.homologacao:
                        var wsCHom = new wsConsultaHomologacao.ServicoConsultarLoteEventos();
                        // Timeout on these proxies is in milliseconds, so a reply slower than 6
                        // seconds ends in an exception that the catch rewraps.
                        wsCHom.Timeout = 6000;
                        wsCHom.SoapVersion = System.Web.Services.Protocols.SoapProtocolVersion.Soap11;
                        wsCHom.ClientCertificates.Add(Configuracao.Certificado);
                        result = wsCHom.ConsultarLoteEventos(root);
                        // InnerXml holds only the children of the reply element, without its own
                        // tag. The connected-service path returns the whole element instead, so
                        // the two methods give differently shaped strings for the same reply.
                        lcRetorno = result.InnerXml;
                        break;


                    case Configuracao.Ws.producao:
                        var wsCProd = new wsConsultaProducao.ServicoConsultarLoteEventos();
                        wsCProd.Timeout = 6000;
                        wsCProd.SoapVersion = System.Web.Services.Protocols.SoapProtocolVersion.Soap11;
                        wsCProd.ClientCertificates.Add(Configuracao.Certificado);
                        result = wsCProd.ConsultarLoteEventos(root);
                        lcRetorno = result.InnerXml;

                        break;
                    default:
                        // An unknown environment shows a message box and returns an empty string
                        // without throwing.
                        MessageBox.Show("Configuração de webservice não definida.");
                        lcRetorno = "";
                        break;
                }

                return lcRetorno;

            }
            catch (Exception Ex)
            {
                // Only the original message text is carried over; no InnerException is attached,
                // so the original type and stack trace are not passed on.
                throw new Exception("Falha na consulta " + Ex.Message.Trim() + ". (Código do Erro: 11)");
            }

        }

        private string ConsultarViaConnectedServices(string lcProtocolo)
        {

            string retorno = "";
            bool endurecido = false;
            string erro = "";

            string lcXML = "<eSocial xmlns='http://www.esocial.gov.br/schema/lote/eventos/envio/consulta/retornoProcessamento/v1_0_0'><consultaLoteEventos><protocoloEnvio>" + lcProtocolo + "</protocoloEnvio></consultaLoteEventos></eSocial>";
            // Parsing sits before the try block, so a malformed request raises the parser's
            // exception directly, without the "Falha na consulta" prefix.
            XElement xe = XElement.Parse(lcXML);

            ServicePointManager.SecurityProtocol = SecurityProtocolType.SystemDefault;

            // A stack pops last-in first-out, so the pushes below give attempts in the order TLS
            // 1.2, 1.1, 1.0, at most three per call.
            Stack<SecurityProtocolType> tipoSeguranca = new Stack<SecurityProtocolType>();

            tipoSeguranca.Push(SecurityProtocolType.Tls);
            tipoSeguranca.Push(SecurityProtocolType.Tls11);
            tipoSeguranca.Push(SecurityProtocolType.Tls12);


            try
            { // método endurecido de conexão

                switch (Configuracao.TP_Webservice)
                {

                    case Configuracao.Ws.producao:
                        string enderecoProducao = @"https://webservices.consulta.esocial.gov.br/servicos/empregador/consultarloteeventos/WsConsultarLoteEventos.svc";
                        var casProducao = new EndpointAddress(enderecoProducao);
                        var basProducao = new BasicHttpBinding(BasicHttpSecurityMode.Transport);
                        basProducao.Security.Transport.ClientCredentialType = HttpClientCredentialType.Certificate;
                        // This lifts the WCF default limit of 65536 bytes so that large result
                        // documents are not rejected on receipt.
                        basProducao.MaxReceivedMessageSize = 100000000;

                        // Each pass sets the global protocol, then builds a fresh client. A
                        // success clears erro and endurecido and ends the loop. A failure keeps
                        // its message and loops while protocols remain. Example: if the TLS 1.2
                        // call throws and the TLS 1.1 call succeeds, two passes run and retorno
                        // holds the reply serialized with XElement.ToString, its own tag included.
                        do
                        {
                            ServicePointManager.SecurityProtocol = tipoSeguranca.Pop();
                            try
                            {
                                var _loteClient = new wsConsultarLoteProducao.ServicoConsultarLoteEventosClient(basProducao, casProducao);
                                _loteClient.ClientCredentials.ClientCertificate.Certificate = Configuracao.Certificado;
                                retorno = _loteClient.ConsultarLoteEventos(xe).ToString();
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

                        // erro is non-empty here only when all three attempts failed, and it holds
                        // the TLS 1.0 attempt's message; the outer catch adds the "Falha na
                        // consulta" prefix.
                        if (erro != "") throw new Exception(erro);
                        break;

                    case Configuracao.Ws.homologacao:
                        string enderecoHomologacao = @"https://webservices.producaorestrita.esocial.gov.br/servicos/empregador/consultarloteeventos/WsConsultarLoteEventos.svc";
                        var casHomologacao = new EndpointAddress(enderecoHomologacao);
                        var basHomologacao = new BasicHttpBinding(BasicHttpSecurityMode.Transport);
                        basHomologacao.Security.Transport.ClientCredentialType = HttpClientCredentialType.Certificate;
                        basHomologacao.MaxReceivedMessageSize = 100000000;

                        do
                        {
                            ServicePointManager.SecurityProtocol = tipoSeguranca.Pop();
                            try
                            {
                                var _loteClient = new wsConsultarLoteHomologacao.ServicoConsultarLoteEventosClient(basHomologacao, casHomologacao);
                                _loteClient.ClientCredentials.ClientCertificate.Certificate = Configuracao.Certificado;
                                retorno = _loteClient.ConsultarLoteEventos(xe).ToString();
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
                throw new Exception("Falha na consulta " + Ex.Message.Trim() + ". (Código do Erro: 11)");
            }

            return retorno;
        }


    }



}
