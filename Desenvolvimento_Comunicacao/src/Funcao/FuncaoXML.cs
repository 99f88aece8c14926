/*
 * Looks up event data in a list of SchemaXML entries and works on XML strings. One lookup maps a
 * URI to its event number, and the other maps an event number to its schema file, URI and
 * signature ID tag. ComparaXML uses that second lookup to pick the element it compares, and
 * Validador uses it to choose schemas. IdentaXml reformats an XML string with indentation.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using System.Windows.Forms;
using REINF;
using eSocial;
using Base;

namespace Desenvolvimento_Comunicacao.Funcao
{
    public class FuncaoXML
    {
        /// <summary>
        /// URIs match ignoring case and surrounding whitespace, so " urn:a " matches "URN:A". The
        /// first matching entry wins, and 0 is returned when none matches.
        /// </summary>
        public static int GetEventoURIFile(string lxUriEvento, List<SchemaXML> ListaXSD)
        {
            int lnEvento = 0;
            foreach (SchemaXML schemaXML in ListaXSD)
            {
                if (schemaXML.URI.ToUpper().Trim() == lxUriEvento.ToUpper().Trim())
                {
                    lnEvento = schemaXML.Evento;
                    break;
                }
            }
            return lnEvento;
        }
        /// <summary>
        /// The out values start empty, so they are "" when no entry has the event. Otherwise they
        /// take the trimmed values of the first matching entry.
        /// </summary>
        public static void GetURIFileEvento(int lnEvento, out string lxUriEvento, out string lxFile, out string lxTagIDAssinatura, List<SchemaXML> ListaXSD)
        {
            lxUriEvento = "";
            lxFile = "";
            lxTagIDAssinatura = "";
            foreach (SchemaXML schemaXML in ListaXSD)
            {
                if (schemaXML.Evento == lnEvento)
                {
                    lxFile = schemaXML.File.Trim();
                    lxUriEvento = schemaXML.URI.Trim();
                    lxTagIDAssinatura = schemaXML.TagIDAssinatura.Trim();
                    break;
                }
            }
        }

        public static string IdentaXml(string XML)
        {
            string identado = "";

            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
            XmlTextWriter writer = new XmlTextWriter(memoryStream, System.Text.Encoding.Unicode);
            XmlDocument document = new XmlDocument();

            try
            {
                //Carrega o XML passado como parâmetro
                document.LoadXml(XML);

                //Identa o XML
                writer.Formatting = Formatting.Indented;

                // WriteContentTo sends the document's children, including any XML declaration,
                // through the indenting writer into the memory stream.
                document.WriteContentTo(writer);
                writer.Flush();
                memoryStream.Flush();

                // Rewinds the stream so the reader starts at the first written byte rather than at
                // the end.
                memoryStream.Position = 0;

                System.IO.StreamReader sReader = new System.IO.StreamReader(memoryStream);

                identado = sReader.ReadToEnd();
            }
            catch (Exception ex)
            {
                // On a parse error the message is shown and identado stays empty, so the caller
                // gets "" back.
                MessageBox.Show(ex.Message);
            }

            // The writer is closed first: closing it still writes the byte order mark, which a
            // stream closed before it could no longer take when the parse failed.
            writer.Close();
            memoryStream.Close();

            return identado;
        }
        public static bool ComparaXML(int lnEvento, string lxXML1, string lxXML2, List<SchemaXML> ListaXSD)
        {
            string lxURIEvento;
            string lxFile;
            string lxTagIDAssinatura;
            string lxChaveXML1 = "";
            string lxChaveXML2 = "";

            // Only the signature ID tag is used from this lookup.
            FuncaoXML.GetURIFileEvento(lnEvento, out lxURIEvento, out lxFile, out lxTagIDAssinatura, ListaXSD);

            XmlDocument lxDocumentoXML1 = new XmlDocument();
            XmlDocument lxDocumentoXML2 = new XmlDocument();
            lxDocumentoXML1.LoadXml(lxXML1);
            lxDocumentoXML2.LoadXml(lxXML2);

            XmlNodeList list1 = lxDocumentoXML1.GetElementsByTagName(lxTagIDAssinatura);
            // Blanks the first attribute of the first element with that tag. If no element has the
            // tag, Item(0) returns null and this line throws NullReferenceException.
            list1.Item(0).Attributes.Item(0).Value = "";

            XmlNodeList list2 = lxDocumentoXML2.GetElementsByTagName(lxTagIDAssinatura);
            list2.Item(0).Attributes.Item(0).Value = "";

            // Each loop keeps the InnerXml of the last element with the tag. The attribute blanked
            // above belongs to the element itself, so it is not part of that inner text.
            foreach (XmlNode node in list1)
            {
                XmlElement elemento = (XmlElement)node;
                lxChaveXML1 = elemento.InnerXml;
            }
            foreach (XmlNode node in list2)
            {
                XmlElement elemento = (XmlElement)node;
                lxChaveXML2 = elemento.InnerXml;
            }
            // Returns true when both keys compare as equal under String.CompareTo, which uses the
            // current culture.
            return (lxChaveXML1.CompareTo(lxChaveXML2) == 0);
        }

    }
}
