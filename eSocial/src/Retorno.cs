/*
 * Parses XML reply strings either into instance state or into pipe-delimited text tables.
 * RecepcaoEvento and ProcessamentoLote fill the lxRecepcao and lxProcessamento properties and
 * append to the shared lstOcorrencia list, so one instance can gather both stages of a batch
 * reply. The Processamento5001, 5002 and 5003 methods first compare the first attribute of the
 * first tot element with the expected event code. They then walk the document and hand back tables
 * through out parameters. Each table starts with a header row, each data row ends with a trailing
 * pipe, and every row end is a {0} marker that a final string.Format turns into
 * Environment.NewLine. Every public method shows a message box and returns false for a null or
 * empty argument, while malformed XML makes LoadXml throw to the caller.
 */
using Base;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

namespace eSocial
{
    /// <summary>
    /// Holds the results of the two batch-reply parsers in public properties and in the occurrence
    /// list. The event methods use only locals and out parameters, so they can run on any instance
    /// without reading or changing those fields.
    /// </summary>
    public class Retorno
    {
        /// <summary>
        /// Reception-stage reply code, taken by RecepcaoEvento from the first status element in the
        /// document; it stays "" when that element or its cdResposta child is absent.
        /// </summary>
        public string lxRecepcaoCDResposta { get; set; }
        /// <summary>
        /// Description paired with lxRecepcaoCDResposta, read from the same first status element.
        /// </summary>
        public string lxRecepcaodescResposta { get; set; }
        /// <summary>
        /// Set from versaoAplicativoRecepcao of the first dadosRecepcaoLote element, stored as
        /// trimmed raw text.
        /// </summary>
        public string lxRecepcaoAPP { get; set; }
        /// <summary>
        /// Raw trimmed dhRecepcao text; no date parsing happens, so whatever format the reply uses
        /// is stored unchanged.
        /// </summary>
        public string lxRecepcaoDateTime { get; set; }
        /// <summary>
        /// protocoloEnvio of the first dadosRecepcaoLote element, trimmed.
        /// </summary>
        public string lxRecepcaoProtocolo { get; set; }
        /// <summary>
        /// Processing-stage reply code. ProcessamentoLote reads it from the first processamento
        /// element, or, when the reply has none, from the status elements, where the last one found
        /// wins.
        /// </summary>
        public string lxProcessamentoCDResposta { get; set; }
        /// <summary>
        /// Description counterpart of lxProcessamentoCDResposta, always read from the same element
        /// as the code.
        /// </summary>
        public string lxProcessamentodescResposta { get; set; }
        /// <summary>
        /// versaoAppProcessamento of the first processamento element; left unchanged by replies
        /// that only carry status.
        /// </summary>
        public string lxProcessamentoAPP { get; set; }
        /// <summary>
        /// Raw trimmed dhProcessamento text of the first processamento element.
        /// </summary>
        public string lxProcessamentoDateTime { get; set; }
        /// <summary>
        /// nrRecibo of the first recibo element; read only when the reply also has a processamento
        /// element.
        /// </summary>
        public string lxProcessamentoRecibo { get; set; }
        /// <summary>
        /// hash of the same first recibo element, read under the same condition as the receipt
        /// number.
        /// </summary>
        public string lxProcessamentoHASH { get; set; }

        /// <summary>
        /// Shared by RecepcaoEvento and ProcessamentoLote. Neither clears it, so every ocorrencia
        /// from every call on this instance accumulates here, each call appending in document
        /// order.
        /// </summary>
        public List<Ocorrencia> lstOcorrencia;

        /// <summary>
        /// Starts every property as "" rather than null, so a caller can read or concatenate any of
        /// them even when the reply lacked the matching element.
        /// </summary>
        public Retorno()
        {
            // Recepção Lote
            lxRecepcaodescResposta = "";
            lxRecepcaoProtocolo = "";
            lxRecepcaoAPP = "";
            lxRecepcaoDateTime = "";
            lxRecepcaoCDResposta = "";
            // Processamento Lote
            lxProcessamentodescResposta = "";
            lxProcessamentoDateTime = "";
            lxProcessamentoCDResposta = "";
            lxProcessamentoAPP = "";
            lxProcessamentoRecibo = "";
            lxProcessamentoHASH = "";

            // Lista Ocorrencia
            lstOcorrencia = new List<Ocorrencia>();
        }

        /// <summary>
        /// Parses the reception-stage reply. It returns false only for a null or empty string; any
        /// text that loads returns true, so a reply without status or dadosRecepcaoLote still
        /// yields true with those fields left as they were.
        /// </summary>
        public bool RecepcaoEvento(string lxXMLRetornoWS)
        {
            // Both null and "" are rejected here; whitespace-only input passes and reaches
            // LoadXml.
            if (string.IsNullOrEmpty(lxXMLRetornoWS))
            {
                MessageBox.Show("Atenção, parâmetro em branco.");
                return false;
            }
            XmlDocument xml = new XmlDocument();
            // LoadXml throws XmlException on malformed text; nothing in this method catches it, so
            // the exception reaches the caller.
            xml.LoadXml(lxXMLRetornoWS);
            // GetElementsByTagName searches the whole document by element name, so a status
            // element nested at any depth counts; the loop breaks after the first one in document
            // order.
            XmlNodeList Nodo = xml.GetElementsByTagName("status");
            foreach (XmlNode nod in Nodo)
            {
                XmlElement xnode1 = (XmlElement)nod;
                // The count test matches descendants at any depth, while the indexer on the next
                // line returns the first direct child with that name.
                if (xnode1.GetElementsByTagName("cdResposta").Count > 0)
                {
                    this.lxRecepcaoCDResposta = xnode1["cdResposta"].InnerText.Trim();
                }
                if (xnode1.GetElementsByTagName("descResposta").Count > 0)
                {
                    this.lxRecepcaodescResposta = xnode1["descResposta"].InnerText.Trim();
                }
                // Only the first status element is read.
                break;
            }
            #region OCORRENCIA
            // Every ocorrencia in the document becomes one list entry, whichever parent it sits
            // under.
            Nodo = xml.GetElementsByTagName("ocorrencia");
            foreach (XmlNode nod in Nodo)
            {
                // These defaults stand in for missing children: code 0, type 0 and empty text.
                int lxcodigo = 0;
                string lxdescricao = "";
                short lxtipo = 0;
                string lxlocalizacao = "";

                XmlElement xnode1 = (XmlElement)nod;
                if (xnode1.GetElementsByTagName("codigo").Count > 0)
                {
                    // Trim removes surrounding whitespace first; Convert.ToInt32 then throws
                    // FormatException on non-numeric or empty text and OverflowException beyond
                    // the Int32 range.
                    lxcodigo = Convert.ToInt32(xnode1["codigo"].InnerText.Trim());
                }
                if (xnode1.GetElementsByTagName("descricao").Count > 0)
                {
                    lxdescricao = xnode1["descricao"].InnerText.Trim();
                }
                if (xnode1.GetElementsByTagName("tipo").Count > 0)
                {
                    // tipo is converted to Int16, so text outside -32768 to 32767 throws
                    // OverflowException.
                    lxtipo = Convert.ToInt16(xnode1["tipo"].InnerText.Trim());
                }
                if (xnode1.GetElementsByTagName("localizacao").Count > 0)
                {
                    lxlocalizacao = xnode1["localizacao"].InnerText.Trim();
                }
                // Appended after any entries left in the list by earlier calls on this instance.
                lstOcorrencia.Add(new Ocorrencia(lxcodigo,
                    lxdescricao,
                    lxtipo,
                    lxlocalizacao));
            }
            #endregion OCORRENCIA
            // The first dadosRecepcaoLote supplies timestamp, application version and protocol;
            // later ones are ignored because of the break.
            Nodo = xml.GetElementsByTagName("dadosRecepcaoLote");
            foreach (XmlNode nod in Nodo)
            {
                XmlElement xnode1 = (XmlElement)nod;
                if (xnode1.GetElementsByTagName("dhRecepcao").Count > 0)
                {
                    this.lxRecepcaoDateTime = xnode1["dhRecepcao"].InnerText.Trim();
                }
                if (xnode1.GetElementsByTagName("versaoAplicativoRecepcao").Count > 0)
                {
                    this.lxRecepcaoAPP = xnode1["versaoAplicativoRecepcao"].InnerText.Trim();
                }
                if (xnode1.GetElementsByTagName("protocoloEnvio").Count > 0)
                {
                    this.lxRecepcaoProtocolo = xnode1["protocoloEnvio"].InnerText.Trim();
                }
                break;
            }
            // true only means the text was parsed; the service outcome is carried by
            // lxRecepcaoCDResposta and lstOcorrencia.
            return true;
        }

        /// <summary>
        /// Parses the processing-stage reply. With a processamento element it reads that element,
        /// all occurrences and the first recibo; without one it reads only code and description
        /// from status and leaves receipt, hash, version and timestamp unchanged.
        /// </summary>
        public bool ProcessamentoLote(string lxXMLRetornoWS)
        {
            if (string.IsNullOrEmpty(lxXMLRetornoWS))
            {
                MessageBox.Show("Atenção, parâmetro em branco.");
                return false;
            }
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(lxXMLRetornoWS);
            XmlNodeList Nodo = xml.GetElementsByTagName("processamento");
            // The presence of any processamento element anywhere in the document chooses the
            // branch.
            if (Nodo.Count > 0)
            {
                foreach (XmlNode nod in Nodo)
                {
                    XmlElement xnode1 = (XmlElement)nod;
                    if (xnode1.GetElementsByTagName("cdResposta").Count > 0)
                    {
                        this.lxProcessamentoCDResposta = xnode1["cdResposta"].InnerText.Trim();
                    }
                    if (xnode1.GetElementsByTagName("descResposta").Count > 0)
                    {
                        this.lxProcessamentodescResposta = xnode1["descResposta"].InnerText.Trim();
                    }
                    if (xnode1.GetElementsByTagName("versaoAppProcessamento").Count > 0)
                    {
                        this.lxProcessamentoAPP = xnode1["versaoAppProcessamento"].InnerText.Trim();
                    }
                    if (xnode1.GetElementsByTagName("dhProcessamento").Count > 0)
                    {
                        this.lxProcessamentoDateTime = xnode1["dhProcessamento"].InnerText.Trim();
                    }
                    if (xnode1.GetElementsByTagName("dhProcessamento").Count > 0)
                    {
                        this.lxProcessamentoDateTime = xnode1["dhProcessamento"].InnerText.Trim();
                    }
                    // Only the first processamento element is read.
                    break;
                }
                #region OCORRENCIA
                // Occurrences are collected only in this branch; a reply handled by the else
                // branch adds nothing to lstOcorrencia.
                Nodo = xml.GetElementsByTagName("ocorrencia");
                foreach (XmlNode nod in Nodo)
                {
                    XmlElement xnode1 = (XmlElement)nod;
                    // Same defaults and conversions as in RecepcaoEvento, so a non-numeric codigo
                    // or tipo throws here as well.
                    int lxcodigo = 0;
                    string lxdescricao = "";
                    short lxtipo = 0;
                    string lxlocalizacao = "";
                    if (xnode1.GetElementsByTagName("codigo").Count > 0)
                    {
                        lxcodigo = Convert.ToInt32(xnode1["codigo"].InnerText.Trim());
                    }
                    if (xnode1.GetElementsByTagName("descricao").Count > 0)
                    {
                        lxdescricao = xnode1["descricao"].InnerText.Trim();
                    }
                    if (xnode1.GetElementsByTagName("tipo").Count > 0)
                    {
                        lxtipo = Convert.ToInt16(xnode1["tipo"].InnerText.Trim());
                    }
                    if (xnode1.GetElementsByTagName("localizacao").Count > 0)
                    {
                        lxlocalizacao = xnode1["localizacao"].InnerText.Trim();
                    }
                    lstOcorrencia.Add(new Ocorrencia(lxcodigo,
                        lxdescricao,
                        lxtipo,
                        lxlocalizacao));
                }
                #endregion OCORRENCIA
                // Receipt number and hash come from the first recibo element only.
                Nodo = xml.GetElementsByTagName("recibo");
                foreach (XmlNode nod in Nodo)
                {
                    XmlElement xnode1 = (XmlElement)nod;
                    if (xnode1.GetElementsByTagName("nrRecibo").Count > 0)
                    {
                        this.lxProcessamentoRecibo = xnode1["nrRecibo"].InnerText.Trim();
                    }
                    if (xnode1.GetElementsByTagName("hash").Count > 0)
                    {
                        this.lxProcessamentoHASH = xnode1["hash"].InnerText.Trim();
                    }
                    break;
                }
            }
            else
            {
                /// lote com erro retorna processamento no nodo status.
                Nodo = xml.GetElementsByTagName("status");
                // Unlike the processamento branch, this loop has no break, so with several status
                // elements each one overwrites the fields and the last one found sets them.
                foreach (XmlNode nod in Nodo)
                {
                    XmlElement xnode1 = (XmlElement)nod;
                    if (xnode1.GetElementsByTagName("cdResposta").Count > 0)
                    {
                        this.lxProcessamentoCDResposta = xnode1["cdResposta"].InnerText.Trim();
                    }
                    if (xnode1.GetElementsByTagName("descResposta").Count > 0)
                    {
                        this.lxProcessamentodescResposta = xnode1["descResposta"].InnerText.Trim();
                    }
                }
            }
            // Returns true for any parsed text, whichever branch ran.
            return true;
        }
        /// <summary>
        /// Reads an S-5001 reply and returns the worker CPF and three pipe-delimited tables. All
        /// four outputs are set to "" first, so on an empty argument or a wrong event code they
        /// come back empty rather than holding partial text.
        /// </summary>
        public bool Processamento5001(string lxXMLRetornoWS
            , out string lxcpfTrab
            , out string lxInfoCpCalc
            , out string lxideEstabLot
            , out string lxInfoCpCalcTerc)
        {
            lxcpfTrab = "";
            lxInfoCpCalc = "";
            lxideEstabLot = "";
            lxInfoCpCalcTerc = "";
            if (string.IsNullOrEmpty(lxXMLRetornoWS))
            {
                MessageBox.Show("Atenção, parâmetro em branco.");
                return false;
            }
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(lxXMLRetornoWS);

            // Scratch document reused for each ideEstabLot; every LoadXml call replaces its
            // previous content.
            XmlDocument xidEstabLot = new XmlDocument();
            // Scratch document reused in the same way for each infoCategIncid.
            XmlDocument xinfoCategIncid = new XmlDocument();

            #region TIPO DO EVENTO
            // Wrong-event guard: only the first attribute of the first tot element is compared
            // with S5001. With no tot element the check is skipped and parsing continues.
            XmlNodeList Nodo = xml.GetElementsByTagName("tot");
            if (Nodo.Count > 0)
            {
                foreach (XmlNode nod in Nodo)
                {
                    if (nod.Attributes[0].Value != "S5001")
                    {
                        MessageBox.Show("O XML esta em desconformidade com o padrão do S-5001");
                        return false;
                    }
                    break;
                }
            }
            #endregion TIPO DO EVENTO
            #region cpfTrab
            // The CPF comes from the first ideTrabalhador that has a cpfTrab child. It prefixes
            // every data row below, so it must be read before any table is built; without it the
            // first column is empty.
            Nodo = xml.GetElementsByTagName("ideTrabalhador");
            if (Nodo.Count > 0)
            {
                foreach (XmlNode nod in Nodo)
                {
                    XmlElement xnode1 = (XmlElement)nod;
                    if (xnode1.GetElementsByTagName("cpfTrab").Count > 0)
                    {
                        lxcpfTrab = xnode1["cpfTrab"].InnerText.Trim();
                        break;
                    }
                }
            }
            #endregion cpfTrab
            #region infoCpCalc
            Nodo = xml.GetElementsByTagName("infoCpCalc");

            // Header row with no trailing pipe, while each data row ends with one. The {0} marks
            // the end of a row and becomes a line break at the Format call below.
            lxInfoCpCalc = "cpfTrab|" +
                "tpCR|" +
                "vrCpSeg|" +
                "vrDescSeg" + "{0}";
            if (Nodo.Count > 0)
            {
                // One row per infoCpCalc element anywhere in the document. Example: cpf C, tpCR 1,
                // vrCpSeg 10.00 and no vrDescSeg give the row C|1|10.00||.
                foreach (XmlNode nod in Nodo)
                {
                    lxInfoCpCalc += lxcpfTrab + "|";
                    XmlElement xnode1 = (XmlElement)nod;
                    if (xnode1.GetElementsByTagName("tpCR").Count > 0)
                    {
                        lxInfoCpCalc += xnode1["tpCR"].InnerText.Trim() + "|";
                    }
                    else
                    {
                        // A missing child is still written as an empty field, so every row keeps
                        // four values.
                        lxInfoCpCalc += "|";
                    }
                    if (xnode1.GetElementsByTagName("vrCpSeg").Count > 0)
                    {
                        lxInfoCpCalc += xnode1["vrCpSeg"].InnerText.Trim() + "|";
                    }
                    else
                    {
                        lxInfoCpCalc += "|";
                    }
                    if (xnode1.GetElementsByTagName("vrDescSeg").Count > 0)
                    {
                        lxInfoCpCalc += xnode1["vrDescSeg"].InnerText.Trim() + "|" +
                            "{0}";
                    }
                    else
                    {
                        lxInfoCpCalc += "|" +
                            "{0}";
                    }
                }
            }
            // Every {0} marker, the header's included, becomes Environment.NewLine; with no
            // infoCpCalc the result is just the header plus one line break.
            lxInfoCpCalc = string.Format(lxInfoCpCalc, System.Environment.NewLine);
            #endregion infoCpCalc
            #region ideEstabLot
            // Each ideEstabLot yields a prefix of cpf, tpInsc, nrInsc and codLotacao, but a row is
            // written only for each infoBaseCS below it, so an ideEstabLot without infoBaseCS adds
            // nothing.
            Nodo = xml.GetElementsByTagName("ideEstabLot");
            string lxcpfTrabidEstabLot = "";
            string lxNodeinfoCategIncid = "";
            lxideEstabLot = "cpfTrab|" +
                "tpInsc|" +
                "nrInsc|" +
                "codLotacao|" +
                "matricula|" +
                "codCateg|" +
                "ind13|" +
                "tpValor|" +
                "valor" +
                "{0}";
            if (Nodo.Count > 0)
            {
                foreach (XmlNode nod in Nodo)
                {
                    XmlElement xnode1 = (XmlElement)nod;
                    if (xnode1.GetElementsByTagName("tpInsc").Count > 0)
                    {
                        // Plain assignment restarts the prefix for each ideEstabLot, so nothing
                        // carries over from the previous establishment.
                        lxcpfTrabidEstabLot = lxcpfTrab +
                            "|" +
                            xnode1["tpInsc"].InnerText.Trim() + "|";
                    }
                    else
                    {
                        lxcpfTrabidEstabLot = lxcpfTrab +
                            "||";
                    }
                    if (xnode1.GetElementsByTagName("nrInsc").Count > 0)
                    {
                        lxcpfTrabidEstabLot += xnode1["nrInsc"].InnerText.Trim() + "|";
                    }
                    else
                    {
                        lxcpfTrabidEstabLot += "|";
                    }
                    if (xnode1.GetElementsByTagName("codLotacao").Count > 0)
                    {
                        lxcpfTrabidEstabLot += xnode1["codLotacao"].InnerText.Trim() + "|";
                    }
                    else
                    {
                        lxcpfTrabidEstabLot += "|";
                    }

                    // Reparsing the inner XML under a new root limits the next search to this
                    // ideEstabLot; searching xml instead would collect infoCategIncid from every
                    // establishment.
                    xidEstabLot.LoadXml("<ideEstabLot>" + nod.InnerXml + "</ideEstabLot>");

                    XmlNodeList NodoinfoCategIncid = xidEstabLot.GetElementsByTagName("infoCategIncid");
                    if (NodoinfoCategIncid.Count > 0)
                    {
                        foreach (XmlNode noinfoCategIncid in NodoinfoCategIncid)
                        {
                            XmlElement xinfoCategIncidem = (XmlElement)noinfoCategIncid;

                            // Copies the establishment prefix and extends it with matricula and
                            // codCateg for this infoCategIncid only.
                            lxNodeinfoCategIncid = lxcpfTrabidEstabLot;
                            if (xinfoCategIncidem.GetElementsByTagName("matricula").Count > 0)
                            {
                                lxNodeinfoCategIncid += xinfoCategIncidem["matricula"].InnerText.Trim() + "|";
                            }
                            else
                            {
                                lxNodeinfoCategIncid += "|";
                            }
                            if (xinfoCategIncidem.GetElementsByTagName("codCateg").Count > 0)
                            {
                                lxNodeinfoCategIncid += xinfoCategIncidem["codCateg"].InnerText.Trim() + "|";
                            }
                            else
                            {
                                lxNodeinfoCategIncid += "|";
                            }
                            // Same reparse step, confining the infoBaseCS search to the current
                            // infoCategIncid.
                            xinfoCategIncid.LoadXml("<infoCategIncid>" + noinfoCategIncid.InnerXml + "</infoCategIncid>");

                            XmlNodeList NodoxinfoBaseCS = xinfoCategIncid.GetElementsByTagName("infoBaseCS");
                            if (NodoxinfoBaseCS.Count > 0)
                            {
                                foreach (XmlNode nodinfoBaseCS in NodoxinfoBaseCS)
                                {
                                    XmlElement xinfoBaseCS = (XmlElement)nodinfoBaseCS;
                                    // Each infoBaseCS writes one full nine-column row. Example:
                                    // prefix C|1|123|L1|, matricula M1, codCateg 101, ind13 0,
                                    // tpValor 11 and valor 500.00 give
                                    // C|1|123|L1|M1|101|0|11|500.00|.
                                    lxideEstabLot += lxNodeinfoCategIncid;

                                    if (xinfoBaseCS.GetElementsByTagName("ind13").Count > 0)
                                    {
                                        lxideEstabLot += xinfoBaseCS["ind13"].InnerText.Trim() + "|";
                                    }
                                    else
                                    {
                                        lxideEstabLot += "|";
                                    }
                                    if (xinfoBaseCS.GetElementsByTagName("tpValor").Count > 0)
                                    {
                                        lxideEstabLot += xinfoBaseCS["tpValor"].InnerText.Trim() + "|";
                                    }
                                    else
                                    {
                                        lxideEstabLot += "|";
                                    }
                                    if (xinfoBaseCS.GetElementsByTagName("valor").Count > 0)
                                    {
                                        lxideEstabLot += xinfoBaseCS["valor"].InnerText.Trim() + "|" +
                                            "{0}";
                                    }
                                    else
                                    {
                                        lxideEstabLot += "|" +
                                            "{0}";
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Turns the row markers into line breaks, as for the first table.
            lxideEstabLot = string.Format(lxideEstabLot, System.Environment.NewLine);
            #endregion ideEstabLot
            #region CalcTerc
            // Third-party contributions follow the same one-row-per-element pattern as infoCpCalc,
            // with vrCsSegTerc and vrDescTerc as the value columns.
            Nodo = xml.GetElementsByTagName("calcTerc");
            lxInfoCpCalcTerc = "cpfTrab|" +
                "tpCR|" +
                "vrCsSegTerc|" +
                "vrDescTerc" + "{0}";

            if (Nodo.Count > 0)
            {
                foreach (XmlNode nod in Nodo)
                {
                    lxInfoCpCalcTerc += lxcpfTrab + "|";
                    XmlElement xnode1 = (XmlElement)nod;
                    if (xnode1.GetElementsByTagName("tpCR").Count > 0)
                    {
                        lxInfoCpCalcTerc += xnode1["tpCR"].InnerText.Trim() + "|";
                    }
                    else
                    {
                        lxInfoCpCalcTerc += "|";
                    }
                    if (xnode1.GetElementsByTagName("vrCsSegTerc").Count > 0)
                    {
                        lxInfoCpCalcTerc += xnode1["vrCsSegTerc"].InnerText.Trim() + "|";
                    }
                    else
                    {
                        lxInfoCpCalcTerc += "|";
                    }
                    if (xnode1.GetElementsByTagName("vrDescTerc").Count > 0)
                    {
                        lxInfoCpCalcTerc += xnode1["vrDescTerc"].InnerText.Trim() + "|" + "{0}";
                    }
                    else
                    {
                        lxInfoCpCalcTerc += "|" + "{0}";
                    }
                }
            }
            lxInfoCpCalcTerc = string.Format(lxInfoCpCalcTerc, System.Environment.NewLine);
            #endregion CalcTerc
            // Returns true once parsing ends, also when the document held none of the expected
            // elements; each table is then just its header line.
            return true;
        }

        /// <summary>
        /// Reads the S-5002 layout built from infoIrrf, basesIrrf and irrf. The two tables get
        /// their headers before the empty-argument check, so a false return hands them back with
        /// the raw {0} marker still in place, while lxcpfTrab and lxDepend are "".
        /// </summary>
        public bool Processamento5002_2_5(string lxXMLRetornoWS
            , out string lxcpfTrab
            , out string lxinfoIrrf
            , out string lxirrf
            , out string lxDepend)
        {
            lxcpfTrab = "";
            lxDepend = "";
            lxinfoIrrf = "cpfTrab|" +
                "codCateg|" +
                "tpValor|" +
                "valor" + "{0}";
            lxirrf = "cpfTrab|" +
                "codCateg|" +
                "tpCR|" +
                "vrIrrfDesc" + "{0}";
            if (string.IsNullOrEmpty(lxXMLRetornoWS))
            {
                MessageBox.Show("Atenção, parâmetro em branco.");
                return false;
            }
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(lxXMLRetornoWS);

            // Scratch document reused for each infoIrrf.
            XmlDocument xinfoIrrf = new XmlDocument();

            #region TIPO DO EVENTO
            XmlNodeList Nodo = xml.GetElementsByTagName("tot");
            if (Nodo.Count > 0)
            {
                foreach (XmlNode nod in Nodo)
                {
                    // Same single-attribute event guard as in Processamento5001, here against
                    // S5002.
                    if (nod.Attributes[0].Value != "S5002")
                    {
                        MessageBox.Show("O XML esta em desconformidade com o padrão do S-5002");
                        return false;
                    }
                    break;
                }
            }
            #endregion TIPO DO EVENTO
            #region cpfTrab
            // CPF from the first ideTrabalhador holding cpfTrab; it starts every row of both
            // tables.
            Nodo = xml.GetElementsByTagName("ideTrabalhador");
            if (Nodo.Count > 0)
            {
                foreach (XmlNode nod in Nodo)
                {
                    XmlElement xnode1 = (XmlElement)nod;
                    if (xnode1.GetElementsByTagName("cpfTrab").Count > 0)
                    {
                        lxcpfTrab = xnode1["cpfTrab"].InnerText.Trim();
                        break;
                    }
                }
            }
            #endregion cpfTrab
            #region infoDep
            // lxDepend takes vrDedDep from the first infoDep that has it; further entries are
            // neither summed nor listed.
            Nodo = xml.GetElementsByTagName("infoDep");
            if (Nodo.Count > 0)
            {
                foreach (XmlNode nod in Nodo)
                {
                    XmlElement xnode1 = (XmlElement)nod;
                    if (xnode1.GetElementsByTagName("vrDedDep").Count > 0)
                    {
                        lxDepend = xnode1["vrDedDep"].InnerText.Trim();
                        break;
                    }
                }
            }
            #endregion infoDep
            #region infoIrrf
            // Holds the cpf|codCateg| prefix of the infoIrrf being processed; assignment rebuilds
            // it for each infoIrrf.
            string concatenaPadrao = "";
            Nodo = xml.GetElementsByTagName("infoIrrf");
            if (Nodo.Count > 0)
            {
                foreach (XmlNode nod in Nodo)
                {
                    concatenaPadrao = lxcpfTrab +
                        "|";

                    XmlElement xnode1 = (XmlElement)nod;
                    if (xnode1.GetElementsByTagName("codCateg").Count > 0)
                    {
                        // InnerXml rather than InnerText: for plain text they match, but reserved
                        // characters come back escaped, for example & as &amp;.
                        concatenaPadrao += xnode1["codCateg"].InnerXml.Trim() + "|";
                    }
                    else
                    {
                        concatenaPadrao += "|";
                    }
                    // Reparsing confines both the basesIrrf and the irrf searches to this
                    // infoIrrf.
                    xinfoIrrf.LoadXml("<infoIrrf>" + nod.InnerXml + "</infoIrrf>");

                    XmlNodeList xinfoIrrfXMLNodo = xinfoIrrf.GetElementsByTagName("basesIrrf");
                    if (xinfoIrrfXMLNodo.Count > 0)
                    {
                        foreach (XmlNode xinfoIrrfXMLLinha in xinfoIrrfXMLNodo)
                        {
                            XmlElement xinfoIrrfElement = (XmlElement)xinfoIrrfXMLLinha;

                            // One row per basesIrrf: cpf C, codCateg 101, tpValor 11 and valor
                            // 1000.00 give C|101|11|1000.00|.
                            lxinfoIrrf += concatenaPadrao;
                            if (xinfoIrrfElement.GetElementsByTagName("tpValor").Count > 0)
                            {
                                lxinfoIrrf += xinfoIrrfElement["tpValor"].InnerText.Trim() + "|";
                            }
                            else
                            {
                                // A basesIrrf without tpValor ends the scan of the remaining
                                // basesIrrf of this infoIrrf; the next infoIrrf starts again.
                                break;
                            }
                            if (xinfoIrrfElement.GetElementsByTagName("valor").Count > 0)
                            {
                                lxinfoIrrf += xinfoIrrfElement["valor"].InnerText.Trim() + "|" +
                                    "{0}";
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                    // irrf is searched in the same reparsed infoIrrf, so each row carries the
                    // prefix of its own infoIrrf.
                    XmlNodeList xirrfXMLNodo = xinfoIrrf.GetElementsByTagName("irrf");
                    if (xirrfXMLNodo.Count > 0)
                    {
                        foreach (XmlNode xirrfXMLLinha in xirrfXMLNodo)
                        {
                            XmlElement xirrfElement = (XmlElement)xirrfXMLLinha;

                            // Deduction rows reuse the same prefix and add tpCR and vrIrrfDesc,
                            // for example C|101|1|50.00|.
                            lxirrf += concatenaPadrao;
                            if (xirrfElement.GetElementsByTagName("tpCR").Count > 0)
                            {
                                lxirrf += xirrfElement["tpCR"].InnerText.Trim() + "|";
                            }
                            else
                            {
                                // A missing tpCR or vrIrrfDesc ends the scan of this infoIrrf's
                                // remaining irrf elements.
                                break;
                            }
                            if (xirrfElement.GetElementsByTagName("vrIrrfDesc").Count > 0)
                            {
                                lxirrf += xirrfElement["vrIrrfDesc"].InnerText.Trim() + "|" +
                                      "{0}";
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
            }
            // Both tables are formatted separately, each turning its own markers into line breaks.
            lxinfoIrrf = string.Format(lxinfoIrrf, System.Environment.NewLine);
            lxirrf = string.Format(lxirrf, System.Environment.NewLine);
            #endregion infoIrrf
            return true;
        }
        /// <summary>
        /// Reads the S-5002 layout built on dmDev and infoIR, returning the beneficiary CPF and one
        /// table whose rows join the dmDev fields with each infoIR.
        /// </summary>
        public bool Processamento5002_VS1_0(string lxXMLRetornoWS
            , out string lxcpfTrab
            , out string lxinfoIrrf)
        {
            lxcpfTrab = "";
            // Eight-column header; every data row below fills the same eight columns plus a
            // trailing pipe.
            lxinfoIrrf = "cpfTrab|" +
                "perRef|" +
                "ideDmDev|" +
                "tpPgto|" +
                "dtPgto|" +
                "codCateg|" +
                "tpInfoIR|" +
                "valor" + "{0}";

            // Declared outside the loop and only overwritten when present, so a dmDev lacking one
            // of these reuses the value from the previous dmDev.
            string ideDmDev = "";
            string perRef = "";
            string tpPgto = "";
            string codCateg = "";
            string dtPgto = "";

            if (string.IsNullOrEmpty(lxXMLRetornoWS))
            {
                MessageBox.Show("Atenção, parâmetro em branco.");
                return false;
            }
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(lxXMLRetornoWS);

            // Scratch document reused for each dmDev.
            XmlDocument xdmDev = new XmlDocument();

            #region TIPO DO EVENTO
            XmlNodeList Nodo = xml.GetElementsByTagName("tot");
            if (Nodo.Count > 0)
            {
                foreach (XmlNode nod in Nodo)
                {
                    // Same event guard, against S5002.
                    if (nod.Attributes[0].Value != "S5002")
                    {
                        MessageBox.Show("O XML esta em desconformidade com o padrão do S-5002");
                        return false;
                    }
                    break;
                }
            }
            #endregion TIPO DO EVENTO
            #region cpfTrab
            Nodo = xml.GetElementsByTagName("ideTrabalhador");
            if (Nodo.Count > 0)
            {
                foreach (XmlNode nod in Nodo)
                {
                    XmlElement xnode1 = (XmlElement)nod;
                    // This layout reads cpfBenef, though the output keeps the name lxcpfTrab.
                    if (xnode1.GetElementsByTagName("cpfBenef").Count > 0)
                    {
                        lxcpfTrab = xnode1["cpfBenef"].InnerText.Trim();
                        break;
                    }
                }
            }
            #endregion cpfTrab
            #region infoIrrf
            // Every dmDev in the document is visited; its fields are read before its infoIR rows
            // are written.
            Nodo = xml.GetElementsByTagName("dmDev");
            if (Nodo.Count > 0)
            {

                foreach (XmlNode nod in Nodo)
                {
                    XmlElement xxdmdev = (XmlElement)nod;
                    if (xxdmdev.GetElementsByTagName("perRef").Count > 0)
                    {
                        // InnerXml here too, so escaped characters stay escaped in these five
                        // columns.
                        perRef = xxdmdev["perRef"].InnerXml.Trim();
                    }

                    if (xxdmdev.GetElementsByTagName("ideDmDev").Count > 0)
                    {
                        ideDmDev = xxdmdev["ideDmDev"].InnerXml.Trim();
                    }

                    if (xxdmdev.GetElementsByTagName("tpPgto").Count > 0)
                    {
                        tpPgto = xxdmdev["tpPgto"].InnerXml.Trim();
                    }

                    if (xxdmdev.GetElementsByTagName("dtPgto").Count > 0)
                    {
                        dtPgto = xxdmdev["dtPgto"].InnerXml.Trim();
                    }
                    if (xxdmdev.GetElementsByTagName("codCateg").Count > 0)
                    {
                        codCateg = xxdmdev["codCateg"].InnerXml.Trim();
                    }

                    // Reparsing confines the infoIR search to this dmDev.
                    xdmDev.LoadXml("<dmDev>" + nod.InnerXml + "</dmDev>");

                    XmlNodeList xinfoIRxml = xdmDev.GetElementsByTagName("infoIR");
                    if (xinfoIRxml.Count > 0)
                    {
                        foreach (XmlNode xinfoIRnod in xinfoIRxml)
                        {
                            XmlElement xinfoIR = (XmlElement)xinfoIRnod;
                            // Example row: cpf C, perRef P, ideDmDev D1, tpPgto 1, dtPgto T,
                            // codCateg 101, tpInfoIR 11 and valor 10.00 give
                            // C|P|D1|1|T|101|11|10.00|.
                            lxinfoIrrf += lxcpfTrab +
                                "|" +
                                perRef +
                                "|" +
                                ideDmDev +
                                "|" +
                                tpPgto +
                                "|" +
                                dtPgto +
                                "|" +
                                codCateg +
                                "|";
                            if (xinfoIR.GetElementsByTagName("tpInfoIR").Count > 0)
                            {
                                lxinfoIrrf += xinfoIR["tpInfoIR"].InnerText.Trim() + "|";
                            }
                            else
                            {
                                // An infoIR without tpInfoIR or valor ends the scan of this
                                // dmDev's remaining infoIR elements.
                                break;
                            }
                            if (xinfoIR.GetElementsByTagName("valor").Count > 0)
                            {
                                lxinfoIrrf += xinfoIR["valor"].InnerText.Trim() + "|" +
                                    "{0}";
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
            }
            // Converts the row markers into line breaks; with no infoIR the table is only the
            // header line.
            lxinfoIrrf = string.Format(lxinfoIrrf, System.Environment.NewLine);
            #endregion infoIrrf
            return true;
        }
        /// <summary>
        /// Reads the S-5003 layout where ideEstabLot, infoTrabFGTS, infoBasePerAntE, infoTrabDps
        /// and infoDpsPerAntE enclose the base and deposit lines, and returns four tables. The two
        /// deposit tables carry no cpf or codLotacao column.
        /// </summary>
        public bool Processamento5003_2_5(string lxXMLRetornoWS
            , out string lxcpfTrab
            , out string lxBase
            , out string lxBaseAnt
            , out string lxDesconto
            , out string lxDescontoAnt)
        {
            lxcpfTrab = "";
            // Base tables list cpf first; the earlier-period table adds a perRef column and uses
            // the E-suffixed value names.
            lxBase = "cpf|" +
                "codLotacao|" +
                "matricula|" +
                "codCateg|" +
                "tpValor|" +
                "remFGTS" + "{0}";
            lxBaseAnt = "cpf|" +
                "codLotacao|" +
                "matricula|" +
                "codCateg|" +
                "perRef|" +
                "tpValorE|" +
                "remFGTSE" +
                "{0}";

            // Deposit headers: four columns for the current period, five with perRef for earlier
            // periods.
            lxDesconto = "matricula|codCateg|tpDps|dpsFGTS" + "{0}";
            lxDescontoAnt = "matricula|codCateg|perRef|tpDpsE|dpsFGTSE" +
                "{0}";

            // Locals shared by all four tables; the row loops reassign them per row from each
            // line's ancestors.
            string lxmatricula = "";
            string lxcodCateg = "";
            string lxcodLotacao = "";
            string lxperRef = "";
            if (string.IsNullOrEmpty(lxXMLRetornoWS))
            {
                MessageBox.Show("Atenção, parâmetro em branco.");
                return false;
            }
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(lxXMLRetornoWS);

            #region TIPO DO EVENTO
            XmlNodeList Nodo = xml.GetElementsByTagName("tot");
            if (Nodo.Count > 0)
            {
                foreach (XmlNode nod in Nodo)
                {
                    // Same event guard, against S5003.
                    if (nod.Attributes[0].Value != "S5003")
                    {
                        MessageBox.Show("O XML esta em desconformidade com o padrão do S-5003");
                        return false;
                    }
                    break;
                }
            }
            #endregion TIPO DO EVENTO
            #region cpfTrab
            Nodo = xml.GetElementsByTagName("ideTrabalhador");
            if (Nodo.Count > 0)
            {
                foreach (XmlNode nod in Nodo)
                {
                    XmlElement xnode1 = (XmlElement)nod;
                    if (xnode1.GetElementsByTagName("cpfTrab").Count > 0)
                    {
                        lxcpfTrab = xnode1["cpfTrab"].InnerText.Trim();
                        break;
                    }
                }
            }
            #endregion cpfTrab
            #region codLotacao
            // Only the first ideEstabLot with a codLotacao is read here. Each base row below then
            // takes the codLotacao of its own ideEstabLot.
            Nodo = xml.GetElementsByTagName("ideEstabLot");
            if (Nodo.Count > 0)
            {
                foreach (XmlNode nod in Nodo)
                {
                    XmlElement xnode1 = (XmlElement)nod;
                    if (xnode1.GetElementsByTagName("codLotacao").Count > 0)
                    {
                        lxcodLotacao = xnode1["codLotacao"].InnerText.Trim();
                        break;
                    }
                }
            }
            #endregion codLotacao
            #region infoBasePerApur
            // Each infoTrabFGTS overwrites matricula and codCateg. The loop stops at the first one
            // missing either field. Each basePerApur row below then takes the values of its own
            // infoTrabFGTS instead.
            Nodo = xml.GetElementsByTagName("infoTrabFGTS");
            if (Nodo.Count > 0)
            {
                foreach (XmlNode nod in Nodo)
                {
                    XmlElement xnode1 = (XmlElement)nod;
                    if (xnode1.GetElementsByTagName("matricula").Count > 0)
                    {
                        lxmatricula = xnode1["matricula"].InnerText.Trim();
                    }
                    else
                    {
                        break;
                    }
                    if (xnode1.GetElementsByTagName("codCateg").Count > 0)
                    {
                        lxcodCateg = xnode1["codCateg"].InnerText.Trim();
                    }
                    else
                    {
                        break;
                    }
                }
            }
            // basePerApur elements are gathered from the whole document, so each one reads the
            // lotação, matricula and codCateg of its own ancestors.
            Nodo = xml.GetElementsByTagName("basePerApur");
            if (Nodo.Count > 0)
            {
                foreach (XmlNode nod in Nodo)
                {
                    // Values come from the nearest enclosing elements, so a basePerApur outside
                    // any ideEstabLot or infoTrabFGTS gets empty fields rather than values left
                    // from the loops above.
                    lxcodLotacao = ValorDoAncestral(nod, "ideEstabLot", "codLotacao");
                    lxmatricula = ValorDoAncestral(nod, "infoTrabFGTS", "matricula");
                    lxcodCateg = ValorDoAncestral(nod, "infoTrabFGTS", "codCateg");
                    // Example row: cpf C, codLotacao L1, matricula M1, codCateg 101, tpValor 11
                    // and remFGTS 2000.00 give C|L1|M1|101|11|2000.00|.
                    lxBase +=
                        lxcpfTrab +
                        "|" +
                        lxcodLotacao +
                        "|" +
                        lxmatricula +
                        "|" +
                        lxcodCateg +
                        "|";
                    XmlElement xnode1 = (XmlElement)nod;
                    if (xnode1.GetElementsByTagName("tpValor").Count > 0)
                    {
                        lxBase += xnode1["tpValor"].InnerText.Trim() + "|";
                    }
                    else
                    {
                        // A basePerApur without tpValor or remFGTS ends the whole scan, so later
                        // basePerApur elements anywhere in the document are not written.
                        break;
                    }
                    if (xnode1.GetElementsByTagName("remFGTS").Count > 0)
                    {
                        lxBase += xnode1["remFGTS"].InnerText.Trim() + "|" +
                        "{0}";
                    }
                    else
                    {
                        break;
                    }
                }
            }
            #endregion infoBasePerApur
            #region infoBasePerAntE
            // Each earlier-period base row takes the perRef of its own infoBasePerAntE, and the
            // contract of its own infoTrabFGTS.
            Nodo = xml.GetElementsByTagName("infoBasePerAntE");
            if (Nodo.Count > 0)
            {
                foreach (XmlNode nod in Nodo)
                {
                    XmlElement xnode1 = (XmlElement)nod;
                    if (xnode1.GetElementsByTagName("perRef").Count > 0)
                    {
                        lxperRef = xnode1["perRef"].InnerText.Trim();
                    }
                    else
                    {
                        break;
                    }
                }
            }
            Nodo = xml.GetElementsByTagName("basePerAntE");
            if (Nodo.Count > 0)
            {
                foreach (XmlNode nod in Nodo)
                {
                    lxcodLotacao = ValorDoAncestral(nod, "ideEstabLot", "codLotacao");
                    lxmatricula = ValorDoAncestral(nod, "infoTrabFGTS", "matricula");
                    lxcodCateg = ValorDoAncestral(nod, "infoTrabFGTS", "codCateg");
                    lxperRef = ValorDoAncestral(nod, "infoBasePerAntE", "perRef");
                    // Example earlier-period row: C|L1|M1|101|P|11|300.00| for perRef P, tpValorE
                    // 11 and remFGTSE 300.00.
                    lxBaseAnt +=
                        lxcpfTrab +
                        "|" +
                        lxcodLotacao +
                        "|" +
                        lxmatricula +
                        "|" +
                        lxcodCateg +
                        "|" +
                        lxperRef +
                        "|";
                    XmlElement xnode1 = (XmlElement)nod;
                    if (xnode1.GetElementsByTagName("tpValorE").Count > 0)
                    {
                        lxBaseAnt += xnode1["tpValorE"].InnerText.Trim() + "|";
                    }
                    else
                    {
                        // As above, a missing tpValorE or remFGTSE ends the scan over every
                        // remaining basePerAntE in the document.
                        break;
                    }
                    if (xnode1.GetElementsByTagName("remFGTSE").Count > 0)
                    {
                        lxBaseAnt += xnode1["remFGTSE"].InnerText.Trim() + "|" +
                        "{0}";
                    }
                    else
                    {
                        break;
                    }
                }
            }
            #endregion infoBasePerAntE
            #region infoTrabDps
            // This overwrites matricula and codCateg again. Each deposit row below takes them from
            // its own infoTrabDps.
            Nodo = xml.GetElementsByTagName("infoTrabDps");
            if (Nodo.Count > 0)
            {
                foreach (XmlNode nod in Nodo)
                {
                    XmlElement xnode1 = (XmlElement)nod;
                    if (xnode1.GetElementsByTagName("matricula").Count > 0)
                    {
                        lxmatricula = xnode1["matricula"].InnerText.Trim();
                    }
                    else
                    {
                        break;
                    }
                    if (xnode1.GetElementsByTagName("codCateg").Count > 0)
                    {
                        lxcodCateg = xnode1["codCateg"].InnerText.Trim();
                    }
                    else
                    {
                        break;
                    }
                }
            }
            Nodo = xml.GetElementsByTagName("dpsPerApur");
            if (Nodo.Count > 0)
            {
                foreach (XmlNode nod in Nodo)
                {
                    // Deposit rows take matricula and codCateg from the nearest infoTrabDps; no
                    // codLotacao lookup happens here.
                    lxmatricula = ValorDoAncestral(nod, "infoTrabDps", "matricula");
                    lxcodCateg = ValorDoAncestral(nod, "infoTrabDps", "codCateg");
                    // Example: matricula M1, codCateg 101, tpDps 1 and dpsFGTS 160.00 give
                    // M1|101|1|160.00|.
                    lxDesconto +=
                        lxmatricula +
                        "|" +
                        lxcodCateg +
                        "|";
                    XmlElement xnode1 = (XmlElement)nod;
                    if (xnode1.GetElementsByTagName("tpDps").Count > 0)
                    {
                        lxDesconto += xnode1["tpDps"].InnerText.Trim() + "|";
                    }
                    else
                    {
                        break;
                    }
                    if (xnode1.GetElementsByTagName("dpsFGTS").Count > 0)
                    {
                        lxDesconto += xnode1["dpsFGTS"].InnerText.Trim() + "|" +
                        "{0}";
                    }
                    else
                    {
                        break;
                    }
                }
            }
            #endregion infoTrabDps
            #region infoDpsPerAntE
            // perRef is overwritten here too. Each earlier-period deposit row below takes it from
            // its own infoDpsPerAntE.
            Nodo = xml.GetElementsByTagName("infoDpsPerAntE");
            if (Nodo.Count > 0)
            {
                foreach (XmlNode nod in Nodo)
                {
                    XmlElement xnode1 = (XmlElement)nod;
                    if (xnode1.GetElementsByTagName("perRef").Count > 0)
                    {
                        lxperRef = xnode1["perRef"].InnerText.Trim();
                    }
                    else
                    {
                        break;
                    }
                }
            }
            Nodo = xml.GetElementsByTagName("dpsPerAntE");
            if (Nodo.Count > 0)
            {
                foreach (XmlNode nod in Nodo)
                {
                    lxmatricula = ValorDoAncestral(nod, "infoTrabDps", "matricula");
                    lxcodCateg = ValorDoAncestral(nod, "infoTrabDps", "codCateg");
                    // perRef comes from the nearest infoDpsPerAntE, giving rows such as
                    // M1|101|P|1|24.00|.
                    lxperRef = ValorDoAncestral(nod, "infoDpsPerAntE", "perRef");
                    lxDescontoAnt +=
                        lxmatricula +
                        "|" +
                        lxcodCateg +
                        "|" +
                        lxperRef +
                        "|";
                    XmlElement xnode1 = (XmlElement)nod;
                    if (xnode1.GetElementsByTagName("tpDpsE").Count > 0)
                    {
                        lxDescontoAnt += xnode1["tpDpsE"].InnerText.Trim() + "|";
                    }
                    else
                    {
                        break;
                    }
                    if (xnode1.GetElementsByTagName("dpsFGTSE").Count > 0)
                    {
                        lxDescontoAnt += xnode1["dpsFGTSE"].InnerText.Trim() + "|" +
                        "{0}";
                    }
                    else
                    {
                        break;
                    }
                }
            }
            #endregion infoDpsPerAntE
            // All four tables are formatted only here, after every section has appended its rows;
            // an early false return leaves the markers unformatted.
            lxBase = string.Format(lxBase, System.Environment.NewLine);
            lxBaseAnt = string.Format(lxBaseAnt, System.Environment.NewLine);
            lxDesconto = string.Format(lxDesconto, System.Environment.NewLine);
            lxDescontoAnt = string.Format(lxDescontoAnt, System.Environment.NewLine);

            return true;
        }
        /// <summary>
        /// Returns the text of the child lxTag of the nearest ancestor of nod named lxAncestral, or
        /// "" when either is missing.
        /// </summary>
        private static string ValorDoAncestral(XmlNode nod, string lxAncestral, string lxTag)
        {
            // ancestor is a reverse axis, so [1] picks the closest enclosing element; local-name()
            // compares the name without any namespace prefix. The name is placed inside quotes in
            // the XPath, which the fixed names passed in this class keep valid.
            XmlElement ancestral = (XmlElement)nod.SelectSingleNode("ancestor::*[local-name()='" + lxAncestral + "'][1]");
            // The indexer looks only at direct children of the ancestor, so a tag nested deeper
            // yields "".
            if (ancestral == null || ancestral[lxTag] == null)
            {
                return "";
            }
            return ancestral[lxTag].InnerText.Trim();
        }
        /// <summary>
        /// Reads the other S-5003 layout by walking ideEstab, ideLotacao and infoTrabFGTS in turn.
        /// It returns a current-period table and an earlier-period table whose rows both carry
        /// dtVenc, the establishment number and the deposit value.
        /// </summary>
        public bool Processamento5003_VS1_0(string lxXMLRetornoWS
            , out string lxcpfTrab
            , out string lxBase
            , out string lxBaseAnt)
        {
            lxcpfTrab = "";
            // The header names the third column ideEstab, but rows put the nrInsc value there.
            lxBase = "cpf|" +
                "dtVenc|" +
                "ideEstab|" +
                "codLotacao|" +
                "matricula|" +
                "codCateg|" +
                "tpValor|" +
                "remFGTS|" +
                "dpsFGTS" + "{0}";
            lxBaseAnt = "cpf|" +
                "dtVenc|" +
                "ideEstab|" +
                "codLotacao|" +
                "matricula|" +
                "codCateg|" +
                "perRef|" +
                "tpValorE|" +
                "remFGTSE|" +
                "dpsFGTS" +
                "{0}";

            // Only overwritten when an element provides a value; an ideLotacao without codLotacao,
            // for example, keeps the codLotacao of the previous ideLotacao in its rows.
            string lxmatricula = "";
            string lxcodCateg = "";
            string lxcodLotacao = "";
            string lxperRef = "";
            string lxdtVenc = "";
            string lxnrInsc = "";
            if (string.IsNullOrEmpty(lxXMLRetornoWS))
            {
                MessageBox.Show("Atenção, parâmetro em branco.");
                return false;
            }
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(lxXMLRetornoWS);

            XmlDocument xideEstab = new XmlDocument();
            XmlDocument xideLotacao = new XmlDocument();
            XmlDocument xinfoTrabFGTS = new XmlDocument();
            XmlDocument xinfoBasePerAntE = new XmlDocument();

            #region TIPO DO EVENTO
            XmlNodeList Nodo = xml.GetElementsByTagName("tot");
            if (Nodo.Count > 0)
            {
                foreach (XmlNode nod in Nodo)
                {
                    // Same event guard, against S5003.
                    if (nod.Attributes[0].Value != "S5003")
                    {
                        MessageBox.Show("O XML esta em desconformidade com o padrão do S-5003");
                        return false;
                    }
                    break;
                }
            }
            #endregion TIPO DO EVENTO
            #region cpfTrab
            Nodo = xml.GetElementsByTagName("ideTrabalhador");
            if (Nodo.Count > 0)
            {
                foreach (XmlNode nod in Nodo)
                {
                    XmlElement xnode1 = (XmlElement)nod;
                    if (xnode1.GetElementsByTagName("cpfTrab").Count > 0)
                    {
                        lxcpfTrab = xnode1["cpfTrab"].InnerText.Trim();
                        break;
                    }
                }
            }
            #endregion cpfTrab
            #region infoFGTS
            // dtVenc is taken once, from the first infoFGTS that has it, and repeated in every row
            // of both tables.
            Nodo = xml.GetElementsByTagName("infoFGTS");
            if (Nodo.Count > 0)
            {
                foreach (XmlNode nod in Nodo)
                {
                    XmlElement xnode1 = (XmlElement)nod;
                    if (xnode1.GetElementsByTagName("dtVenc").Count > 0)
                    {
                        lxdtVenc = xnode1["dtVenc"].InnerText.Trim();
                        break;
                    }
                }
            }
            #endregion infoFGTS
            #region ideEstab
            Nodo = xml.GetElementsByTagName("ideEstab");
            if (Nodo.Count > 0)
            {
                foreach (XmlNode nod in Nodo)
                {
                    // A new document per ideEstab, reparsed from its inner XML, so the later
                    // searches see only this establishment.
                    xideEstab = new XmlDocument();
                    xideEstab.LoadXml("<ideEstab>" + nod.InnerXml + "</ideEstab>");
                    // GetElementsByTagName on a document includes its root element, so the first
                    // match is the wrapper built just above and nrInsc is read from a direct child
                    // of the original ideEstab.
                    XmlNodeList NodoxideEstab = xideEstab.GetElementsByTagName("ideEstab");
                    if (NodoxideEstab.Count > 0)
                    {
                        foreach (XmlNode nodxideEstab in NodoxideEstab)
                        {
                            XmlElement Elementoxideestab = (XmlElement)nodxideEstab;
                            if (Elementoxideestab.GetElementsByTagName("nrInsc").Count > 0)
                            {
                                lxnrInsc = Elementoxideestab["nrInsc"].InnerText.Trim();
                                break;
                            }
                        }
                    }

                    // Each ideLotacao inside this establishment sets codLotacao and is reparsed
                    // again, narrowing the next search to its own infoTrabFGTS elements.
                    XmlNodeList NodoxideLotacao = xideEstab.GetElementsByTagName("ideLotacao");
                    if (NodoxideLotacao.Count > 0)
                    {
                        foreach (XmlNode nodxideLotacao in NodoxideLotacao)
                        {
                            XmlElement xelxideLotacao = (XmlElement)nodxideLotacao;
                            if (xelxideLotacao.GetElementsByTagName("codLotacao").Count > 0)
                            {
                                lxcodLotacao = xelxideLotacao["codLotacao"].InnerText.Trim();
                            }

                            xideLotacao = new XmlDocument();
                            xideLotacao.LoadXml("<ideLotacao>" + nodxideLotacao.InnerXml + "</ideLotacao>");
                            XmlNodeList NodoinfoTrabFGTS = xideLotacao.GetElementsByTagName("infoTrabFGTS");
                            if (NodoinfoTrabFGTS.Count > 0)
                            {
                                foreach (XmlNode nodxinfoTrabFGTS in NodoinfoTrabFGTS)
                                {
                                    XmlElement xninfoTrabFGTS = (XmlElement)nodxinfoTrabFGTS;
                                    if (xninfoTrabFGTS.GetElementsByTagName("matricula").Count > 0)
                                    {
                                        lxmatricula = xninfoTrabFGTS["matricula"].InnerText.Trim();
                                    }
                                    if (xninfoTrabFGTS.GetElementsByTagName("codCateg").Count > 0)
                                    {
                                        lxcodCateg = xninfoTrabFGTS["codCateg"].InnerText.Trim();
                                    }
                                    // Per-contract reparse: both the basePerApur and the
                                    // infoBasePerAntE searches below run inside this one
                                    // infoTrabFGTS.
                                    xinfoTrabFGTS = new XmlDocument();
                                    xinfoTrabFGTS.LoadXml("<infoTrabFGTS>" + nodxinfoTrabFGTS.InnerXml + "</infoTrabFGTS>");
                                    XmlNodeList NodoinfoBasePerApur = xinfoTrabFGTS.GetElementsByTagName("basePerApur");
                                    if (NodoinfoBasePerApur.Count > 0)
                                    {
                                        foreach (XmlNode nodxinfoBasePerApur in NodoinfoBasePerApur)
                                        {
                                            // Example nine-column row: cpf C, dtVenc V, nrInsc
                                            // 123, codLotacao L1, matricula M1, codCateg 101,
                                            // tpValor 11, remFGTS 2000.00 and dpsFGTS 160.00 give
                                            // C|V|123|L1|M1|101|11|2000.00|160.00|.
                                            lxBase +=
                                                lxcpfTrab +
                                                "|" +
                                                lxdtVenc +
                                                "|" +
                                                lxnrInsc +
                                                "|" +
                                                lxcodLotacao +
                                                "|" +
                                                lxmatricula +
                                                "|" +
                                                lxcodCateg +
                                                "|";
                                            XmlElement xnode1 = (XmlElement)nodxinfoBasePerApur;
                                            if (xnode1.GetElementsByTagName("tpValor").Count > 0)
                                            {
                                                lxBase += xnode1["tpValor"].InnerText.Trim() + "|";
                                            }
                                            else
                                            {
                                                // A basePerApur missing tpValor, remFGTS or dpsFGTS
                                                // ends the scan of the remaining basePerApur in this
                                                // infoTrabFGTS only; the outer loops go on.
                                                break;
                                            }
                                            if (xnode1.GetElementsByTagName("remFGTS").Count > 0)
                                            {
                                                lxBase += xnode1["remFGTS"].InnerText.Trim() + "|";
                                            }
                                            else
                                            {
                                                break;
                                            }
                                            if (xnode1.GetElementsByTagName("dpsFGTS").Count > 0)
                                            {
                                                lxBase += xnode1["dpsFGTS"].InnerText.Trim() + "|" +
                                                "{0}";
                                            }
                                            else
                                            {
                                                break;
                                            }
                                        }
                                    }
                                    // Each infoBasePerAntE sets perRef and is reparsed, so its
                                    // basePerAntE lines are read separately from those of other
                                    // periods.
                                    XmlNodeList NodoinfoBasePerAntE = xinfoTrabFGTS.GetElementsByTagName("infoBasePerAntE");
                                    if (NodoinfoBasePerAntE.Count > 0)
                                    {
                                        foreach (XmlNode nodxinfoBasePerAntE in NodoinfoBasePerAntE)
                                        {
                                            XmlElement xninfoBasePerAntE = (XmlElement)nodxinfoBasePerAntE;
                                            if (xninfoBasePerAntE.GetElementsByTagName("perRef").Count > 0)
                                            {
                                                lxperRef = xninfoBasePerAntE["perRef"].InnerText.Trim();
                                            }

                                            xinfoBasePerAntE = new XmlDocument();
                                            xinfoBasePerAntE.LoadXml("<infoBasePerAntE>" + nodxinfoBasePerAntE.InnerXml + "</infoBasePerAntE>");
                                            XmlNodeList NodoinfoBasePerAntEBaseLine = xinfoBasePerAntE.GetElementsByTagName("basePerAntE");
                                            if (NodoinfoBasePerAntEBaseLine.Count > 0)
                                            {
                                                foreach (XmlNode nodxinfoBasePerAntEBaseLine in NodoinfoBasePerAntEBaseLine)
                                                {
                                                    // Example ten-column row with perRef P, tpValorE 11,
                                                    // remFGTSE 300.00 and dpsFGTSE 24.00:
                                                    // C|V|123|L1|M1|101|P|11|300.00|24.00|.
                                                    lxBaseAnt +=
                                                        lxcpfTrab +
                                                        "|" +
                                                        lxdtVenc +
                                                        "|" +
                                                        lxnrInsc +
                                                        "|" +
                                                        lxcodLotacao +
                                                        "|" +
                                                        lxmatricula +
                                                        "|" +
                                                        lxcodCateg +
                                                        "|" +
                                                        lxperRef +
                                                        "|";
                                                    XmlElement xnode1 = (XmlElement)nodxinfoBasePerAntEBaseLine;
                                                    if (xnode1.GetElementsByTagName("tpValorE").Count > 0)
                                                    {
                                                        lxBaseAnt += xnode1["tpValorE"].InnerText.Trim() + "|";
                                                    }
                                                    else
                                                    {
                                                        // A missing tpValorE, remFGTSE or dpsFGTSE ends the
                                                        // scan of this period's remaining basePerAntE lines.
                                                        break;
                                                    }
                                                    if (xnode1.GetElementsByTagName("remFGTSE").Count > 0)
                                                    {
                                                        lxBaseAnt += xnode1["remFGTSE"].InnerText.Trim() + "|";
                                                    }
                                                    else
                                                    {
                                                        break;
                                                    }
                                                    if (xnode1.GetElementsByTagName("dpsFGTSE").Count > 0)
                                                    {
                                                        lxBaseAnt += xnode1["dpsFGTSE"].InnerText.Trim() + "|" +
                                                        "{0}";
                                                    }
                                                    else
                                                    {
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }


                }
            }
            #endregion ideEstab
            // Both tables are formatted here; with no matching lines each is only its header plus
            // one line break.
            lxBase = string.Format(lxBase, System.Environment.NewLine);
            lxBaseAnt = string.Format(lxBaseAnt, System.Environment.NewLine);
            return true;
        }
    }
}
