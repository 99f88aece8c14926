/*
 * Tests the Principal operations that need neither certificate nor server. These cover reading its
 * XML configuration files, choosing the webservice, the table linking event codes to schemas, XML
 * comparison, parsing of send and processing replies and totalizers, and XSD validation. Most
 * tests call principal and compare its out strings. Table outputs are lines of pipe-separated
 * fields: a header first, then data rows that each end with a pipe before the newline. Boxes the
 * code opens are captured through Responde and compared by their text.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Testes
{
    /// <summary>
    /// Os trabalhos de Principal que não pedem certificado nem servidor.
    /// </summary>
    public class PrincipalTestes : Ambiente
    {
        /// <summary>
        /// Newline of the platform, used by the totalizer tables and QuebraXML; QuebraLinhaPipe is
        /// checked against a literal \r\n instead.
        /// </summary>
        private static readonly string NL = Environment.NewLine;

        [Fact]
        public void ConfiguracoesGravadasNoInicioSaoLidasPeloProximoPrincipal()
        {
            // The four configuration files must exist before a new Principal is built.
            Assert.True(new[] { "Desenvolvimento_Comunicacao.xml", "eSocial.xml", "eSocialOld.xml", "REINF.xml" }.All(File.Exists));

            // One schema path is replaced in each file, so the new names can only come back if
            // they are read from these files.
            File.WriteAllText("eSocial.xml", File.ReadAllText("eSocial.xml").Replace(@"vs1.02\evtInfoEmpregador.xsd", "outro.xsd"));
            File.WriteAllText("eSocialOld.xml", File.ReadAllText("eSocialOld.xml").Replace(@"vs1.01\evtInfoEmpregador.xsd", "antigo.xsd"));
            File.WriteAllText("REINF.xml", File.ReadAllText("REINF.xml").Replace(@"v1_05_01\evtInfoContribuinte.xsd", "reinf.xsd"));
            // Only a Principal built after the edits is expected to see them.
            principal = new Desenvolvimento_Comunicacao.Principal();

            // Example: lnTipo 1 with true reads eSocial.xml, false reads eSocialOld.xml, and
            // lnTipo 2 reads REINF.xml. The path is the folder prefix plus the replaced text, as
            // in XSD\eSocial\outro.xsd.
            principal.GetURIFileEvento(1000, out _, out string lcAtual, out _, 1, true);
            principal.GetURIFileEvento(1000, out _, out string lcAntigo, out _, 1, false);
            principal.GetURIFileEvento(1000, out _, out string lcReinf, out _, 2, true);
            Assert.Equal(@"XSD\eSocial\outro.xsd", lcAtual);
            Assert.Equal(@"XSD\eSocial\antigo.xsd", lcAntigo);
            Assert.Equal(@"XSD\REINF\reinf.xsd", lcReinf);

            // Uma porta que não é número mostra que Desenvolvimento_Comunicacao.xml é lido.
            File.WriteAllText("Desenvolvimento_Comunicacao.xml", "<Config><FTP_Port>x</FTP_Port></Config>");
            // The constructor lets the FormatException from the non-numeric FTP_Port escape.
            Assert.Throws<FormatException>(() => new Desenvolvimento_Comunicacao.Principal());
        }

        [Fact]
        public void DefineWSEscolheOWebserviceDeCadaProjeto()
        {
            // For eSocial, the second argument 1, the value 1 gives producao and 2 gives
            // homologacao.
            principal.DefineWS(1, 1);
            Assert.Equal(eSocial.Configuracao.Ws.producao, eSocial.Configuracao.TP_Webservice);
            principal.DefineWS(2, 1);
            Assert.Equal(eSocial.Configuracao.Ws.homologacao, eSocial.Configuracao.TP_Webservice);
            principal.DefineWS(1, 1);
            // The value 7, set right after producao, also yields homologacao.
            principal.DefineWS(7, 1);
            Assert.Equal(eSocial.Configuracao.Ws.homologacao, eSocial.Configuracao.TP_Webservice);

            // REINF takes three values: 1 Producao, 2 RestritoProducao, 3 Homologacao.
            principal.DefineWS(1, 2);
            Assert.Equal(REINF.Configuracao.Ws.Producao, REINF.Configuracao.TP_Webservice);
            principal.DefineWS(2, 2);
            Assert.Equal(REINF.Configuracao.Ws.RestritoProducao, REINF.Configuracao.TP_Webservice);
            principal.DefineWS(3, 2);
            Assert.Equal(REINF.Configuracao.Ws.Homologacao, REINF.Configuracao.TP_Webservice);
        }

        [Theory]
        [InlineData(1, true, "http://www.esocial.gov.br/schema/evt/evtInfoEmpregador/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtInfoEmpregador.xsd", "evtInfoEmpregador")]
        [InlineData(1, false, "http://www.esocial.gov.br/schema/evt/evtInfoEmpregador/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtInfoEmpregador.xsd", "evtInfoEmpregador")]
        [InlineData(2, true, "http://www.reinf.esocial.gov.br/schemas/evtInfoContribuinte/v1_05_01", @"XSD\REINF\v1_05_01\evtInfoContribuinte.xsd", "evtInfoContri")]
        public void TabelaDeSchemasLigaEventoUriArquivoETag(int lnTipo, bool lVersaoAtual, string lcUri, string lcArquivo, string lcTag)
        {
            principal.GetURIFileEvento(1000, out string lxUri, out string lxArquivo, out string lxTag, lnTipo, lVersaoAtual);
            Assert.Equal(new[] { lcUri, lcArquivo, lcTag }, new[] { lxUri, lxArquivo, lxTag });

            // The reverse lookup accepts the URI upper-cased and padded, so it compares trimmed
            // and ignoring case; an unknown URI gives 0.
            principal.GetEventoURIFile(out int lnEvento, " " + lcUri.ToUpper() + " ", lnTipo, lVersaoAtual);
            Assert.Equal(1000, lnEvento);
            principal.GetEventoURIFile(out lnEvento, "http://desconhecido", lnTipo, lVersaoAtual);
            Assert.Equal(0, lnEvento);

            // For eSocial the last URI segment, e.g. v_S_01_02_00, becomes the sample's version,
            // so the event matches the row.
            string lcEvento = lnTipo == 1 ? Amostras.EventoS1000(lcUri.Substring(lcUri.LastIndexOf('/') + 1)) : Amostras.EventoR1000();
            Assert.Equal(1000, principal.GetCodigo(lcEvento, lnTipo));
            string lcLote = lnTipo == 1 ? Amostras.LoteESocial(lcEvento) : Amostras.LoteReinf(lcEvento);
            // GetCodigo finds 1000 in the bare event and again in the same event wrapped in a
            // lote.
            Assert.Equal(1000, principal.GetCodigo(lcLote, lnTipo));
        }

        [Fact]
        public void GetXSDsListaOsEventosSemOSchemaDaAssinatura()
        {
            // REINF codes come back in ascending order.
            Assert.Equal(new[] { 1000, 1070, 2010, 2020, 2030, 2040, 2050, 2060, 2098, 2099, 3010, 9000 }, principal.GetXSDs(2));
            var eventos = principal.GetXSDs(1);
            Assert.Equal(45, eventos.Count);
            Assert.Equal(new[] { 1000, 1005 }, eventos.Take(2));
            // The list has 45 eSocial codes starting 1000 and 1005, with 0 absent.
            Assert.DoesNotContain(0, eventos);
        }

        [Fact]
        public void ComparaXMLIgnoraOIdDoEvento()
        {
            // Samples differing only in Id compare equal; a different iniValid, 2026-02, makes
            // them differ.
            Assert.True(principal.ComparaXML(1000, Amostras.EventoS1000(), Amostras.EventoS1000(lcId: "ID2"), 1, true));
            Assert.False(principal.ComparaXML(1000, Amostras.EventoS1000(), Amostras.EventoS1000(lcIniValid: "2026-02"), 1, true));
            Assert.True(principal.ComparaXML(1000, Amostras.EventoR1000(), Amostras.EventoR1000(), 2, true));
        }

        [Fact]
        public void RetornoEnvioEventoEProtocolo()
        {
            // The out values are code, description, application version, date, protocol and
            // occurrences.
            principal.RetornoEnvioEvento(Amostras.RetornoEnvio, out string lcCodigo, out string lcDescricao, out string lcApp, out string lcData, out string lcProtocolo, out string lcOcorrencias);

            Assert.Equal(new[] { "201", "Lote Recebido com Sucesso.", "1.5", "2026-12-13T10:00:00", "1.2.202612.0000000000000000001" }, new[] { lcCodigo, lcDescricao, lcApp, lcData, lcProtocolo });
            // Each occurrence is code|description|type|location followed by \n, not
            // Environment.NewLine.
            Assert.Equal("105|Aviso|2|/eSocial\n", lcOcorrencias);
            Assert.Equal(lcProtocolo, principal.getProtocoloRecebimento(Amostras.RetornoEnvio));
            // Text that is not XML yields an empty protocol instead of an exception.
            Assert.Equal("", principal.getProtocoloRecebimento("não é xml"));
        }

        [Fact]
        public void RetornoProcessamentoDoLote()
        {
            principal.RetornoProcessamento(Amostras.RetornoProcessamento, out string lcCodigo, out string lcDescricao, out string lcApp, out string lcData, out string lcOcorrencias, out string lcRecibo, out string lcHash);
            // The expected array follows the out order: code, description, version, date,
            // occurrences, recibo, hash.
            Assert.Equal(new[] { "201", "Sucesso.", "2.0", "2026-12-13T10:05:00", "1007|Alerta|2|/ideEvento\n", "1.1.0000000000000000009", "abc=" },
                new[] { lcCodigo, lcDescricao, lcApp, lcData, lcOcorrencias, lcRecibo, lcHash });

            // Lote com erro não tem processamento: o código vem do status.
            principal.RetornoProcessamento("<eSocial><status><cdResposta>501</cdResposta><descResposta>Consulta incorreta.</descResposta></status></eSocial>",
                out lcCodigo, out lcDescricao, out _, out _, out _, out lcRecibo, out _);
            // Without a processing block the recibo is empty.
            Assert.Equal(new[] { "501", "Consulta incorreta.", "" }, new[] { lcCodigo, lcDescricao, lcRecibo });
        }

        [Fact]
        public void RetornoVazioAvisaEDeixaTudoEmBranco()
        {
            string lcCodigo = null, lcReinf = null;
            // Both calls share one Responde, so each of them adds one of the two equal warnings.
            var janelas = Responde(() =>
            {
                principal.RetornoProcessamento("", out lcCodigo, out _, out _, out _, out _, out _, out _);
                principal.RetornoReinf("", out lcReinf, out _, out _, out _, out _, out _, out _, out _);
            });
            Assert.Equal(new[] { ": Atenção, parâmetro em branco.", ": Atenção, parâmetro em branco." }, janelas);
            // After the warning the outputs are empty strings.
            Assert.Equal("", lcCodigo);
            Assert.Equal("", lcReinf);
        }

        [Fact]
        public void RetornoReinfLeStatusReciboEOcorrencias()
        {
            principal.RetornoReinf(Amostras.RetornoReinf, out string lcCodigo, out string lcDescricao, out string lcHash, out string lcData, out string lcOcorrencias, out string lcIdRetorno, out string lcIdEvento, out string lcRecibo);
            // lcIdRetorno and lcIdEvento are two distinct Ids read from the same reply.
            Assert.Equal(new[] { "1", "ERRO", "xyz=", "2026-12-13T10:00:00", "ID9", "ID1", "1-R-1000-202612-1" },
                new[] { lcCodigo, lcDescricao, lcHash, lcData, lcIdRetorno, lcIdEvento, lcRecibo });
            // The occurrences keep document order, one \n-terminated line each.
            Assert.Equal("MS0030|Erro um|1|/Reinf/a\nMS0042|Aviso dois|2|/Reinf/b\n", lcOcorrencias);
        }

        [Fact]
        public void TotalizadorS5001()
        {
            // The last argument names the layout read. lcCpf is the worker's CPF, which also
            // starts every data row.
            principal.RetornoProcessamentoTotalizador(5001, Amostras.S5001, out string lcCpf, out string lcCpCalc, out string lcEstab, out string lcInfoIRRF, out _, out _, out string lcTerc, "vs1.00");
            Assert.Equal("11111111111", lcCpf);
            Assert.Equal("cpfTrab|tpCR|vrCpSeg|vrDescSeg" + NL + "11111111111|108201|100.00|90.00|" + NL, lcCpCalc);
            // Two rows share establishment, lotação and matrícula but differ in ind13, tpValor and
            // valor; both are kept.
            Assert.Equal("cpfTrab|tpInsc|nrInsc|codLotacao|matricula|codCateg|ind13|tpValor|valor" + NL +
                "11111111111|1|12345678000195|L1|M1|101|0|11|1000.00|" + NL + "11111111111|1|12345678000195|L1|M1|101|1|12|500.00|" + NL, lcEstab);
            Assert.Equal("cpfTrab|tpCR|vrCsSegTerc|vrDescTerc" + NL + "11111111111|1|5.00|4.00|" + NL, lcTerc);
            // With no IRRF block in the sample the output is empty, not a lone header.
            Assert.Equal("", lcInfoIRRF);
        }

        [Fact]
        public void TotalizadorS5002NosDoisLayouts()
        {
            // In v2.05.00 lcDep is a single value, 189.59, not a table.
            principal.RetornoProcessamentoTotalizador(5002, Amostras.S5002_2_5, out string lcCpf, out _, out _, out string lcInfoIRRF, out string lcIrrf, out string lcDep, out _, "v2.05.00");
            Assert.Equal(new[] { "22222222222", "189.59" }, new[] { lcCpf, lcDep });
            // Cada infoIrrf traz só as suas bases e o seu imposto.
            Assert.Equal("cpfTrab|codCateg|tpValor|valor" + NL + "22222222222|101|11|3000.00|" + NL + "22222222222|701|11|500.00|" + NL, lcInfoIRRF);
            // Each category keeps its own tpCR and value, e.g. 101 with 056107 and 150.00, and 701
            // with 058806 and 20.00.
            Assert.Equal("cpfTrab|codCateg|tpCR|vrIrrfDesc" + NL + "22222222222|101|056107|150.00|" + NL + "22222222222|701|058806|20.00|" + NL, lcIrrf);

            principal.RetornoProcessamentoTotalizador(5002, Amostras.S5002_VS1_0, out lcCpf, out _, out _, out lcInfoIRRF, out lcIrrf, out lcDep, out _, "vs1.00");
            // In vs1.00 lcIrrf and lcDep stay empty, and lcInfoIRRF carries period, ideDmDev and
            // payment fields instead.
            Assert.Equal(new[] { "33333333333", "", "" }, new[] { lcCpf, lcIrrf, lcDep });
            Assert.Equal("cpfTrab|perRef|ideDmDev|tpPgto|dtPgto|codCateg|tpInfoIR|valor" + NL +
                "33333333333|2026-11|D1|1|2026-12-05|101|11|3000.00|" + NL + "33333333333|2026-11|D1|1|2026-12-05|101|31|150.00|" + NL, lcInfoIRRF);
        }

        [Fact]
        public void TotalizadorDeOutroEventoEhRecusado()
        {
            string lcCpf = null, lcInfoIRRF = null;
            // Asking for 5002 with an S-5001 document opens one box and leaves lcCpf empty.
            var janelas = Responde(() => principal.RetornoProcessamentoTotalizador(5002, Amostras.S5001, out lcCpf, out _, out _, out lcInfoIRRF, out _, out _, out _, "vs1.00"));
            Assert.Equal(new[] { ": O XML esta em desconformidade com o padrão do S-5002" }, janelas);
            Assert.Equal("", lcCpf);
        }

        [Fact]
        public void TotalizadorFGTSNosDoisLayouts()
        {
            // The v2.05.00 layout gives four tables: base, base of earlier periods, deposit and
            // deposit of earlier periods.
            principal.RetornoProcessamentoTotalizadorFGTS(Amostras.S5003_2_5, out string lcCpf, out string lcBase, out string lcBaseAnt, out string lcDesconto, out string lcDescontoAnt, "v2.05.00");
            Assert.Equal("44444444444", lcCpf);
            // Dois contratos: cada linha leva a lotação, a matrícula, a categoria e o período do seu.
            Assert.Equal("cpf|codLotacao|matricula|codCateg|tpValor|remFGTS" + NL + "44444444444|L1|M1|101|11|1000.00|" + NL + "44444444444|L2|M2|721|11|300.00|" + NL, lcBase);
            Assert.Equal("cpf|codLotacao|matricula|codCateg|perRef|tpValorE|remFGTSE" + NL + "44444444444|L1|M1|101|2026-10|12|200.00|" + NL + "44444444444|L2|M2|721|2026-08|12|50.00|" + NL, lcBaseAnt);
            // The deposit tables start at matricula and have no cpf column.
            Assert.Equal("matricula|codCateg|tpDps|dpsFGTS" + NL + "M1|101|51|80.00|" + NL + "M2|721|51|24.00|" + NL, lcDesconto);
            Assert.Equal("matricula|codCateg|perRef|tpDpsE|dpsFGTSE" + NL + "M1|101|2026-09|52|16.00|" + NL + "M2|721|2026-07|52|4.00|" + NL, lcDescontoAnt);

            principal.RetornoProcessamentoTotalizadorFGTS(Amostras.S5003_VS1_0, out lcCpf, out lcBase, out lcBaseAnt, out lcDesconto, out lcDescontoAnt, "vs1.00");
            // vs1.00 puts base and deposit in the same row, with dtVenc and ideEstab, and leaves
            // both deposit outputs empty.
            Assert.Equal("cpf|dtVenc|ideEstab|codLotacao|matricula|codCateg|tpValor|remFGTS|dpsFGTS" + NL +
                "55555555555|2026-12-07|12345678000195|L1|M1|101|11|1000.00|80.00|" + NL, lcBase);
            Assert.Equal("cpf|dtVenc|ideEstab|codLotacao|matricula|codCateg|perRef|tpValorE|remFGTSE|dpsFGTS" + NL +
                "55555555555|2026-12-07|12345678000195|L1|M1|101|2026-10|12|200.00|16.00|" + NL, lcBaseAnt);
            Assert.Equal(new[] { "", "" }, new[] { lcDesconto, lcDescontoAnt });
        }

        [Fact]
        public void QuebraXMLTodosOuOQueTemOValor()
        {
            string lcXML = "<r xmlns='urn:a'><item tipo='1'><v>x</v></item><item tipo='2'><v>y</v></item></r>";
            // With an empty value every item comes back, one per line, without its attribute and
            // with the namespace declared on the child v.
            Assert.Equal("<item><v xmlns=\"urn:a\">x</v></item>" + NL + "<item><v xmlns=\"urn:a\">y</v></item>" + NL, principal.QuebraXML(lcXML, "item", ""));
            // With a value, only the item whose attribute matches comes back in the raw form
            // shown, with no trailing newline.
            Assert.Equal("<item  tipo ='2'><v>y</v></item>", principal.QuebraXML(lcXML, "item", "2"));
            // No matching item gives an empty string.
            Assert.Equal("", principal.QuebraXML(lcXML, "item", "3"));
            // Braces in the text come through unchanged.
            Assert.Equal("<item>a{b}</item>" + NL, principal.QuebraXML("<r><item>a{b}</item></r>", "item", ""));
        }

        [Fact]
        public void QuebraLinhaPipe()
        {
            principal.QuebraLinhaPipe("201|Texto|1", out string lcRetorno);
            // Each pipe becomes \r\n.
            Assert.Equal("201\r\nTexto\r\n1", lcRetorno);
        }

        [Fact]
        public void GetCabecalhoEnvioLeOEmpregadorOuOContribuinte()
        {
            // Example: lcNrInsc 87654321 comes back unchanged, with tpInsc 1.
            principal.GetCabecalhoEnvio(Amostras.EventoS1000(lcNrInsc: "87654321"), out string lcTipo, out string lcNumero, 1);
            Assert.Equal(new[] { "1", "87654321" }, new[] { lcTipo, lcNumero });
            principal.GetCabecalhoEnvio(Amostras.EventoR1000("11222333"), out lcTipo, out lcNumero, 2);
            Assert.Equal(new[] { "1", "11222333" }, new[] { lcTipo, lcNumero });
            // A Reinf event read with lnTipo 1 gives two empty strings rather than an error.
            principal.GetCabecalhoEnvio(Amostras.EventoR1000(), out lcTipo, out lcNumero, 1);
            Assert.Equal(new[] { "", "" }, new[] { lcTipo, lcNumero });
        }

        [Fact]
        public void IdentaXML()
        {
            principal.IdentaXML("<a><b>1</b></a>", out string lcXml);
            // The indent is two spaces; a leading byte order mark is trimmed before comparing.
            Assert.Equal("<a>" + NL + "  <b>1</b>" + NL + "</a>", lcXml.TrimStart('\uFEFF'));

            // XML malformado mostra o erro e devolve vazio.
            Assert.Single(Responde(() => principal.IdentaXML("<a>", out lcXml)));
            Assert.Equal("", lcXml);
        }

        [Fact]
        public void GetVersion()
        {
            // Expected version text of the library.
            Assert.Equal("1.0.0.0", principal.getVersion());
        }

        [Fact]
        public void TesteESobreAbremACaixaComSeuTexto()
        {
            // The texts come in call order: Teste first, then Sobre.
            var janelas = Responde(() => { principal.Teste(); principal.Sobre(); });
            Assert.Equal(new[] { "Dratetec Sistemas: Se está mensagem foi exibida sua dll foi instanciada com sucesso..",
                "Renato says:: Obrigado por usar.\r\nDratetec Sistemas.\r\nDll desenvolvida por Dossiê Sistemas." }, janelas);
        }

        [Fact]
        public void ValidaXMLDoS1000Atual()
        {
            // A true fifth argument lets the unsigned sample pass, and lcRetornos is empty on
            // success.
            Assert.True(principal.ValidaXML(1000, Amostras.EventoS1000(), true, out string lcRetornos, true, 1));
            Assert.Equal("", lcRetornos);

            // A letter in nrInsc fails, and the message names the element.
            Assert.False(principal.ValidaXML(1000, Amostras.EventoS1000(lcNrInsc: "1234X678"), true, out lcRetornos, true, 1));
            Assert.Contains("nrInsc", lcRetornos);
        }

        [Fact]
        public void ValidaXMLDaVersaoAnteriorUsaOsSchemasVs101()
        {
            // An event in v_S_01_01_00 validates even with lVersaoAtual true, so the vs1.01
            // schemas are chosen from its namespace.
            Assert.True(principal.ValidaXML(1000, Amostras.EventoS1000("v_S_01_01_00"), true, out string lcRetornos, true, 1));
            Assert.False(principal.ValidaXML(1000, Amostras.EventoS1000("v_S_01_01_00", "1"), true, out lcRetornos, true, 1));
            // The message names the element with its namespace version in front.
            Assert.Contains("v_S_01_01_00:nrInsc", lcRetornos);

            // Once the schema is gone, validation throws instead of returning false.
            File.Delete(@"XSD/eSocial/vs1.01/evtInfoEmpregador.xsd");
            Assert.ThrowsAny<Exception>(() => principal.ValidaXML(1000, Amostras.EventoS1000("v_S_01_01_00"), true, out lcRetornos, true, 1));
        }

        [Fact]
        public void ValidaXMLDoR1000()
        {
            Assert.True(principal.ValidaXML(1000, Amostras.EventoR1000(), true, out string lcRetornos, true, 2));
            // nrInsc 123 is rejected by the R-1000 schema.
            Assert.False(principal.ValidaXML(1000, Amostras.EventoR1000("123"), true, out lcRetornos, true, 2));
            Assert.Contains("nrInsc", lcRetornos);
        }

        [Fact]
        public void ValidaXMLSoIgnoraAFaltaDaAssinaturaQuandoPedido()
        {
            Assert.True(principal.ValidaXML(1000, Amostras.EventoS1000(), true, out string lcRetornos, true, 1));
            // The same unsigned sample with false fails, and the message names Signature.
            Assert.False(principal.ValidaXML(1000, Amostras.EventoS1000(), true, out lcRetornos, false, 1));
            Assert.Contains("'Signature'", lcRetornos);
        }
    }
}
