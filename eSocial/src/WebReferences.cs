/*
 * Declares SoapHttpClientProtocol proxies for sending an eSocial event batch and for querying its
 * processing result. Each production class sets its default Url in the constructor and exposes one
 * method. That method hands an XmlElement to Invoke and casts the first returned value back to
 * XmlElement. Each homologation class derives from the production class and only overwrites Url,
 * because its constructor runs after the base constructor has set the production address.
 */
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;

// Proxies das referências web (SoapHttpClientProtocol) usadas pelo método 1 de Envio e Consulta.
// Cada par difere só pelo endereço, então o de homologação deriva do de produção.
namespace eSocial.wsEnviaLoteProducao
{
    [WebServiceBinding(Name = "WsEnviarLoteEventos", Namespace = ServicoEnviarLoteEventos.Namespace)]
    public class ServicoEnviarLoteEventos : SoapHttpClientProtocol
    {
        /// <summary>
        /// This is a const because attribute arguments must be compile-time constants, and both the
        /// binding attribute and the method's action reuse it.
        /// </summary>
        public const string Namespace = "http://www.esocial.gov.br/servicos/empregador/lote/eventos/envio/v1_1_0";

        public ServicoEnviarLoteEventos()
        {
            Url = "https://webservices.envio.esocial.gov.br/servicos/empregador/enviarloteeventos/WsEnviarLoteEventos.svc";
        }

        /// <summary>
        /// The SOAP action is Namespace followed by "/ServicoEnviarLoteEventos/EnviarLoteEventos".
        /// With Literal and Wrapped, the batch element goes inside a request element named after
        /// the method, in Namespace.
        /// </summary>
        [SoapDocumentMethod(Namespace + "/ServicoEnviarLoteEventos/EnviarLoteEventos", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlElement EnviarLoteEventos(XmlElement loteEventos)
        {
            // Invoke returns the return value first, followed by any out values, so index 0 is the
            // reply element.
            return (XmlElement)Invoke("EnviarLoteEventos", new object[] { loteEventos })[0];
        }
    }
}
namespace eSocial.wsEnviaLoteHomologacao
{
    public class ServicoEnviarLoteEventos : wsEnviaLoteProducao.ServicoEnviarLoteEventos
    {
        public ServicoEnviarLoteEventos()
        {
            Url = "https://webservices.producaorestrita.esocial.gov.br/servicos/empregador/enviarloteeventos/WsEnviarLoteEventos.svc";
        }
    }
}
namespace eSocial.wsConsultaProducao
{
    /// <summary>
    /// The binding attribute reads the class's own const, so the binding namespace and the action
    /// namespace cannot drift apart.
    /// </summary>
    [WebServiceBinding(Name = "WsConsultarLoteEventos", Namespace = ServicoConsultarLoteEventos.Namespace)]
    public class ServicoConsultarLoteEventos : SoapHttpClientProtocol
    {
        public const string Namespace = "http://www.esocial.gov.br/servicos/empregador/lote/eventos/envio/consulta/retornoProcessamento/v1_1_0";

        public ServicoConsultarLoteEventos()
        {
            Url = "https://webservices.consulta.esocial.gov.br/servicos/empregador/consultarloteeventos/WsConsultarLoteEventos.svc";
        }

        [SoapDocumentMethod(Namespace + "/ServicoConsultarLoteEventos/ConsultarLoteEventos", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlElement ConsultarLoteEventos(XmlElement consulta)
        {
            return (XmlElement)Invoke("ConsultarLoteEventos", new object[] { consulta })[0];
        }
    }
}
namespace eSocial.wsConsultaHomologacao
{
    /// <summary>
    /// The SOAP method and namespaces are inherited unchanged, so a homologation query sends the
    /// same action as a production one.
    /// </summary>
    public class ServicoConsultarLoteEventos : wsConsultaProducao.ServicoConsultarLoteEventos
    {
        public ServicoConsultarLoteEventos()
        {
            Url = "https://webservices.producaorestrita.esocial.gov.br/servicos/empregador/consultarloteeventos/WsConsultarLoteEventos.svc";
        }
    }
}
