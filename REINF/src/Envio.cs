/*
 * Sends a REINF event batch to the synchronous reception service and returns the reply XML.
 * Failures do not throw: they are reported through lcErro.
 */
using System;
using System.Xml;
using System.Windows.Forms;

namespace REINF
{
    public class Envio
    {
        /// <summary>
        /// Envia o lote como veio, sem envelope, e devolve o XML do retorno. Na falha devolve "" e
        /// lcErro no mesmo formato do envio do eSocial.
        /// </summary>
        public string Lote(string lcXML, out string lcErro)
        {
            lcErro = "";

            try
            {
                XmlDocument xml = new XmlDocument();
                // Parsing first makes malformed input fail inside the catch, before any network
                // call, and the proxy takes the parsed root element.
                xml.LoadXml(lcXML);

                var wsReinf = new wsRecepcaoLoteReinf.RecepcaoLoteReinf();
                // The timeout is in milliseconds, so a reply that takes longer than six seconds
                // ends in the catch below.
                wsReinf.Timeout = 6000;
                wsReinf.SoapVersion = System.Web.Services.Protocols.SoapProtocolVersion.Soap11;
                wsReinf.ClientCertificates.Add(Configuracao.Certificado);

                // Producao keeps the proxy's default address, and the other two choices share a
                // single address.
                switch (Configuracao.TP_Webservice)
                {
                    case Configuracao.Ws.Producao:
                        break;
                    case Configuracao.Ws.RestritoProducao:
                    case Configuracao.Ws.Homologacao:
                        wsReinf.Url = "https://preprodefdreinf.receita.fazenda.gov.br/WsREINF/RecepcaoLoteReinf.svc";
                        break;
                    default:
                        // This path returns "" with lcErro still empty, so a caller that checks
                        // only lcErro sees no failure.
                        MessageBox.Show("Configuração de webservice não definida.");
                        return "";
                }

                // InnerXml holds the reply root's content without the root tag itself.
                return wsReinf.ReceberLoteEventos(xml.DocumentElement).InnerXml;
            }
            catch (Exception Ex)
            {
                lcErro = "Falha no envio \n  Mensagem: " + Ex.Message.Trim() + "\nFonte: " + Ex.Source + "\nPilha: " + Ex.StackTrace;
            }

            return "";
        }
    }
}
