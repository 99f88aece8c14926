using Base;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

namespace REINF
{
    /// <summary>
    /// Lê o retorno da recepção de um lote do REINF: situação do lote, dados do primeiro evento
    /// totalizador e as ocorrências de todos. Cada campo começa como "", como no eSocial.
    /// </summary>
    public class Retorno
    {
        public string lxRecepcaocdStatus { get; set; }
        public string lxRecepcaodescRetorno { get; set; }
        public string lxdhProcessamento { get; set; }
        public string lxhash { get; set; }
        public string lxIDRetorno { get; set; }
        public string lxIDEvento { get; set; }
        public string lxRecibo { get; set; }

        public List<OcorrenciaReinf> lstOcorrencia;

        public Retorno()
        {
            lxRecepcaocdStatus = "";
            lxRecepcaodescRetorno = "";
            lxdhProcessamento = "";
            lxhash = "";
            lxIDRetorno = "";
            lxIDEvento = "";
            lxRecibo = "";

            lstOcorrencia = new List<OcorrenciaReinf>();
        }

        /// <summary>
        /// Devolve false só para texto nulo ou vazio, depois de avisar, como o eSocial.
        /// </summary>
        public bool RetornoRecepcao(string lxXMLRetornoWS)
        {
            if (string.IsNullOrEmpty(lxXMLRetornoWS))
            {
                MessageBox.Show("Atenção, parâmetro em branco.");
                return false;
            }
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(lxXMLRetornoWS);

            // Só o primeiro status, o do lote; o de cada evento se chama ideStatus.
            foreach (XmlNode nod in xml.GetElementsByTagName("status"))
            {
                lxRecepcaocdStatus = Campo((XmlElement)nod, "cdStatus");
                lxRecepcaodescRetorno = Campo((XmlElement)nod, "descRetorno");
                break;
            }
            foreach (XmlNode nod in xml.GetElementsByTagName("evtTotal"))
            {
                lxIDRetorno = ((XmlElement)nod).GetAttribute("id");
                break;
            }
            foreach (XmlNode nod in xml.GetElementsByTagName("infoRecEv"))
            {
                lxdhProcessamento = Campo((XmlElement)nod, "dhProcess");
                lxIDEvento = Campo((XmlElement)nod, "idEv");
                lxhash = Campo((XmlElement)nod, "hash");
                break;
            }
            foreach (XmlNode nod in xml.GetElementsByTagName("infoTotal"))
            {
                lxRecibo = Campo((XmlElement)nod, "nrRecArqBase");
                break;
            }
            #region OCORRENCIA
            foreach (XmlNode nod in xml.GetElementsByTagName("regOcorrs"))
            {
                XmlElement xnode1 = (XmlElement)nod;
                string lxtipo = Campo(xnode1, "tpOcorr");
                lstOcorrencia.Add(new OcorrenciaReinf(Campo(xnode1, "codResp"),
                    Campo(xnode1, "dscResp"),
                    lxtipo == "" ? (short)0 : Convert.ToInt16(lxtipo),
                    Campo(xnode1, "localErroAviso")));
            }
            #endregion OCORRENCIA
            return true;
        }

        /// <summary>
        /// Texto do filho direto lcTag, ou "" quando ele não existe.
        /// </summary>
        internal static string Campo(XmlElement xnode1, string lcTag)
        {
            return xnode1[lcTag] != null ? xnode1[lcTag].InnerText.Trim() : "";
        }
    }
}
