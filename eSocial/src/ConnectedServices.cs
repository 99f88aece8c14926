/*
 * Declares WCF service contracts and typed clients for two calls: sending an eSocial event batch
 * and asking for the processing result of a batch. Each client forwards its one operation to the
 * Channel that ClientBase builds from the binding and endpoint address passed to the constructor.
 * No address is written here, so the caller decides where every call goes. Each homologation
 * client only inherits its production client, so both kinds use the same contract and the same
 * action.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml.Linq;

// Clientes WCF dos serviços conectados usados pelo método 2 de Envio e Consulta. O endereço vem
// de quem cria o cliente, então o de homologação só repete o de produção.
namespace eSocial.wsEnviarLoteProducao
{
    /// <summary>
    /// WCF uses this namespace to qualify the operation's message elements, so it has to match the
    /// namespace the service expects.
    /// </summary>
    [ServiceContract(Namespace = "http://www.esocial.gov.br/servicos/empregador/lote/eventos/envio/v1_1_0")]
    public interface ServicoEnviarLoteEventos
    {
        /// <summary>
        /// ReplyAction "*" accepts a reply whatever SOAP action it carries.
        /// </summary>
        [OperationContract(Action = "http://www.esocial.gov.br/servicos/empregador/lote/eventos/envio/v1_1_0/ServicoEnviarLoteEventos/EnviarLoteEventos", ReplyAction = "*")]
        XElement EnviarLoteEventos(XElement loteEventos);
    }

    /// <summary>
    /// Implements the contract itself, so callers can hold it either as the client class or as the
    /// interface.
    /// </summary>
    public class ServicoEnviarLoteEventosClient : ClientBase<ServicoEnviarLoteEventos>, ServicoEnviarLoteEventos
    {
        public ServicoEnviarLoteEventosClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress)
        {
        }

        public XElement EnviarLoteEventos(XElement loteEventos)
        {
            return Channel.EnviarLoteEventos(loteEventos);
        }
    }
}
namespace eSocial.wsEnviarLoteHomologacao
{
    /// <summary>
    /// Adds nothing except its type name, so a homologation endpoint depends entirely on the
    /// address the caller passes in.
    /// </summary>
    public class ServicoEnviarLoteEventosClient : wsEnviarLoteProducao.ServicoEnviarLoteEventosClient
    {
        public ServicoEnviarLoteEventosClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress)
        {
        }
    }
}
namespace eSocial.wsConsultarLoteProducao
{
    /// <summary>
    /// Follows the sending contract above, with the query service's own namespace and its own
    /// action.
    /// </summary>
    [ServiceContract(Namespace = "http://www.esocial.gov.br/servicos/empregador/lote/eventos/envio/consulta/retornoProcessamento/v1_1_0")]
    public interface ServicoConsultarLoteEventos
    {
        [OperationContract(Action = "http://www.esocial.gov.br/servicos/empregador/lote/eventos/envio/consulta/retornoProcessamento/v1_1_0/ServicoConsultarLoteEventos/ConsultarLoteEventos", ReplyAction = "*")]
        XElement ConsultarLoteEventos(XElement consulta);
    }

    public class ServicoConsultarLoteEventosClient : ClientBase<ServicoConsultarLoteEventos>, ServicoConsultarLoteEventos
    {
        public ServicoConsultarLoteEventosClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress)
        {
        }

        public XElement ConsultarLoteEventos(XElement consulta)
        {
            return Channel.ConsultarLoteEventos(consulta);
        }
    }
}
namespace eSocial.wsConsultarLoteHomologacao
{
    public class ServicoConsultarLoteEventosClient : wsConsultarLoteProducao.ServicoConsultarLoteEventosClient
    {
        /// <summary>
        /// Passes the binding and address straight to the production client, so the two clients
        /// behave the same.
        /// </summary>
        public ServicoConsultarLoteEventosClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress)
        {
        }
    }
}
