/*
 * Tests sending and querying lots through the service addresses Principal holds, answered by the
 * stub server. Assinado sets the certificate and signs the S-1000 or R-1000 sample. Envia sends it
 * in an eSocial lote and checks the envelope. Each test picks the environment with DefineWS,
 * sends, then parses the reply with the Retorno methods. The protocol returned by a send is the
 * key for ConsultaLote, so a query only finds lots sent to the same environment.
 */
using Xunit;

namespace Testes
{
    /// <summary>
    /// Envio e consulta de lotes pelos endereços do próprio código, que stubs/rede leva ao
    /// servidor de stubs/servidor.py.
    /// </summary>
    public class ServicosTestes : Ambiente
    {
        /// <summary>
        /// Returns the signed event. The certificate for lnTipo has to be set before AssinaXML.
        /// </summary>
        private string Assinado(int lnTipo)
        {
            string lcAssinado = null;
            principal.BuscaConfiguracaoCertificado(Sujeito, lnTipo);
            // Uma falha na assinatura abre uma caixa: ela é fechada e o teste falha com o seu texto.
            Assert.Empty(Responde(() => principal.AssinaXML(1000, lnTipo == 1 ? Amostras.EventoS1000() : Amostras.EventoR1000(), out lcAssinado, lnTipo)));
            return lcAssinado;
        }

        /// <summary>
        /// Sends the event as an eSocial lote by the given method and returns the raw reply; a
        /// non-empty lcErro fails the test with its text.
        /// </summary>
        private string Envia(string lcEvento, int lnMetodo)
        {
            string lcRetorno = principal.EnviarLote(Amostras.LoteESocial(lcEvento), out string lcEnvelope, out string lcErro, 1, lnMetodo);
            Assert.True(lcErro == "", lcErro);
            // The envelope has to contain the lote unchanged.
            Assert.Contains(Amostras.LoteESocial(lcEvento), lcEnvelope);
            return lcRetorno;
        }

        [Theory]
        [InlineData(1, 1)]
        [InlineData(1, 2)]
        [InlineData(2, 1)]
        [InlineData(2, 2)]
        public void EnviarLoteESocial(short lnWebservice, int lnMetodo)
        {
            string lcEvento = Assinado(1);
            principal.DefineWS(lnWebservice, 1);

            string lcRetorno = Envia(lcEvento, lnMetodo);
            principal.RetornoEnvioEvento(lcRetorno, out string lcCodigo, out _, out string lcApp, out string lcData, out string lcProtocolo, out string lcOcorrencias);

            Assert.Equal("201", lcCodigo);
            // At least one of application version and date has to be filled.
            Assert.NotEqual("", lcApp + lcData);
            Assert.NotEqual("", lcProtocolo);
            Assert.Equal(lcProtocolo, principal.getProtocoloRecebimento(lcRetorno));
            // A signed event gets no occurrences.
            Assert.Equal("", lcOcorrencias);

            // O lote fica no ambiente a que foi enviado: o outro não o conhece.
            principal.DefineWS((short)(3 - lnWebservice), 1);
            // 3 - lnWebservice turns 1 into 2 and 2 into 1, and querying the protocol there gives
            // 501.
            principal.RetornoProcessamento(principal.ConsultaLote(lcProtocolo, lnMetodo), out lcCodigo, out _, out _, out _, out _, out _, out _);
            Assert.Equal("501", lcCodigo);
        }

        [Fact]
        public void Lote2EnvolveOEventoComEmpregadorETransmissor()
        {
            string lcEvento = Assinado(1);
            principal.DefineWS(2, 1);

            // Lote2 builds the envelope from its own arguments: employer tpInsc 1 and nrInsc
            // 12345678, then transmitter tpInsc 1 and nrInsc 12345678000195.
            string lcRetorno = new eSocial.Envio().Lote2(lcEvento, 1, "12345678", 1, "12345678000195", Amostras.IdEvento, 1, out string lcEnvelope, out string lcErro);
            // Antes de ler o retorno: um retorno vazio abre a caixa de aviso. A mensagem vai inteira.
            Assert.True(lcErro == "", lcErro);
            principal.RetornoEnvioEvento(lcRetorno, out string lcCodigo, out _, out _, out _, out string lcProtocolo, out _);

            // The evento element, carrying the event Id, follows ideTransmissor and eventos
            // directly.
            Assert.Contains("<ideTransmissor><tpInsc>1</tpInsc><nrInsc>12345678000195</nrInsc></ideTransmissor><eventos><evento Id=\"" + Amostras.IdEvento + "\">", lcEnvelope);
            Assert.Equal("201", lcCodigo);
            Assert.NotEqual("", lcProtocolo);
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void ConsultaLoteDaReciboAoAssinadoEOcorrenciaAoQueNaoEh(int lnMetodo)
        {
            string lcAssinado = Assinado(1);
            principal.DefineWS(2, 1);

            string lcProtocolo = principal.getProtocoloRecebimento(Envia(lcAssinado, lnMetodo));
            principal.RetornoProcessamento(principal.ConsultaLote(lcProtocolo, lnMetodo), out string lcCodigo, out _, out _, out _, out string lcOcorrencias, out string lcRecibo, out string lcHash);
            // For the signed event the reply has code 201, no occurrences, and both recibo and
            // hash filled.
            Assert.Equal(new[] { "201", "" }, new[] { lcCodigo, lcOcorrencias });
            Assert.NotEqual("", lcRecibo);
            Assert.NotEqual("", lcHash);

            // The unsigned sample is accepted on send, but the query returns 401 with the
            // signature occurrence and no recibo.
            lcProtocolo = principal.getProtocoloRecebimento(Envia(Amostras.EventoS1000(), lnMetodo));
            principal.RetornoProcessamento(principal.ConsultaLote(lcProtocolo, lnMetodo), out lcCodigo, out _, out _, out _, out lcOcorrencias, out lcRecibo, out _);
            Assert.Equal(new[] { "401", "142|O evento não está assinado.|1|/eSocial/Signature\n", "" }, new[] { lcCodigo, lcOcorrencias, lcRecibo });
        }

        [Fact]
        public void EnviarLoteReinf()
        {
            string lcEvento = Assinado(2);
            principal.DefineWS(2, 2);

            // Reinf is sent with a null method and leaves lcEnvelope empty.
            string lcRetorno = principal.EnviarLote(Amostras.LoteReinf(lcEvento), out string lcEnvelope, out string lcErro, 2, null);
            Assert.True(lcErro == "", lcErro);
            principal.RetornoReinf(lcRetorno, out string lcCodigo, out _, out string lcHash, out string lcData, out string lcOcorrencias, out string lcIdRetorno, out string lcIdEvento, out string lcRecibo);
            // Code 0 comes with no occurrences, and the event Id comes back in lcIdEvento.
            Assert.Equal(new[] { "", "0", "", Amostras.IdEvento }, new[] { lcEnvelope, lcCodigo, lcOcorrencias, lcIdEvento });
            Assert.DoesNotContain("", new[] { lcHash, lcData, lcIdRetorno, lcRecibo });

            lcRetorno = principal.EnviarLote(Amostras.LoteReinf(Amostras.EventoR1000()), out _, out lcErro, 2, null);
            Assert.True(lcErro == "", lcErro);
            principal.RetornoReinf(lcRetorno, out lcCodigo, out _, out _, out _, out lcOcorrencias, out _, out _, out lcRecibo);
            // The unsigned R-1000 gets code 1, one MS0030 occurrence and no recibo.
            Assert.Equal(new[] { "1", "MS0030|O evento não está assinado.|1|/Reinf/Signature\n", "" }, new[] { lcCodigo, lcOcorrencias, lcRecibo });

            // Text that is not XML gives an empty reply and an error starting with the prefix
            // shown, not an exception.
            Assert.Equal("", principal.EnviarLote("não é xml", out _, out lcErro, 2, null));
            Assert.StartsWith("Falha no envio \n  Mensagem: ", lcErro);
        }
    }
}
