namespace REINF
{
    using System;
    using System.ComponentModel;
    using System.Xml;
    using System.IO;
    using System.Collections.Generic;
    using System.Security.Cryptography.X509Certificates;

    /// <summary>
    /// Configurações do REINF, no mesmo molde das do eSocial: certificado, webservice escolhido e
    /// tabela de schemas, tudo estático e compartilhado pelo processo.
    /// </summary>
    public class Configuracao
    {
        /// <summary>
        /// Os números 1, 2 e 3 também abrem cada descrição, como no eSocial.
        /// </summary>
        public enum Ws
        {
            [DescriptionAttribute("1 Webservice de produção")]
            Producao = 1,
            [DescriptionAttribute("2 Webservice de produção restrita")]
            RestritoProducao = 2,
            [DescriptionAttribute("3 Webservice de homologação")]
            Homologacao = 3
        }

        public static X509Certificate2 Certificado;
        public static List<Base.SchemaXML> ListaXSD { get; set; }
        public static Ws TP_Webservice { get; set; }

        /// <summary>
        /// Preenche ListaXSD a partir de REINF.xml, no layout do eSocial.xml. Sem o arquivo, monta a
        /// tabela padrão e a grava.
        /// </summary>
        public static void Carrega()
        {
            ListaXSD = new List<Base.SchemaXML>();

            if (File.Exists("REINF.xml"))
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load("REINF.xml");

                foreach (XmlNode xmlNode in xmlDoc.GetElementsByTagName("Schemas"))
                {
                    XmlElement elemntEle = (XmlElement)xmlNode;
                    ListaXSD.Add(new Base.SchemaXML(Convert.ToInt32(Retorno.Campo(elemntEle, "Evento")), Retorno.Campo(elemntEle, "URI"), Retorno.Campo(elemntEle, "File"), Retorno.Campo(elemntEle, "TagIDAssinatura")));
                }
            }
            else
            {
                // Evento, nome do schema e tag assinada de cada evento.
                string[,] lcTabela = {
                    { "1000", "evtInfoContribuinte", "evtInfoContri" },
                    { "1070", "evtTabProcesso", "evtTabProcesso" },
                    { "2010", "evtTomadorServicos", "evtServTom" },
                    { "2020", "evtPrestadorServicos", "evtServPrest" },
                    { "2030", "evtRecursoRecebidoAssociacao", "evtAssocDespRec" },
                    { "2040", "evtRecursoRepassadoAssociacao", "evtAssocDespRep" },
                    { "2050", "evtInfoProdRural", "evtComProd" },
                    { "2060", "evtInfoCPRB", "evtCPRB" },
                    { "2098", "evtReabreEvPer", "evtReabreEvPer" },
                    { "2099", "evtFechamento", "evtFechaEvPer" },
                    { "3010", "evtEspDesportivo", "evtEspDesportivo" },
                    { "9000", "evtExclusao", "evtExclusao" } };

                for (int i = 0; i < lcTabela.GetLength(0); i++)
                {
                    ListaXSD.Add(new Base.SchemaXML(Convert.ToInt32(lcTabela[i, 0]), "http://www.reinf.esocial.gov.br/schemas/" + lcTabela[i, 1] + "/v1_05_01", @"XSD\REINF\v1_05_01\" + lcTabela[i, 1] + ".xsd", lcTabela[i, 2]));
                }
                // Como no eSocial, o schema da assinatura fica no código 0 e sem tag.
                ListaXSD.Add(new Base.SchemaXML(0, "http://www.w3.org/2000/09/xmldsig#", @"XSD\Assinatura\xmldsig-core-schema.xsd", ""));

                eSocial.Configuracao.Gravar(false, "REINF.xml", ListaXSD);
            }
        }
    }
}
