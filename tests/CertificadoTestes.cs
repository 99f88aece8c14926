/*
 * Tests how Principal handles the test certificate whose subject is Sujeito: picking it in the
 * selection box, finding it by subject, clearing it and signing events with it. Each test calls
 * principal, then reads eSocial.Configuracao.Certificado or REINF.Configuracao.Certificado. That
 * shows lnTipo 1 fills only the eSocial slot and 2 only the REINF one. Boxes are answered through
 * Responde, whose bool confirms or cancels. Its result is compared as the ordered list of box
 * texts shown.
 */
using System.Security.Cryptography.Xml;
using System.Xml;
using Xunit;

namespace Testes
{
    /// <summary>
    /// Escolha, busca e uso do certificado de teste que stubs/rede põe no repositório "MY".
    /// </summary>
    public class CertificadoTestes : Ambiente
    {
        /// <summary>
        /// Title of the selection box; a test that expects one box compares against this single
        /// entry.
        /// </summary>
        private const string Dialogo = "Certificado(s) Digital(is) disponível(is): ";

        [Fact]
        public void PegaNomeCertificadoComOK()
        {
            string lcCertificado = null, lcMensagem = null;
            // Confirming the box picks the certificate, puts its subject in lcCertificado and sets
            // lcMensagem to an empty string, not null.
            var janelas = Responde(() => principal.PegaNomeCertificado(out lcCertificado, out lcMensagem), true);

            Assert.Equal(new[] { Dialogo }, janelas);
            Assert.Equal(Sujeito, lcCertificado);
            Assert.Equal("", lcMensagem);
            Assert.Equal(Sujeito, eSocial.Configuracao.Certificado.Subject);
            // PegaNomeCertificado sets only the eSocial configuration, so REINF stays null.
            Assert.Null(REINF.Configuracao.Certificado);
        }

        [Fact]
        public void PegaNomeCertificadoCancelado()
        {
            string lcCertificado = null, lcMensagem = null;
            var janelas = Responde(() => principal.PegaNomeCertificado(out lcCertificado, out lcMensagem), false);

            // On cancel a warning box follows the selection box, and both texts are checked in
            // that order.
            Assert.Equal(new[] { Dialogo, "Advertência: Nenhum certificado digital foi selecionado ou o certificado selecionado está com problemas." }, janelas);
            // The name comes back empty rather than null, and no certificate is kept.
            Assert.Equal("", lcCertificado);
            Assert.Equal("Nenhum certificado válido foi selecionado para sequência da operação.", lcMensagem);
            Assert.Null(eSocial.Configuracao.Certificado);
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void SelecionaCertificadoDeCadaProjeto(int lnTipo)
        {
            bool lRetorno = false;
            // Assert.Single: a confirmed selection opens one box only.
            Assert.Single(Responde(() => lRetorno = principal.SelecionaCertificado(lnTipo), true));

            Assert.True(lRetorno);
            // Example: with lnTipo 2 the eSocial slot is null, so ?. yields null and only the
            // REINF line sees Sujeito.
            Assert.Equal(lnTipo == 1 ? Sujeito : null, eSocial.Configuracao.Certificado?.Subject);
            Assert.Equal(lnTipo == 2 ? Sujeito : null, REINF.Configuracao.Certificado?.Subject);
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void BuscaConfiguracaoCertificadoPeloAssunto(int lnTipo)
        {
            // The subject is padded with spaces, so the search has to trim before it compares.
            Assert.True(principal.BuscaConfiguracaoCertificado(" " + Sujeito + " ", lnTipo));
            Assert.Equal(Sujeito, principal.getSubject(lnTipo));

            // An empty subject returns false but keeps the certificate found just before, so
            // getSubject still gives Sujeito.
            Assert.False(principal.BuscaConfiguracaoCertificado("", lnTipo));
            Assert.Equal(Sujeito, principal.getSubject(lnTipo));

            // An unknown subject returns false and clears the slot of that lnTipo.
            Assert.False(principal.BuscaConfiguracaoCertificado("CN=OUTRA EMPRESA", lnTipo));
            Assert.Null(lnTipo == 1 ? eSocial.Configuracao.Certificado : REINF.Configuracao.Certificado);
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void LimpaCertificadoFazGetSubjectPerguntarDeNovo(int lnTipo)
        {
            principal.BuscaConfiguracaoCertificado(Sujeito, lnTipo);
            // With a certificate already set, getSubject opens no box.
            Assert.Empty(Responde(() => principal.getSubject(lnTipo)));

            Assert.True(principal.LimpaCertificado(lnTipo));
            // After LimpaCertificado, getSubject falls back to the selection box, plus the warning
            // when it is cancelled.
            string lcSujeito = null;
            // Cancelada a escolha, não há assunto.
            Assert.Equal(2, Responde(() => lcSujeito = principal.getSubject(lnTipo), false).Count);
            Assert.Equal("", lcSujeito);
            // Confirming afterwards shows only the selection box and returns Sujeito again.
            Assert.Equal(new[] { Dialogo }, Responde(() => lcSujeito = principal.getSubject(lnTipo), true));
            Assert.Equal(Sujeito, lcSujeito);
        }

        [Theory]
        [InlineData(1, "eSocial", "")]
        [InlineData(2, "Reinf", "#" + Amostras.IdEvento)]
        public void AssinaXMLComOCertificadoPassaNaValidacao(int lnTipo, string lcRaiz, string lcReferencia)
        {
            string lcEvento = lnTipo == 1 ? Amostras.EventoS1000() : Amostras.EventoR1000();
            principal.BuscaConfiguracaoCertificado(Sujeito, lnTipo);
            // getID reads the event Id that the Reinf reference points to.
            Assert.Equal(Amostras.IdEvento, principal.getID(1000, lcEvento, lnTipo));

            string lcAssinado = null;
            Assert.Empty(Responde(() => principal.AssinaXML(1000, lcEvento, out lcAssinado, lnTipo))); // uma falha abre uma caixa
            var certificado = lnTipo == 1 ? eSocial.Configuracao.Certificado : REINF.Configuracao.Certificado;

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(lcAssinado);
            XmlElement assinatura = (XmlElement)doc.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl)[0];
            // The Signature element must be a direct child of the root named in lcRaiz.
            Assert.Equal(lcRaiz, assinatura.ParentNode.LocalName);
            SignedXml signedXml = new SignedXml(doc);
            signedXml.LoadXml(assinatura);
            Assert.Equal(lcReferencia, ((Reference)signedXml.SignedInfo.References[0]).Uri);
            // With verifySignatureOnly true, CheckSignature checks only against the certificate's
            // key and skips chain validation, so the test certificate is enough.
            Assert.True(signedXml.CheckSignature(certificado, true));
            // A false fifth argument makes ValidaXML require Signature, so this passes only on the
            // signed text; lcRetornos becomes the failure message.
            Assert.True(principal.ValidaXML(1000, lcAssinado, true, out string lcRetornos, false, lnTipo), lcRetornos);

            // Uma mudança no evento assinado invalida a assinatura.
            doc.GetElementsByTagName("nrInsc")[0].InnerText = "87654321";
            // A new SignedXml is loaded so the digest is computed again from the changed document.
            signedXml = new SignedXml(doc);
            signedXml.LoadXml(assinatura);
            Assert.False(signedXml.CheckSignature(certificado, true));
        }
    }
}
