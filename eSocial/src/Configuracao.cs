/*
 * Holds the process-wide eSocial settings as static members. It also saves and loads a table that
 * maps each event code to its XML schema namespace URI, XSD file path and signature tag. Carrega
 * reads that table from an XML file into ListaXSD when its type argument is 1, and into
 * ListaXSDOld for any other value. When the file does not exist, Carrega builds a built-in default
 * table for the chosen list and writes it through Gravar, so later loads parse the file instead.
 * Gravar writes a Config/ListSchemas/Schemas layout that Carrega parses by the same tag names, so
 * the writer and the reader must change together.
 */
namespace eSocial
{
    using System;
    using System.ComponentModel;
    using System.Xml;
    using System.IO;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Security.Cryptography.X509Certificates;


    /// <summary>
    /// Every member is static, so the lists, the certificate and the webservice choice are shared
    /// by all callers in the process. Carrega assigns a new list object rather than clearing the
    /// old one, so code still holding a reference to an earlier list keeps the earlier rows.
    /// </summary>
    public class Configuracao
    {
        /// <summary>
        /// Each member's numeric value equals the code in its name, so an integer code maps to a
        /// member by a plain cast; for example, (Evento)2299 is S2299. The Description text repeats
        /// the code followed by a label, and reading it takes reflection over DescriptionAttribute.
        /// The code 0, used by the signature row in Carrega's defaults, has no member here.
        /// </summary>
        public enum Evento
        {
            [DescriptionAttribute("S1000 - Informações do Empregador/Contribuinte/Órgão Público")]
            S1000 = 1000
            , 
            [DescriptionAttribute("S1005 - Tabela de Estabelecimentos, Obras ou Unidades de Órgãos Públicos")]
            S1005 = 1005
            , 
            [DescriptionAttribute("S1010 - Tabela de Rubricas")]
            S1010 = 1010
            , 
            [DescriptionAttribute("S1020 - Tabela de Lotações Tributárias")]
            S1020 = 1020, 
            [DescriptionAttribute("S1070 - Tabela de Processos Administrativos/Judiciais")]
            S1070 = 1070, 
            [DescriptionAttribute("S1200 - Remuneração de trabalhador vinculado ao Regime Geral de Previd. Social")]
            S1200 = 1200, 
            [DescriptionAttribute("S1202 - Remuneração de servidor vinculado a Regime Próprio de Previd. Social")]
            S1202 = 1202, 
            [DescriptionAttribute("S1207 - Benefícios - Entes Públicos (RPPS)")]
            S1207 = 1207, 
            [DescriptionAttribute("S1210 - Pagamentos de Rendimentos do Trabalho")]
            S1210 = 1210, 
            [DescriptionAttribute("S1260 - Comercialização da Produção Rural Pessoa Física")]
            S1260 = 1260, 
            [DescriptionAttribute("S1270 - Contratação de Trabalhadores Avulsos Não Portuários")]
            S1270 = 1270, 
            [DescriptionAttribute("S1280 - Informações Complementares aos Eventos Periódicos")]
            S1280 = 1280, 
            [DescriptionAttribute("S1298 - Reabertura dos Eventos Periódicos")]
            S1298 = 1298, 
            [DescriptionAttribute("S1299 - Fechamento dos Eventos Periódicos")]
            S1299 = 1299, 
            [DescriptionAttribute("S2190 - Registro Preliminar de Trabalhador")]
            S2190 = 2190, 
            [DescriptionAttribute("S2200 - Cadastramento Inicial do Vínculo e Admissão/Ingresso de Trabalhador")]
            S2200 = 2200, 
            [DescriptionAttribute("S2205 - Alteração de Dados Cadastrais do Trabalhador")]
            S2205 = 2205, 
            [DescriptionAttribute("S2206 - Alteração de Contrato de Trabalho/Relação Estatutária")]
            S2206 = 2206, 
            [DescriptionAttribute("S2210 - Comunicação de Acidente de Trabalho")]
            S2210 = 2210, 
            [DescriptionAttribute("S2220 - Monitoramento da Saúde do Trabalhador")]
            S2220 = 2220, 
            [DescriptionAttribute("S2230 - Afastamento Temporário")]
            S2230 = 2230, 
            [DescriptionAttribute("S2231 - Cessão/Exercício em Outro Órgão")]
            S2231 = 2231, 
            [DescriptionAttribute("S2240 -  Condições Ambientais do Trabalho - Agentes Nocivos")]
            S2240 = 2240, 
            [DescriptionAttribute("S2298 - Reintegração/Outros Provimentos")]
            S2298 = 2298, 
            [DescriptionAttribute("S2299 - Desligamento")]
            S2299 = 2299, 
            [DescriptionAttribute("S2300 - Trabalhador Sem Vínculo de Emprego/Estatutário - Início")]
            S2300 = 2300, 
            [DescriptionAttribute("S2306 - Trabalhador Sem Vínculo de Emprego/Estatutário - Alteração Contratual")]
            S2306 = 2306, 
            [DescriptionAttribute("S2399 - Trabalhador Sem Vínculo de Emprego/Estatutário - Término")]
            S2399 = 2399, 
            [DescriptionAttribute("S2400 - Cadastro de Beneficiário - Entes Públicos - Início")]
            S2400 = 2400, 
            [DescriptionAttribute("S2405 - Cadastro de Beneficiário - Entes Públicos - Alteração")]
            S2405 = 2405,
            [DescriptionAttribute("S2410 - Cadastro de Benefício - Entes Públicos - Início")]
            S2410 = 2410,
            [DescriptionAttribute("S2416 - Cadastro de Benefício - Entes Públicos - Alteração")]
            S2416 = 2416,
            [DescriptionAttribute("S2418 - Reativação de Benefício - Entes Públicos")]
            S2418 = 2418,
            [DescriptionAttribute("S2420 - Cadastro de Benefício - Entes Públicos - Término")]
            S2420 = 2420,
            [DescriptionAttribute("S2500 - Processo Trabalhista")]
            S2500 = 2500, 
            [DescriptionAttribute("S2501 - Informações de Tributos Decorrentes de Processo Trabalhista")]
            S2501 = 2501, 
            /// <summary>
            /// S3000 has a row in both default tables built by Carrega, but S3500 has none. A
            /// lookup by 3500 therefore finds no schema unless a saved file adds a row for it.
            /// </summary>
            [DescriptionAttribute("S3000 - Exclusão de Eventos")]
            S3000 = 3000, 
            [DescriptionAttribute("S3500 - Exclusão de Eventos - Processo Trabalhista")]
            S3500 = 3500, 
            [DescriptionAttribute("S5001 - Informações das Contribuições Sociais por Trabalhador")]
            S5001 = 5001, 
            [DescriptionAttribute("S5002 - Imposto de Renda Retido na Fonte por Trabalhador")]
            S5002 = 5002,
            [DescriptionAttribute("S5003 - Informações do FGTS por Trabalhador")]
            S5003 = 5003, 
            [DescriptionAttribute("S5011 - Informações das Contribuições Sociais Consolidadas por Contribuinte")]
            S5011 = 5011,
            [DescriptionAttribute("S5012 - Imposto de Renda Retido na Fonte Consolidado por Contribuinte")]
            S5012 = 5012,
            [DescriptionAttribute("S5013 - Informações do FGTS Consolidadas por Contribuinte")]
            S5013 = 5013,
            /// <summary>
            /// S5501 has a default row and S5503 does not, so only 5501 resolves to a schema when
            /// the table comes from the built-in defaults.
            /// </summary>
            [DescriptionAttribute("S5501 - Informações Consolidadas de Tributos Decorrentes de Processo Trabalhista")]
            S5501 = 5501,
            [DescriptionAttribute("S5503 - Informações do FGTS por Trabalhador em Processo Trabalhista")]
            S5503 = 5503,
            /// <summary>
            /// S8299 has a row in both default tables and S8200 has none, so 8200 finds no schema
            /// in the defaults.
            /// </summary>
            [DescriptionAttribute("S8200- Anotação Judicial do Vínculo")]
            S8200 = 8200,
            [DescriptionAttribute("S8299 - Baixa Judicial do Vínculo")]
            S8299 = 8299
        }

        /// <summary>
        /// The values 1 and 2 match the leading digit of each Description, so an integer setting of
        /// 1 casts to producao and 2 casts to homologacao. Any other integer casts to an unnamed
        /// value of this enum.
        /// </summary>
        public enum Ws
        {
            [DescriptionAttribute("1 Webservice de produção")]
            producao = 1,
            [DescriptionAttribute("2 Webservice de homologação")]
            homologacao = 2
        }

        /// <summary>
        /// This certificate is shared by the whole process. Nothing in this class assigns or reads
        /// it, so it stays null until other code sets it.
        /// </summary>
        public static X509Certificate2 Certificado;
        /// <summary>
        /// Holds the table filled by Carrega when lnTipo is 1, which takes the vs1.02 defaults if
        /// no file existed. It is null until something assigns it.
        /// </summary>
        public static List<Base.SchemaXML> ListaXSD { get; set; }
        /// <summary>
        /// Holds the table filled by Carrega for any lnTipo other than 1, which takes the vs1.01
        /// defaults if no file existed. It is null until something assigns it.
        /// </summary>
        public static List<Base.SchemaXML> ListaXSDOld { get; set; }
        /// <summary>
        /// Until something sets this property, it holds the enum's zero value, which matches
        /// neither producao (1) nor homologacao (2).
        /// </summary>
        public static Ws TP_Webservice { get; set; }

        /// <summary>
        /// Writes the list as XML to lcNomeArquivo in the layout Carrega reads back, creating or
        /// replacing the file. It returns true on success. On any exception it shows a message box
        /// naming the file and rethrows, so a caller sees either true or the exception, never
        /// false. Each string field is trimmed before writing, so a null URI, File or
        /// TagIDAssinatura throws and takes the same message-and-rethrow path.
        /// </summary>
        public static bool Gravar(bool lMensagem, string lcNomeArquivo, List<Base.SchemaXML> ListaXSDTmp)
        {
            // The try block covers opening the file as well as writing it, so a bad path or a
            // locked file also reaches the message box.
            try
            {
                // The writer opens the file at once with UTF-8 encoding. It keeps its default
                // unindented formatting, so the whole table is written without line breaks between
                // elements.
                XmlTextWriter textWritter = new XmlTextWriter(lcNomeArquivo, System.Text.Encoding.UTF8);

                // Config is the root element. Carrega finds it by tag name and then collects every
                // Schemas element in the document.
                textWritter.WriteStartElement("Config");
                textWritter.WriteStartElement("ListSchemas");

                // Rows are written in list order. An empty list produces an empty ListSchemas
                // element, which Carrega later loads as an empty list rather than falling back to
                // the defaults.
                foreach (Base.SchemaXML xml in ListaXSDTmp)
                {
                    // Each Schemas element holds one row with exactly these four child elements,
                    // in this order.
                    textWritter.WriteStartElement("Schemas");
                    // Evento is written through ToString and read back with Convert.ToInt32, so
                    // the round trip holds only while that text is a plain integer such as 1005.
                    textWritter.WriteElementString("Evento", xml.Evento.ToString().Trim());
                    // An empty string is written as an empty element, and Carrega reads it back as
                    // an empty string.
                    textWritter.WriteElementString("URI", xml.URI.Trim());
                    textWritter.WriteElementString("File", xml.File.Trim());
                    textWritter.WriteElementString("TagIDAssinatura", xml.TagIDAssinatura.Trim());
                    textWritter.WriteEndElement();
                }

                // These two calls close ListSchemas and then Config, the reverse of the order in
                // which they were opened.
                textWritter.WriteEndElement();
                textWritter.WriteEndElement();

                // Close flushes the buffered output and releases the file, which a following
                // Carrega on the same path needs in order to read the complete table.
                textWritter.Close();

                return true;
            }
            catch (Exception)
            {
                // The message names the file. The bare throw then rethrows the original exception
                // with its stack trace, and when Gravar is called from Carrega's missing-file
                // branch, the exception leaves Carrega too.
                MessageBox.Show("Falha ao criar o arquivo " + lcNomeArquivo + " do eSocial.");
                throw;
            }
        }

        /// <summary>
        /// Loads the schema table from ArquivoXml into ListaXSD when lnTipo is 1, and into
        /// ListaXSDOld for any other value, such as 2 or 0. If the file exists, its rows are
        /// parsed. If not, the built-in default for the chosen list is created and saved to that
        /// same path, so a second call with the same arguments parses the saved file and gets the
        /// same rows. Only the selected list is replaced; the other keeps whatever it held.
        /// </summary>
        public static void Carrega(string ArquivoXml, Int32 lnTipo)
        {
            // Only lcTagIDAssinatura has an initializer. All four variables are reset to empty at
            // the start of each row, before they are read.
            string lcEVENTO, lcURI, lcFILE, lcTagIDAssinatura = "";

            // File.Exists also returns false when the path cannot be checked, not only when the
            // file is absent, and either case leads to building and writing the defaults.
            if (File.Exists(ArquivoXml))
            {
                XmlDocument xmlDoc = new XmlDocument();
                // Load throws on malformed XML, and nothing here catches it. The error reaches the
                // caller before either list has been replaced, so the target list keeps its
                // earlier contents.
                xmlDoc.Load(ArquivoXml);

                XmlNodeList lXmlNodeList = null;

                // The search covers the whole document. If no Config element exists, the loop body
                // never runs and the target list is not replaced, so it keeps its previous value
                // or stays null.
                lXmlNodeList = xmlDoc.GetElementsByTagName("Config");
                foreach (XmlNode xmlNode in lXmlNodeList)
                {
                    XmlNodeList lXmlNodeList2 = null;
                    XmlElement elemntEle2 = null;

                    // Schemas elements are collected from the whole document rather than from
                    // under the current Config node, so rows are found wherever they sit in the
                    // file.
                    lXmlNodeList2 = xmlDoc.GetElementsByTagName("Schemas");

                    // The list is recreated inside the Config loop. With the single Config root
                    // that Gravar writes, it is built exactly once, starting empty.
                    if (lnTipo == 1)
                    {
                        ListaXSD = new List<Base.SchemaXML>();
                    }
                    else
                    {
                        ListaXSDOld = new List<Base.SchemaXML>();
                    }

                    foreach (XmlNode xmlNode2 in lXmlNodeList2)
                    {
                        // This cast cannot fail, because GetElementsByTagName yields only element
                        // nodes.
                        elemntEle2 = (XmlElement)xmlNode2;
                        // Each row starts from empty strings, so an absent child element leaves
                        // its field empty instead of carrying over the value from the previous
                        // row.
                        lcEVENTO = ""; lcURI = ""; lcFILE = ""; lcTagIDAssinatura = "";
                        // Values are trimmed, so an Evento written as " 1005 " still converts to
                        // 1005. An absent or empty Evento leaves an empty string, which
                        // Convert.ToInt32 rejects with a FormatException. The load then stops
                        // partway, with the list holding only the rows read before that point.
                        if (elemntEle2.GetElementsByTagName("Evento").Count > 0) lcEVENTO = elemntEle2["Evento"].InnerText.Trim();
                        if (elemntEle2.GetElementsByTagName("URI").Count > 0) lcURI = elemntEle2["URI"].InnerText.Trim();
                        if (elemntEle2.GetElementsByTagName("File").Count > 0) lcFILE = elemntEle2["File"].InnerText.Trim();
                        if (elemntEle2.GetElementsByTagName("TagIDAssinatura").Count > 0) lcTagIDAssinatura = elemntEle2["TagIDAssinatura"].InnerText.Trim();

                        // The code is passed to the SchemaXML constructor as an integer. For
                        // example, a row whose Evento text is 2299 becomes SchemaXML(2299, uri,
                        // file, tag) in ListaXSD.
                        if (lnTipo == 1)
                            ListaXSD.Add(new Base.SchemaXML(Convert.ToInt32(lcEVENTO), lcURI, lcFILE, lcTagIDAssinatura));
                        else
                        {
                            // This repeats the lnTipo test made when the list was created, so each
                            // row goes into the list that was just recreated.
                            ListaXSDOld.Add(new Base.SchemaXML(Convert.ToInt32(lcEVENTO), lcURI, lcFILE, lcTagIDAssinatura));
                        }
                    }
                }
            }
            else
            {
                // With no file, the same lnTipo rule picks which default to build: 1 builds
                // ListaXSD from the vs1.02 URIs and XSD folder, and any other value builds
                // ListaXSDOld from vs1.01.
                if (lnTipo == 1)
                {
                    // Rows run in ascending event code: 45 event rows, then one row with code 0.
                    // In each event row, the tag equals the URI segment before the version and the
                    // XSD file name; for example, 2299 uses evtDeslig in all three places.
                    ListaXSD = new List<Base.SchemaXML>();
                    ListaXSD.Add(new Base.SchemaXML(1000, "http://www.esocial.gov.br/schema/evt/evtInfoEmpregador/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtInfoEmpregador.xsd", "evtInfoEmpregador"));
                    ListaXSD.Add(new Base.SchemaXML(1005, "http://www.esocial.gov.br/schema/evt/evtTabEstab/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtTabEstab.xsd", "evtTabEstab"));
                    ListaXSD.Add(new Base.SchemaXML(1010, "http://www.esocial.gov.br/schema/evt/evtTabRubrica/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtTabRubrica.xsd", "evtTabRubrica"));
                    ListaXSD.Add(new Base.SchemaXML(1020, "http://www.esocial.gov.br/schema/evt/evtTabLotacao/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtTabLotacao.xsd", "evtTabLotacao"));
                    ListaXSD.Add(new Base.SchemaXML(1070, "http://www.esocial.gov.br/schema/evt/evtTabProcesso/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtTabProcesso.xsd", "evtTabProcesso"));
                    ListaXSD.Add(new Base.SchemaXML(1200, "http://www.esocial.gov.br/schema/evt/evtRemun/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtRemun.xsd", "evtRemun"));
                    ListaXSD.Add(new Base.SchemaXML(1202, "http://www.esocial.gov.br/schema/evt/evtRmnRPPS/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtRmnRPPS.xsd", "evtRmnRPPS"));
                    ListaXSD.Add(new Base.SchemaXML(1207, "http://www.esocial.gov.br/schema/evt/evtBenPrRP/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtBenPrRP.xsd", "evtBenPrRP"));
                    ListaXSD.Add(new Base.SchemaXML(1210, "http://www.esocial.gov.br/schema/evt/evtPgtos/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtPgtos.xsd", "evtPgtos"));
                    ListaXSD.Add(new Base.SchemaXML(1260, "http://www.esocial.gov.br/schema/evt/evtComProd/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtComProd.xsd", "evtComProd"));
                    ListaXSD.Add(new Base.SchemaXML(1270, "http://www.esocial.gov.br/schema/evt/evtContratAvNP/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtContratAvNP.xsd", "evtContratAvNP"));
                    ListaXSD.Add(new Base.SchemaXML(1280, "http://www.esocial.gov.br/schema/evt/evtInfoComplPer/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtInfoComplPer.xsd", "evtInfoComplPer"));
                    ListaXSD.Add(new Base.SchemaXML(1298, "http://www.esocial.gov.br/schema/evt/evtReabreEvPer/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtReabreEvPer.xsd", "evtReabreEvPer"));
                    ListaXSD.Add(new Base.SchemaXML(1299, "http://www.esocial.gov.br/schema/evt/evtFechaEvPer/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtFechaEvPer.xsd", "evtFechaEvPer"));
                    ListaXSD.Add(new Base.SchemaXML(2190, "http://www.esocial.gov.br/schema/evt/evtAdmPrelim/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtAdmPrelim.xsd", "evtAdmPrelim"));
                    ListaXSD.Add(new Base.SchemaXML(2200, "http://www.esocial.gov.br/schema/evt/evtAdmissao/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtAdmissao.xsd", "evtAdmissao"));
                    ListaXSD.Add(new Base.SchemaXML(2205, "http://www.esocial.gov.br/schema/evt/evtAltCadastral/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtAltCadastral.xsd", "evtAltCadastral"));
                    ListaXSD.Add(new Base.SchemaXML(2206, "http://www.esocial.gov.br/schema/evt/evtAltContratual/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtAltContratual.xsd", "evtAltContratual"));
                    ListaXSD.Add(new Base.SchemaXML(2210, "http://www.esocial.gov.br/schema/evt/evtCAT/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtCAT.xsd", "evtCAT"));
                    ListaXSD.Add(new Base.SchemaXML(2220, "http://www.esocial.gov.br/schema/evt/evtMonit/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtMonit.xsd", "evtMonit"));
                    ListaXSD.Add(new Base.SchemaXML(2230, "http://www.esocial.gov.br/schema/evt/evtAfastTemp/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtAfastTemp.xsd", "evtAfastTemp"));
                    ListaXSD.Add(new Base.SchemaXML(2231, "http://www.esocial.gov.br/schema/evt/evtCessao/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtCessao.xsd", "evtCessao"));
                    ListaXSD.Add(new Base.SchemaXML(2240, "http://www.esocial.gov.br/schema/evt/evtExpRisco/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtExpRisco.xsd", "evtExpRisco"));
                    ListaXSD.Add(new Base.SchemaXML(2298, "http://www.esocial.gov.br/schema/evt/evtReintegr/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtReintegr.xsd", "evtReintegr"));
                    ListaXSD.Add(new Base.SchemaXML(2299, "http://www.esocial.gov.br/schema/evt/evtDeslig/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtDeslig.xsd", "evtDeslig"));
                    ListaXSD.Add(new Base.SchemaXML(2300, "http://www.esocial.gov.br/schema/evt/evtTSVInicio/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtTSVInicio.xsd", "evtTSVInicio"));
                    ListaXSD.Add(new Base.SchemaXML(2306, "http://www.esocial.gov.br/schema/evt/evtTSVAltContr/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtTSVAltContr.xsd", "evtTSVAltContr"));
                    ListaXSD.Add(new Base.SchemaXML(2399, "http://www.esocial.gov.br/schema/evt/evtTSVTermino/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtTSVTermino.xsd", "evtTSVTermino"));
                    ListaXSD.Add(new Base.SchemaXML(2400, "http://www.esocial.gov.br/schema/evt/evtCdBenefIn/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtCdBenefIn.xsd", "evtCdBenefIn"));
                    ListaXSD.Add(new Base.SchemaXML(2405, "http://www.esocial.gov.br/schema/evt/evtCdBenefAlt/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtCdBenefAlt.xsd", "evtCdBenefAlt"));
                    ListaXSD.Add(new Base.SchemaXML(2410, "http://www.esocial.gov.br/schema/evt/evtCdBenIn/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtCdBenIn.xsd", "evtCdBenIn"));
                    ListaXSD.Add(new Base.SchemaXML(2416, "http://www.esocial.gov.br/schema/evt/evtCdBenAlt/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtCdBenAlt.xsd", "evtCdBenAlt"));
                    ListaXSD.Add(new Base.SchemaXML(2418, "http://www.esocial.gov.br/schema/evt/evtReativBen/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtReativBen.xsd", "evtReativBen"));
                    ListaXSD.Add(new Base.SchemaXML(2420, "http://www.esocial.gov.br/schema/evt/evtCdBenTerm/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtCdBenTerm.xsd", "evtCdBenTerm"));
                    ListaXSD.Add(new Base.SchemaXML(2500, "http://www.esocial.gov.br/schema/evt/evtProcTrab/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtProcTrab.xsd", "evtProcTrab"));
                    ListaXSD.Add(new Base.SchemaXML(2501, "http://www.esocial.gov.br/schema/evt/evtContProc/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtContProc.xsd", "evtContProc"));
                    ListaXSD.Add(new Base.SchemaXML(3000, "http://www.esocial.gov.br/schema/evt/evtExclusao/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtExclusao.xsd", "evtExclusao"));
                    ListaXSD.Add(new Base.SchemaXML(5001, "http://www.esocial.gov.br/schema/evt/evtBasesTrab/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtBasesTrab.xsd", "evtBasesTrab"));
                    ListaXSD.Add(new Base.SchemaXML(5002, "http://www.esocial.gov.br/schema/evt/evtIrrfBenef/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtIrrfBenef.xsd", "evtIrrfBenef"));
                    ListaXSD.Add(new Base.SchemaXML(5003, "http://www.esocial.gov.br/schema/evt/evtBasesFGTS/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtBasesFGTS.xsd", "evtBasesFGTS"));
                    ListaXSD.Add(new Base.SchemaXML(5011, "http://www.esocial.gov.br/schema/evt/evtCS/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtCS.xsd", "evtCS"));
                    ListaXSD.Add(new Base.SchemaXML(5012, "http://www.esocial.gov.br/schema/evt/evtIrrf/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtIrrf.xsd", "evtIrrf"));
                    ListaXSD.Add(new Base.SchemaXML(5013, "http://www.esocial.gov.br/schema/evt/evtFGTS/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtFGTS.xsd", "evtFGTS"));
                    ListaXSD.Add(new Base.SchemaXML(5501, "http://www.esocial.gov.br/schema/evt/evtTribProcTrab/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtTribProcTrab.xsd", "evtTribProcTrab"));
                    ListaXSD.Add(new Base.SchemaXML(8299, "http://www.esocial.gov.br/schema/evt/evtBaixa/v_S_01_02_00", @"XSD\eSocial\vs1.02\evtBaixa.xsd", "evtBaixa"));
                    // Code 0 is not an Evento member. This row puts the XML Signature core schema
                    // in the same table as the event schemas, with an empty TagIDAssinatura.
                    ListaXSD.Add(new Base.SchemaXML(0, "http://www.w3.org/2000/09/xmldsig#", @"XSD\Assinatura\xmldsig-core-schema.xsd", ""));

                    // The default table is saved under the ArquivoXml path that was passed in, so
                    // the next load finds it.
                    Configuracao.Gravar(false, ArquivoXml, ListaXSD);
                }
                else
                {
                    // This table has the same 46 rows, codes and order as the branch above. Only
                    // the version segment of each URI and the XSD folder, vs1.01 instead of
                    // vs1.02, differ.
                    ListaXSDOld = new List<Base.SchemaXML>();
                    ListaXSDOld.Add(new Base.SchemaXML(1000, "http://www.esocial.gov.br/schema/evt/evtInfoEmpregador/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtInfoEmpregador.xsd", "evtInfoEmpregador"));
                    ListaXSDOld.Add(new Base.SchemaXML(1005, "http://www.esocial.gov.br/schema/evt/evtTabEstab/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtTabEstab.xsd", "evtTabEstab"));
                    ListaXSDOld.Add(new Base.SchemaXML(1010, "http://www.esocial.gov.br/schema/evt/evtTabRubrica/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtTabRubrica.xsd", "evtTabRubrica"));
                    ListaXSDOld.Add(new Base.SchemaXML(1020, "http://www.esocial.gov.br/schema/evt/evtTabLotacao/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtTabLotacao.xsd", "evtTabLotacao"));
                    ListaXSDOld.Add(new Base.SchemaXML(1070, "http://www.esocial.gov.br/schema/evt/evtTabProcesso/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtTabProcesso.xsd", "evtTabProcesso"));
                    ListaXSDOld.Add(new Base.SchemaXML(1200, "http://www.esocial.gov.br/schema/evt/evtRemun/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtRemun.xsd", "evtRemun"));
                    ListaXSDOld.Add(new Base.SchemaXML(1202, "http://www.esocial.gov.br/schema/evt/evtRmnRPPS/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtRmnRPPS.xsd", "evtRmnRPPS"));
                    ListaXSDOld.Add(new Base.SchemaXML(1207, "http://www.esocial.gov.br/schema/evt/evtBenPrRP/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtBenPrRP.xsd", "evtBenPrRP"));
                    ListaXSDOld.Add(new Base.SchemaXML(1210, "http://www.esocial.gov.br/schema/evt/evtPgtos/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtPgtos.xsd", "evtPgtos"));
                    ListaXSDOld.Add(new Base.SchemaXML(1260, "http://www.esocial.gov.br/schema/evt/evtComProd/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtComProd.xsd", "evtComProd"));
                    ListaXSDOld.Add(new Base.SchemaXML(1270, "http://www.esocial.gov.br/schema/evt/evtContratAvNP/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtContratAvNP.xsd", "evtContratAvNP"));
                    ListaXSDOld.Add(new Base.SchemaXML(1280, "http://www.esocial.gov.br/schema/evt/evtInfoComplPer/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtInfoComplPer.xsd", "evtInfoComplPer"));
                    ListaXSDOld.Add(new Base.SchemaXML(1298, "http://www.esocial.gov.br/schema/evt/evtReabreEvPer/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtReabreEvPer.xsd", "evtReabreEvPer"));
                    ListaXSDOld.Add(new Base.SchemaXML(1299, "http://www.esocial.gov.br/schema/evt/evtFechaEvPer/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtFechaEvPer.xsd", "evtFechaEvPer"));
                    ListaXSDOld.Add(new Base.SchemaXML(2190, "http://www.esocial.gov.br/schema/evt/evtAdmPrelim/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtAdmPrelim.xsd", "evtAdmPrelim"));
                    ListaXSDOld.Add(new Base.SchemaXML(2200, "http://www.esocial.gov.br/schema/evt/evtAdmissao/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtAdmissao.xsd", "evtAdmissao"));
                    ListaXSDOld.Add(new Base.SchemaXML(2205, "http://www.esocial.gov.br/schema/evt/evtAltCadastral/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtAltCadastral.xsd", "evtAltCadastral"));
                    ListaXSDOld.Add(new Base.SchemaXML(2206, "http://www.esocial.gov.br/schema/evt/evtAltContratual/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtAltContratual.xsd", "evtAltContratual"));
                    ListaXSDOld.Add(new Base.SchemaXML(2210, "http://www.esocial.gov.br/schema/evt/evtCAT/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtCAT.xsd", "evtCAT"));
                    ListaXSDOld.Add(new Base.SchemaXML(2220, "http://www.esocial.gov.br/schema/evt/evtMonit/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtMonit.xsd", "evtMonit"));
                    ListaXSDOld.Add(new Base.SchemaXML(2230, "http://www.esocial.gov.br/schema/evt/evtAfastTemp/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtAfastTemp.xsd", "evtAfastTemp"));
                    ListaXSDOld.Add(new Base.SchemaXML(2231, "http://www.esocial.gov.br/schema/evt/evtCessao/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtCessao.xsd", "evtCessao"));
                    ListaXSDOld.Add(new Base.SchemaXML(2240, "http://www.esocial.gov.br/schema/evt/evtExpRisco/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtExpRisco.xsd", "evtExpRisco"));
                    ListaXSDOld.Add(new Base.SchemaXML(2298, "http://www.esocial.gov.br/schema/evt/evtReintegr/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtReintegr.xsd", "evtReintegr"));
                    ListaXSDOld.Add(new Base.SchemaXML(2299, "http://www.esocial.gov.br/schema/evt/evtDeslig/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtDeslig.xsd", "evtDeslig"));
                    ListaXSDOld.Add(new Base.SchemaXML(2300, "http://www.esocial.gov.br/schema/evt/evtTSVInicio/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtTSVInicio.xsd", "evtTSVInicio"));
                    ListaXSDOld.Add(new Base.SchemaXML(2306, "http://www.esocial.gov.br/schema/evt/evtTSVAltContr/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtTSVAltContr.xsd", "evtTSVAltContr"));
                    ListaXSDOld.Add(new Base.SchemaXML(2399, "http://www.esocial.gov.br/schema/evt/evtTSVTermino/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtTSVTermino.xsd", "evtTSVTermino"));
                    ListaXSDOld.Add(new Base.SchemaXML(2400, "http://www.esocial.gov.br/schema/evt/evtCdBenefIn/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtCdBenefIn.xsd", "evtCdBenefIn"));
                    ListaXSDOld.Add(new Base.SchemaXML(2405, "http://www.esocial.gov.br/schema/evt/evtCdBenefAlt/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtCdBenefAlt.xsd", "evtCdBenefAlt"));
                    ListaXSDOld.Add(new Base.SchemaXML(2410, "http://www.esocial.gov.br/schema/evt/evtCdBenIn/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtCdBenIn.xsd", "evtCdBenIn"));
                    ListaXSDOld.Add(new Base.SchemaXML(2416, "http://www.esocial.gov.br/schema/evt/evtCdBenAlt/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtCdBenAlt.xsd", "evtCdBenAlt"));
                    ListaXSDOld.Add(new Base.SchemaXML(2418, "http://www.esocial.gov.br/schema/evt/evtReativBen/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtReativBen.xsd", "evtReativBen"));
                    ListaXSDOld.Add(new Base.SchemaXML(2420, "http://www.esocial.gov.br/schema/evt/evtCdBenTerm/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtCdBenTerm.xsd", "evtCdBenTerm"));
                    ListaXSDOld.Add(new Base.SchemaXML(2500, "http://www.esocial.gov.br/schema/evt/evtProcTrab/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtProcTrab.xsd", "evtProcTrab"));
                    ListaXSDOld.Add(new Base.SchemaXML(2501, "http://www.esocial.gov.br/schema/evt/evtContProc/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtContProc.xsd", "evtContProc"));
                    ListaXSDOld.Add(new Base.SchemaXML(3000, "http://www.esocial.gov.br/schema/evt/evtExclusao/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtExclusao.xsd", "evtExclusao"));
                    ListaXSDOld.Add(new Base.SchemaXML(5001, "http://www.esocial.gov.br/schema/evt/evtBasesTrab/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtBasesTrab.xsd", "evtBasesTrab"));
                    ListaXSDOld.Add(new Base.SchemaXML(5002, "http://www.esocial.gov.br/schema/evt/evtIrrfBenef/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtIrrfBenef.xsd", "evtIrrfBenef"));
                    ListaXSDOld.Add(new Base.SchemaXML(5003, "http://www.esocial.gov.br/schema/evt/evtBasesFGTS/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtBasesFGTS.xsd", "evtBasesFGTS"));
                    ListaXSDOld.Add(new Base.SchemaXML(5011, "http://www.esocial.gov.br/schema/evt/evtCS/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtCS.xsd", "evtCS"));
                    ListaXSDOld.Add(new Base.SchemaXML(5012, "http://www.esocial.gov.br/schema/evt/evtIrrf/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtIrrf.xsd", "evtIrrf"));
                    ListaXSDOld.Add(new Base.SchemaXML(5013, "http://www.esocial.gov.br/schema/evt/evtFGTS/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtFGTS.xsd", "evtFGTS"));
                    ListaXSDOld.Add(new Base.SchemaXML(5501, "http://www.esocial.gov.br/schema/evt/evtTribProcTrab/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtTribProcTrab.xsd", "evtTribProcTrab"));
                    ListaXSDOld.Add(new Base.SchemaXML(8299, "http://www.esocial.gov.br/schema/evt/evtBaixa/v_S_01_01_00", @"XSD\eSocial\vs1.01\evtBaixa.xsd", "evtBaixa"));
                    // The signature row is identical in both default tables, with the same code 0,
                    // URI and path under XSD\Assinatura.
                    ListaXSDOld.Add(new Base.SchemaXML(0, "http://www.w3.org/2000/09/xmldsig#", @"XSD\Assinatura\xmldsig-core-schema.xsd", ""));

                    // The older default is saved under the ArquivoXml path as well.
                    Configuracao.Gravar(false, ArquivoXml, ListaXSDOld);
                }
            }
        }
    }
}
