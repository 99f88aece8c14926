using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;

// Proxy da referência web do serviço síncrono de recepção de lotes do REINF. O endereço de
// produção é o padrão; Envio troca a Url para a produção restrita.
namespace REINF.wsRecepcaoLoteReinf
{
    [WebServiceBinding(Name = "RecepcaoLoteReinf", Namespace = RecepcaoLoteReinf.Namespace)]
    public class RecepcaoLoteReinf : SoapHttpClientProtocol
    {
        public const string Namespace = "http://sped.fazenda.gov.br/";

        public RecepcaoLoteReinf()
        {
            Url = "https://reinf.receita.fazenda.gov.br/WsREINF/RecepcaoLoteReinf.svc";
        }

        [SoapDocumentMethod(Namespace + "RecepcaoLoteReinf/ReceberLoteEventos", RequestNamespace = Namespace, ResponseNamespace = Namespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlElement ReceberLoteEventos(XmlElement loteEventos)
        {
            return (XmlElement)Invoke("ReceberLoteEventos", new object[] { loteEventos })[0];
        }
    }
}
