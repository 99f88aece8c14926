/*
 * Acts as the COM-facing front for eSocial and REINF work: a client creates it, sets the web
 * service environment and certificate, and then validates, signs, sends and queries XML events and
 * parses the returned receipts. Almost every method takes lnTipo, where 1 selects eSocial and any
 * other value selects REINF. Each method forwards to FuncaoXML, Validador, Assinatura, Envio,
 * Retorno or Consulta with that project's schema list and certificate. The lists and certificates
 * are static members of eSocial.Configuracao and REINF.Configuracao, whose Carrega methods the
 * constructor calls, so every instance shares them. For eSocial, XML text containing the
 * lxVersaoAnterioreSocial marker is matched against ListaXSDOld instead of ListaXSD, and methods
 * with no XML to inspect take lVersaoAtual instead.
 */
using Base;
using Desenvolvimento_Comunicacao.Funcao;
using eSocial;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using static Desenvolvimento_Comunicacao.Configuracao;

namespace Desenvolvimento_Comunicacao
{
    /// <summary>
    /// These attributes let COM clients create the class by its ProgId and call its public methods
    /// through a dual interface generated from them, which is why results come back through out
    /// parameters.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("DratetecComunicacao.Principal")]
    public class Principal
    {
        //Alterado para identificar cada versão mais novas
        private string lxVersaoAnterioreSocial = @"/v_S_01_01_00";
        /// <summary>
        /// Loads this library's own settings first, then eSocial settings with the names
        /// eSocial.xml and eSocialOld.xml and the numbers 1 and 2, then REINF settings. The targets
        /// are static, so each new instance runs all four loads again.
        /// </summary>
        public Principal()
        {
            Configuracao.Carrega();
            eSocial.Configuracao.Carrega("eSocial.xml",1);
            eSocial.Configuracao.Carrega("eSocialOld.xml", 2);
            REINF.Configuracao.Carrega();
        }
        public void Teste()
        {
            MessageBox.Show("Se está mensagem foi exibida sua dll foi instanciada com sucesso..", "Dratetec Sistemas");
        }
        public void Sobre()
        {
            MessageBox.Show("Obrigado por usar.\r\nDratetec Sistemas.\r\nDll desenvolvida por Dossiê Sistemas.", "Renato says:");
        }
        /// <summary>
        /// For eSocial, TpWebservice 1 selects producao and any other value homologacao. For REINF,
        /// 2 selects RestritoProducao, 1 selects Producao, and any other value selects
        /// Homologacao. An lnTipo other than 1 sets REINF.
        /// </summary>
        public void DefineWS(short TpWebservice, int lnTipo)
        {
            // The inner if-else is a complete statement, so the else below pairs with this outer
            // if and handles every lnTipo other than eSocial.
            if (lnTipo == (int)Projeto.eSocial)
                if (TpWebservice == (int)eSocial.Configuracao.Ws.homologacao) { eSocial.Configuracao.TP_Webservice = eSocial.Configuracao.Ws.homologacao; }
                else
                {
                    if (TpWebservice == (int)eSocial.Configuracao.Ws.producao) { eSocial.Configuracao.TP_Webservice = eSocial.Configuracao.Ws.producao; }
                    else
                    {
                        eSocial.Configuracao.TP_Webservice = eSocial.Configuracao.Ws.homologacao;
                    }
                }
            else
            {
                if (TpWebservice == (int)REINF.Configuracao.Ws.RestritoProducao) { REINF.Configuracao.TP_Webservice = REINF.Configuracao.Ws.RestritoProducao; }
                else
                {
                    if (TpWebservice == (int)REINF.Configuracao.Ws.Producao) { REINF.Configuracao.TP_Webservice = REINF.Configuracao.Ws.Producao; }
                    else
                    {
                        REINF.Configuracao.TP_Webservice = REINF.Configuracao.Ws.Homologacao;
                    }
                }
            }
        }       
        /// <summary>
        /// The chosen certificate is stored only as the eSocial certificate, whichever project the
        /// caller uses, while REINF keeps its own until SelecionaCertificado or
        /// BuscaConfiguracaoCertificado sets it. On success Mensagem stays empty; on failure
        /// Certificado stays empty.
        /// </summary>
        public void PegaNomeCertificado(out string Certificado, out string Mensagem)
        {
            Certificado = "";
            Mensagem = "";          

            CertificadoDigital Escolhe = new CertificadoDigital();

            if (!Escolhe.SelecionarCertificado())
            {
                Mensagem = "Nenhum certificado válido foi selecionado para sequência da operação.";
                return;
            }
            else
            {
                eSocial.Configuracao.Certificado = Escolhe.oCertificado;
                Certificado = Escolhe.sSubject;
            }
        }        
        /// <summary>
        /// For eSocial, the schema list is picked by searching lxXML itself for the marker, so a
        /// null lxXML throws at Contains. REINF always uses its single list, and the result and
        /// lxRetornos come straight from ValidacaoXSD.
        /// </summary>
        public bool ValidaXML(int NumeroEvento, string lxXML, bool lSemMensagem, out string lxRetornos, bool lIgnoraAssinatura, int lnTipo)
        {   
            Validador validador = new Validador();            
            if (lnTipo == (int)Projeto.eSocial)
            {
                if (lxXML.Contains(lxVersaoAnterioreSocial))
                {
                    return validador.ValidacaoXSD(lxXML, NumeroEvento, lSemMensagem, out lxRetornos, lIgnoraAssinatura, eSocial.Configuracao.ListaXSDOld);
                }
                else
                {
                    return validador.ValidacaoXSD(lxXML, NumeroEvento, lSemMensagem, out lxRetornos, lIgnoraAssinatura, eSocial.Configuracao.ListaXSD);
                }
            }
            else
            {
                return validador.ValidacaoXSD(lxXML, NumeroEvento, lSemMensagem, out lxRetornos, lIgnoraAssinatura, REINF.Configuracao.ListaXSD);
            }
        }
        /// <summary>
        /// Unlike ValidaXML, this method picks the eSocial list from the caller's lVersaoAtual flag
        /// rather than from content, and REINF ignores the flag.
        /// </summary>
        public void GetURIFileEvento(int lnEvento, out string lxUriEvento, out string lxFileEvento, out string lxTagIDAssinatura, int lnTipo , bool lVersaoAtual)
        {
            if (lnTipo == (int)Projeto.eSocial)
            {
                //Definido para identificar se esta buscando a versão atual ou a versão anterio do eSocial
                if (lVersaoAtual)
                {
                    FuncaoXML.GetURIFileEvento(lnEvento,out lxUriEvento, out lxFileEvento, out lxTagIDAssinatura, eSocial.Configuracao.ListaXSD);
                }
                else
                {
                    FuncaoXML.GetURIFileEvento(lnEvento, out lxUriEvento, out lxFileEvento, out lxTagIDAssinatura, eSocial.Configuracao.ListaXSDOld);
                }
            }
            else
            {
                FuncaoXML.GetURIFileEvento(lnEvento, out lxUriEvento, out lxFileEvento, out lxTagIDAssinatura, REINF.Configuracao.ListaXSD);
            }

        }
        /// <summary>
        /// The list is chosen as in GetURIFileEvento: lVersaoAtual decides for eSocial and is
        /// ignored for REINF.
        /// </summary>
        public bool ComparaXML(int lnEvento, string lxXML1, string lxXML2 ,int lnTipo , bool lVersaoAtual)
        {
            if (lnTipo == (int)Projeto.eSocial)
            {
                if (lVersaoAtual)
                {
                    return FuncaoXML.ComparaXML(lnEvento, lxXML1, lxXML2, eSocial.Configuracao.ListaXSD);
                }
                else
                {
                    return FuncaoXML.ComparaXML(lnEvento, lxXML1, lxXML2, eSocial.Configuracao.ListaXSDOld);
                }
            }
            else
            {
                return FuncaoXML.ComparaXML(lnEvento, lxXML1, lxXML2, REINF.Configuracao.ListaXSD);
            } 
        }
        /// <summary>
        /// Maps a namespace URI back to the int that the chosen list gives it, with the same list
        /// choice as GetURIFileEvento. GetCodigo relies on this after it extracts the URI from a
        /// document.
        /// </summary>
        public void GetEventoURIFile(out int lnEvento, string lxUriEvento, int lnTipo , bool lVersaoAtual)
        {            
            if (lnTipo == (int)Projeto.eSocial)
            {
                if (lVersaoAtual)
                {
                    lnEvento = FuncaoXML.GetEventoURIFile(lxUriEvento, eSocial.Configuracao.ListaXSD);
                }
                else
                {
                    lnEvento = FuncaoXML.GetEventoURIFile(lxUriEvento, eSocial.Configuracao.ListaXSDOld);
                }
            }
            else
            {
                lnEvento = FuncaoXML.GetEventoURIFile(lxUriEvento, REINF.Configuracao.ListaXSD);
            }
        }
        public void AssinaXML(int lnEvento, string lcXml, out string lcXmlAssinado, int lnTipo)
        {
            // The output starts empty and stays empty when no certificate is held and the
            // selection yields none, so an empty result marks that case.
            lcXmlAssinado = "";

            if (lnTipo == (int)Projeto.eSocial)
            {
                //WS - Carrega Certificado
                if (eSocial.Configuracao.Certificado == null)
                {
                    CertificadoDigital Escolhe = new CertificadoDigital();
                    Escolhe.SelecionarCertificado();
                    eSocial.Configuracao.Certificado = Escolhe.oCertificado;
                }
                if (eSocial.Configuracao.Certificado != null)
                {
                    Assinatura Assina = new Assinatura();

                    string lcUri;
                    string lcFileLayout;
                    string lcTagIDAssinatura;

                    // The schema entry supplies lcTagIDAssinatura, the element name passed to
                    // AssinarSHA256, and only that output of the lookup is passed on.
                    if (lcXml.Contains(lxVersaoAnterioreSocial))
                    {
                        FuncaoXML.GetURIFileEvento(lnEvento, out lcUri, out lcFileLayout, out lcTagIDAssinatura, eSocial.Configuracao.ListaXSDOld);
                    }
                    else
                    {
                        FuncaoXML.GetURIFileEvento(lnEvento, out lcUri, out lcFileLayout, out lcTagIDAssinatura, eSocial.Configuracao.ListaXSD);
                    }

                    
                    // eSocial passes an empty string as the final argument, whereas the REINF
                    // branch passes a '#'-prefixed ID.
                    lcXmlAssinado = Assina.AssinarSHA256(lnEvento, lcXml, "eSocial", lcTagIDAssinatura, eSocial.Configuracao.Certificado,"");
                }
            }
            else 
            {
                // The ID is read before any certificate prompt, through getID, from the element
                // named by the REINF schema entry. When that element or its id attribute is
                // missing, ID is just "#", and malformed XML throws here.
                string ID = '#' + this.getID(lnEvento, lcXml, (int)Projeto.REINF);

                if (REINF.Configuracao.Certificado == null)
                {
                    CertificadoDigital Escolhe = new CertificadoDigital();
                    Escolhe.SelecionarCertificado();
                    REINF.Configuracao.Certificado = Escolhe.oCertificado;
                }
                if (REINF.Configuracao.Certificado != null)
                {
                    Assinatura Assina = new Assinatura();

                    string lcUri;
                    string lcFileLayout;
                    string lcTagIDAssinatura;

                    FuncaoXML.GetURIFileEvento(lnEvento, out lcUri, out lcFileLayout, out lcTagIDAssinatura, REINF.Configuracao.ListaXSD);
                    lcXmlAssinado = Assina.AssinarSHA256(lnEvento, lcXml, "Reinf", lcTagIDAssinatura, REINF.Configuracao.Certificado, ID);
                }
            }
        }
        public void RetornoEnvioEvento(string lxXMLRetorno, out string lxRecepcaoCDResposta, out string lxRecepcaodescResposta, out string lxRecepcaoAPP, out string lxRecepcaoDateTime, out string lxRecepcaoProtocolo, out string lxRetornoOcorrencia)
        {            
            eSocial.Retorno Trata = new eSocial.Retorno();
            // The receipt is parsed by Retorno.RecepcaoEvento, and its fields are copied out
            // unchanged.
            Trata.RecepcaoEvento(lxXMLRetorno);

            lxRecepcaoCDResposta = Trata.lxRecepcaoCDResposta;
            lxRecepcaodescResposta = Trata.lxRecepcaodescResposta;
            lxRecepcaoAPP = Trata.lxRecepcaoAPP;
            lxRecepcaoDateTime = Trata.lxRecepcaoDateTime;
            lxRecepcaoProtocolo = Trata.lxRecepcaoProtocolo;

            lxRetornoOcorrencia = "";

            // Each occurrence becomes one line of four pipe-separated fields ended by \n. For
            // example, codigo 201, descricao Erro, tipo 1 and localizacao X give 201|Erro|1|X plus
            // a newline. With no occurrences the output stays empty.
            foreach (Ocorrencia o in Trata.lstOcorrencia)
            {
                lxRetornoOcorrencia = lxRetornoOcorrencia + o.codigo.ToString().Trim() + "|" + o.descricao.Trim() + "|" + o.tipo.ToString().Trim() + "|" + o.localizacao.Trim() + "\n";
            }
        }
        public void RetornoReinf(string lxXMLRetorno, out string lxRecepcaoCDResposta, out string lxRecepcaodescResposta, out string lxHash, out string lxRecepcaoDateTime, out string lxRetornoOcorrencia, out string lxIDRetorno, out string lxIDEvento, out string lxRecibo)
        {
            // All outputs start empty. lxRetornoOcorrencia has to, since the loop below appends to
            // it, while the others are overwritten from Trata afterwards.
            lxRecepcaoCDResposta = "";
            lxRecepcaodescResposta = "";
            lxRecepcaoDateTime = "";
            lxRetornoOcorrencia = "";
            lxRecibo = "";
            lxHash = "";
            lxIDRetorno = "";
            lxIDEvento = "";

            REINF.Retorno Trata = new REINF.Retorno();
            Trata.RetornoRecepcao(lxXMLRetorno);

            lxRecepcaoDateTime = Trata.lxdhProcessamento;
            lxRecepcaodescResposta = Trata.lxRecepcaodescRetorno;
            lxRecepcaoCDResposta = Trata.lxRecepcaocdStatus;
            lxHash = Trata.lxhash;
            lxIDRetorno = Trata.lxIDRetorno;
            lxIDEvento = Trata.lxIDEvento;
            lxRecibo = Trata.lxRecibo;

            // The lines use the same pipe and newline format as RetornoEnvioEvento, built from the
            // REINF occurrence list.
            foreach (OcorrenciaReinf o in Trata.lstOcorrencia)
            {
                lxRetornoOcorrencia = lxRetornoOcorrencia + o.codigo.ToString().Trim() + "|" + o.descricao.Trim() + "|" + o.tipo.ToString().Trim() + "|" + o.localizacao.Trim() + "\n";
            }
        }
        public void RetornoProcessamento(string lxXMLRetorno, out string lxProcessamentoCDResposta, out string lxProcessamentodescResposta, out string lxProcessamentoAPP, out string lxProcessamentoDateTime, out string lxRetornoOcorrencia, out string lxProcessamentoRecibo, out string lxProcessamentoHASH)
        {
            eSocial.Retorno Trata = new eSocial.Retorno();
            // This is the lot-processing counterpart of RetornoEnvioEvento: it parses with
            // ProcessamentoLote and also returns the receipt number and hash.
            Trata.ProcessamentoLote(lxXMLRetorno);

            lxProcessamentoCDResposta = Trata.lxProcessamentoCDResposta;
            lxProcessamentodescResposta = Trata.lxProcessamentodescResposta;
            lxProcessamentoAPP = Trata.lxProcessamentoAPP;
            lxProcessamentoDateTime = Trata.lxProcessamentoDateTime;
            lxRetornoOcorrencia = "";
            lxProcessamentoRecibo = Trata.lxProcessamentoRecibo;
            lxProcessamentoHASH = Trata.lxProcessamentoHASH;

            // The same codigo|descricao|tipo|localizacao line format is used as in the other
            // Retorno methods.
            foreach (Ocorrencia o in Trata.lstOcorrencia)
            {
                lxRetornoOcorrencia = lxRetornoOcorrencia + o.codigo.ToString().Trim() + "|" + o.descricao.Trim() + "|" + o.tipo.ToString().Trim() + "|" + o.localizacao.Trim() + "\n";
            }            
        }
        public void RetornoProcessamentoTotalizador(int lnEvento,string lxXMLRetorno, out string lxCPF, out string lxInfoCpCalc, out string lxIdeEstabelecimento, out string lxInfoIRRF, out string lxirrf, out string lxDep, out string lxInfoCpCalcTerc, string lxVersaoeSocial)
        {
            // Every output starts empty so that any field a branch does not fill, and every output
            // for events other than S5001 and S5002, comes back as an empty string.
            lxCPF = "";
            lxInfoCpCalc = "";
            lxIdeEstabelecimento = "";
            lxInfoIRRF = "";
            lxirrf = "";
            lxDep = "";
            lxInfoCpCalcTerc = "";

            eSocial.Retorno Trata = new eSocial.Retorno();
            switch (lnEvento)
            {
                case (int)eSocial.Configuracao.Evento.S5001:
                    // S5001 fills CPF, InfoCpCalc, IdeEstabelecimento and InfoCpCalcTerc, so
                    // lxInfoIRRF, lxirrf and lxDep stay empty.
                    Trata.Processamento5001(lxXMLRetorno, out lxCPF, out lxInfoCpCalc , out lxIdeEstabelecimento, out lxInfoCpCalcTerc);
                    break;
                case(int)eSocial.Configuracao.Evento.S5002:
                    // Only the exact, case-sensitive string v2.05.00 selects
                    // Processamento5002_2_5. Any other version, null included, goes to
                    // Processamento5002_VS1_0, which fills only CPF and InfoIRRF.
                    if (lxVersaoeSocial == "v2.05.00")
                    {
                        Trata.Processamento5002_2_5(lxXMLRetorno, out lxCPF, out lxInfoIRRF, out lxirrf, out lxDep);
                    }
                    else
                    {
                        Trata.Processamento5002_VS1_0(lxXMLRetorno, out lxCPF, out lxInfoIRRF);
                    }                        
                    break;

            }            
        }
        public void RetornoProcessamentoTotalizadorFGTS(string lxXMLRetorno, out string lxCPF, out string lxBaseFGTS , out string lxBaseFGTSAnt, out string lxDescontoFGTS, out string lxDescontoFGTSAnt, string lxVersaoeSocial)
        {
            lxCPF = "";
            lxBaseFGTS = "";
            lxBaseFGTSAnt = "";
            lxDescontoFGTS = "";
            lxDescontoFGTSAnt = "";

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(lxXMLRetorno);

            eSocial.Retorno Trata = new eSocial.Retorno();
            // The defaults are reversed from the S5002 case. Only vs1.00 selects the VS1_0 parser,
            // which leaves both discount outputs empty, while v2.05.00 and any other string, null
            // included, use the 2_5 parser.
            switch (lxVersaoeSocial)
            {
                case "v2.05.00":
                    Trata.Processamento5003_2_5(lxXMLRetorno, out lxCPF, out lxBaseFGTS, out lxBaseFGTSAnt, out lxDescontoFGTS, out lxDescontoFGTSAnt);
                    break;
                case "vs1.00":
                    Trata.Processamento5003_VS1_0(lxXMLRetorno, out lxCPF, out lxBaseFGTS, out lxBaseFGTSAnt);
                    break;
                default:
                    Trata.Processamento5003_2_5(lxXMLRetorno, out lxCPF, out lxBaseFGTS, out lxBaseFGTSAnt, out lxDescontoFGTS, out lxDescontoFGTSAnt);
                    break;

            }
        }
        /// <summary>
        /// Parses with XElement so the private overload can rebuild the tree without namespaces,
        /// then reloads the result into an XmlDocument so InnerXml returns it without the
        /// indentation XElement.ToString adds. For example, &lt;a
        /// xmlns="urn:x"&gt;&lt;b&gt;1&lt;/b&gt;&lt;/a&gt; becomes
        /// &lt;a&gt;&lt;b&gt;1&lt;/b&gt;&lt;/a&gt;. The input must have exactly one root element,
        /// or Parse throws.
        /// </summary>
        public static string RemoveAllNamespaces(string xmlDocument)
        {
            XElement xmlDocumentWithoutNs = RemoveAllNamespaces(XElement.Parse(xmlDocument));

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(xmlDocumentWithoutNs.ToString());
            return xml.InnerXml;
        }
        private static XElement RemoveAllNamespaces(XElement xmlDocument)
        {
            // Only leaf elements keep their attributes, less their namespace declarations. An
            // element with child elements is rebuilt from its name and children alone, so its
            // attributes and any text between children are dropped.
            if (!xmlDocument.HasElements)
            {
                // LocalName drops both prefix and namespace, so p:x and x from different
                // namespaces both come out as x.
                XElement xElement = new XElement(xmlDocument.Name.LocalName);
                xElement.Value = xmlDocument.Value;

                foreach (XAttribute attribute in xmlDocument.Attributes().Where(a => !a.IsNamespaceDeclaration))
                    xElement.Add(attribute);

                return xElement;
            }
            // Only child elements are carried into the rebuilt element, so comments and processing
            // instructions between them are lost as well.
            return new XElement(xmlDocument.Name.LocalName, xmlDocument.Elements().Select(el => RemoveAllNamespaces(el)));
        }
        public string QuebraXML(string lxXML, string lxTag, string lxValor)
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.LoadXml(lxXML);

            XmlNodeList colnode = doc.GetElementsByTagName(lxTag);

            string lxRetorno = "";

            // With no lxValor, every element named lxTag is rewritten as the tag around its
            // trimmed inner XML, followed by a newline, and the results are concatenated. The
            // matched elements' own attributes are not carried over.
            if (string.IsNullOrEmpty(lxValor))
            {
                if (colnode.Count > 0)
                {
                    foreach (XmlNode item in colnode)
                    {
                        lxRetorno = lxRetorno + "<" + lxTag + ">" + item.InnerXml.Trim() + "</" + lxTag + ">" + Environment.NewLine;
                    }
                    return lxRetorno;
                }
            }
            else
            {
                if (colnode.Count>0)
                {
                    foreach (XmlNode item in colnode)
                    {
                        // The first attribute is compared whatever its name, and the first element
                        // that matches is returned with a tipo attribute. Its inner XML goes
                        // through RemoveAllNamespaces, so it must be a single element. For
                        // example, lxTag x and lxValor 1 on <x k="1"><y>5</y></x> give <x  tipo
                        // ='1'><y>5</y></x>.
                        if (item.Attributes[0].Value == lxValor)
                        {
                            return "<" + lxTag + "  tipo ='" + lxValor + "'>" + RemoveAllNamespaces(item.InnerXml) + "</" + lxTag + ">";
                        }
                    }
                }
            }                
            // Reached both when no element has the tag and when none has a matching first
            // attribute, so the caller sees the same empty string for either.
            return "";
        }
        public void QuebraLinhaPipe(string lxEntrada, out string lxRetorno)
        {
            // Each pipe becomes CRLF, so an occurrence line such as 201|Erro|1|X turns into four
            // lines, and a null input throws.
            lxRetorno = lxEntrada.Replace("|", "\r\n");
        }
        public List<int> GetXSDs(int lnTipo)
        {
            List<int> lxRetorno = new List<int>();

            if (lnTipo == (int)Projeto.eSocial)
            {
                foreach (SchemaXML schemaXML in eSocial.Configuracao.ListaXSD)
                {
                    // Entries whose Evento is 0 are skipped, and the rest are returned in list
                    // order with any repeats kept.
                    if (schemaXML.Evento != 0) lxRetorno.Add(schemaXML.Evento);
                }
            }
            else
            {
                foreach (SchemaXML schemaXML in REINF.Configuracao.ListaXSD)
                {
                    if (schemaXML.Evento != 0) lxRetorno.Add(schemaXML.Evento);
                }
            }
            return lxRetorno;
        }
        public int GetCodigo(string lxXML, int lnTipo)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(lxXML);

            XmlNodeList colnode = null;

            string lxURI = "";
            int codigo;
            if (lnTipo == (int)Projeto.eSocial)
            {

                // When the XML has evento elements, the URI comes from a direct child whose
                // qualified name is exactly eSocial, so a prefixed child is not matched. The break
                // ends only the inner loop, so with several evento elements the last one holding
                // such a child wins. Otherwise the first eSocial element anywhere supplies it.
                colnode = doc.GetElementsByTagName("evento");
                if (colnode.Count > 0)
                {
                    foreach (XmlNode item in colnode)
                    {
                        foreach (XmlNode item1 in item.ChildNodes)
                        {
                            if (!item1.Name.Equals("eSocial")) continue;
                            lxURI = item1.NamespaceURI;
                            break;
                        }
                    }
                }
                else
                {
                    colnode = doc.GetElementsByTagName("eSocial");
                    foreach (XmlNode item in colnode)
                    {
                        lxURI = item.NamespaceURI;
                        break;
                    }
                }
                // If no URI was found, lxURI is still the empty string and is looked up as is. The
                // list is chosen by the marker in the raw text, as in ValidaXML.
                if (lxXML.Contains(lxVersaoAnterioreSocial))
                {
                    codigo = FuncaoXML.GetEventoURIFile(lxURI, eSocial.Configuracao.ListaXSDOld);
                }
                else
                {
                    codigo = FuncaoXML.GetEventoURIFile(lxURI, eSocial.Configuracao.ListaXSD); 
                }

            }
            else
            {
                // The search is the same as for eSocial, but looks for elements named Reinf and
                // uses the single REINF schema list.
                colnode = doc.GetElementsByTagName("evento");
                if (colnode.Count > 0)
                {
                    foreach (XmlNode item in colnode)
                    {
                        foreach (XmlNode item1 in item.ChildNodes)
                        {
                            if (!item1.Name.Equals("Reinf")) continue; 
                            lxURI = item1.NamespaceURI;
                            break;
                        }
                    }
                }
                else
                {
                    colnode = doc.GetElementsByTagName("Reinf");
                    foreach (XmlNode item in colnode)
                    {
                        lxURI = item.NamespaceURI;
                        break;
                    }
                }
                codigo = FuncaoXML.GetEventoURIFile(lxURI, REINF.Configuracao.ListaXSD);
            }
            return codigo;
        }        
        public string EnviarLote(string lcXML, out string lcEnvelopeCompleto, out string lcErro, int lnTipo,int? lnESocialMetodo)
        {
            // A null method becomes 2, and the value reaches only the eSocial sender.
            int lnMetodo = lnESocialMetodo ?? 2;
            if (lnTipo == (int)Projeto.eSocial)
            {
                //WS - Carrega Certificado
                if (eSocial.Configuracao.Certificado == null)
                {
                    CertificadoDigital Escolhe = new CertificadoDigital();
                    Escolhe.SelecionarCertificado();
                    eSocial.Configuracao.Certificado = Escolhe.oCertificado;
                }
                eSocial.Envio Envia = new eSocial.Envio();
                return Envia.Lote(lcXML,out lcEnvelopeCompleto,out lcErro,lnMetodo);
            }
            else 
            {
                //WS - Carrega Certificado
                if (REINF.Configuracao.Certificado == null)
                {
                    CertificadoDigital Escolhe = new CertificadoDigital();
                    Escolhe.SelecionarCertificado();
                    REINF.Configuracao.Certificado = Escolhe.oCertificado;
                }
                REINF.Envio Envia = new REINF.Envio();
                // The REINF sender produces no envelope, so this output is assigned empty to
                // satisfy the out parameter.
                lcEnvelopeCompleto = "";
                return Envia.Lote(lcXML,out lcErro);
            }
        }
        public string getProtocoloRecebimento(string lcXml)
        {
            string lcProtocoloRecebimento = "";
            XmlDocument doc = new XmlDocument();
            // Malformed XML returns an empty string here instead of throwing.
            try
            {
                doc.LoadXml(lcXml);
            }
            catch 
            {
                return "";
            }

            XmlNodeList colNode = null;

            colNode = doc.GetElementsByTagName("dadosRecepcaoLote");

            // The protocol comes from the first dadosRecepcaoLote that holds a protocoloEnvio, and
            // the result is empty when there is none.
            foreach (XmlNode node in colNode)
            {
                XmlElement tagDadosRecepcaoLote = (XmlElement)node;
                if (tagDadosRecepcaoLote.GetElementsByTagName("protocoloEnvio").Count > 0)
                {
                    lcProtocoloRecebimento = (tagDadosRecepcaoLote["protocoloEnvio"].InnerText.Trim());
                    break;
                }                
            }

            return lcProtocoloRecebimento;
        }
        public string ConsultaLote(string lcProtocolo, int? lnESocialMetodo)
        {
            // As in EnviarLote, a null method becomes 2. This method takes no lnTipo and always
            // uses the same Consulta call.
            int lnMetodo = lnESocialMetodo ?? 2;

            Consulta Consultar = new Consulta();
            return Consultar.Lote(lcProtocolo,lnMetodo);
        }
        public string getVersion()
        {
            // The version is read from the assembly metadata, and all four parts are printed even
            // when zero, for example 1.2.0.0.
            System.Version oVersao = Assembly.GetExecutingAssembly().GetName().Version;
            return string.Format("{0}.{1}.{2}.{3}",
            oVersao.Major, oVersao.Minor, oVersao.Build, oVersao.Revision);
        }
        public bool BuscaConfiguracaoCertificado(string lxSubject,int lnTipo)
        {
            // A null or empty subject returns false and leaves both certificates alone.
            bool lRetorno = false;
            if (!string.IsNullOrEmpty(lxSubject))
            {
                CertificadoDigital certificadoDigital = new CertificadoDigital();
                if (lnTipo == (int)Projeto.eSocial)
                {
                    // The lookup result replaces the project's certificate even when it is null,
                    // so a failed lookup also clears a certificate held before.
                    eSocial.Configuracao.Certificado = certificadoDigital.BuscaConfiguracaoCertificado(lxSubject.Trim());
                    if (eSocial.Configuracao.Certificado == null)
                    {
                        lRetorno = false;
                    }
                    else
                    {
                        lRetorno = true;
                    }
                }
                else
                {
                    REINF.Configuracao.Certificado = certificadoDigital.BuscaConfiguracaoCertificado(lxSubject.Trim());
                    if (REINF.Configuracao.Certificado == null)
                    {
                        lRetorno = false;
                    }
                    else
                    {
                        lRetorno = true;
                    }
                }
            }
            return lRetorno;
        }
        public bool SelecionaCertificado(int lnTipo)
        {
            try
            {
                CertificadoDigital Escolhe = new CertificadoDigital();
                // Whatever oCertificado holds after the selection, null included, replaces the
                // project's certificate. The method returns false only when an exception is
                // thrown.
                Escolhe.SelecionarCertificado();
                if (lnTipo == (int)Projeto.eSocial)
                {
                    eSocial.Configuracao.Certificado = Escolhe.oCertificado;
                }
                else
                {
                    REINF.Configuracao.Certificado = Escolhe.oCertificado;
                }
            }
            catch
            {
                return false;
            }
            return true;
        }
        public bool LimpaCertificado(int lnTipo)
        {
            try
            {
                // After clearing, the next AssinaXML, EnviarLote or getSubject for that project
                // prompts for a certificate again.
                if (lnTipo == (int)Projeto.eSocial)
                {
                    eSocial.Configuracao.Certificado = null;
                }
                else
                {
                    REINF.Configuracao.Certificado = null;
                }
            }
            catch
            {
                return false;
            }
            return true;
        }
        public string getSubject(int lnTipo)
        {
            if (lnTipo == (int)Projeto.eSocial)
            {
                // Reading the subject prompts for a certificate when the project has none, so this
                // call can change the shared certificate state.
                if (eSocial.Configuracao.Certificado == null)
                {
                    CertificadoDigital Escolhe = new CertificadoDigital();
                    Escolhe.SelecionarCertificado();
                    eSocial.Configuracao.Certificado = Escolhe.oCertificado;
                }
                // A cancelled selection leaves no certificate, and so no subject.
                return eSocial.Configuracao.Certificado?.Subject ?? "";
            }
            else
            {
                if (REINF.Configuracao.Certificado == null)
                {
                    CertificadoDigital Escolhe = new CertificadoDigital();
                    Escolhe.SelecionarCertificado();
                    REINF.Configuracao.Certificado = Escolhe.oCertificado;
                }
                return REINF.Configuracao.Certificado?.Subject ?? "";
            }
        }
      
        public void GetCabecalhoEnvio(string lxXML, out string lxtpInsc, out string lxNRInsc, int lnTipo)
        {
            lxtpInsc="";
            lxNRInsc="";
            if (!string.IsNullOrEmpty(lxXML))
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(lxXML);

                XmlNodeList colNode;

                // eSocial reads ideEmpregador and REINF reads ideContri. Each element found
                // overwrites the outputs it contains, so with several, the last one wins.
                if (lnTipo == (int)Projeto.eSocial)
                {
                    colNode = doc.GetElementsByTagName("ideEmpregador");
                }
                else
                {
                    colNode = doc.GetElementsByTagName("ideContri");
                }
                
                foreach (XmlNode node in colNode)
                {
                    XmlElement tagIdentificacao = (XmlElement)node;
                    if (tagIdentificacao.GetElementsByTagName("tpInsc").Count>0)
                    {
                        lxtpInsc = tagIdentificacao["tpInsc"].InnerText.Trim();
                    }
                    if (tagIdentificacao.GetElementsByTagName("nrInsc").Count > 0)
                    {
                        lxNRInsc = tagIdentificacao["nrInsc"].InnerText.Trim();
                    }  
                }
            }
        }
        public void IdentaXML(string XMLinput, out string lxXml)
        {
            lxXml = "";
            // Null or empty input yields an empty string without calling FuncaoXML.
            if (!string.IsNullOrEmpty(XMLinput))
            {
                lxXml = FuncaoXML.IdentaXml(XMLinput);
            }
        }
        public string getID(int lnEvento, string lcXml, int lnTipo)
        {
            string lcID = "";

            string lcUri;
            string lcFileLayout;
            string lcTagIDAssinatura;

            // Only the signature tag name from the schema entry is used, and for eSocial the list
            // is chosen by the marker in lcXml.
            if (lnTipo == (int)Projeto.eSocial)
            {               
                if (lcXml.Contains(lxVersaoAnterioreSocial))
                {
                    FuncaoXML.GetURIFileEvento(lnEvento, out lcUri, out lcFileLayout, out lcTagIDAssinatura, eSocial.Configuracao.ListaXSDOld);
                }
                else
                {
                    FuncaoXML.GetURIFileEvento(lnEvento, out lcUri, out lcFileLayout, out lcTagIDAssinatura, eSocial.Configuracao.ListaXSD);
                }
            }
            else
            {
                FuncaoXML.GetURIFileEvento(lnEvento, out lcUri, out lcFileLayout, out lcTagIDAssinatura, REINF.Configuracao.ListaXSD);
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(lcXml);

            XmlNodeList colnode = null;

            // The first element with that tag supplies the ID. Attribute names are case-sensitive,
            // so eSocial reads Id and REINF reads id. GetAttribute returns an empty string when
            // the attribute is absent, and no matching element also leaves the result empty.
            colnode = doc.GetElementsByTagName(lcTagIDAssinatura);

            foreach (XmlNode node in colnode)
            {
                XmlElement tagAssinada = (XmlElement)node;
                if (lnTipo == (int)Projeto.eSocial)
                {
                    lcID = tagAssinada.GetAttribute("Id");
                }
                else
                {
                    lcID = tagAssinada.GetAttribute("id");
                }
                break;
            }
            return lcID;
        }
    }
}
