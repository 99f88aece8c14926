/*
 * Holds FTP and proxy connection settings as static properties shared by the whole process, and
 * moves them to and from Desenvolvimento_Comunicacao.xml, a relative path resolved against the
 * current working directory. Carrega is the entry point. When the file exists, Carrega reads it;
 * otherwise it sets every property to an empty or zero default and calls Gravar to write those
 * defaults. Gravar writes all eleven properties as child elements of one Config root, which is the
 * shape Carrega reads back. The Projeto enum numbers the two projects that Principal compares
 * against its lnTipo arguments.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

namespace Desenvolvimento_Comunicacao
{
    class Configuracao
    {
        public static string FTP
        {
            get; set;
        }
        public static string FTPBKP
        {
            get; set;
        }
        public static short FTP_Ping
        {
            get; set;
        }
        public static string FTP_User
        {
            get; set;
        }
        public static short FTP_Port
        {
            get; set;
        }
        public static string FTP_Pass
        {
            get; set;
        }
        public static bool FTP_Active
        {
            get; set;
        }
        public static string Proxy_IP
        {
            get; set;
        }
        public static short Proxy_Port
        {
            get; set;
        }
        public static string Proxy_Pass
        {
            get; set;
        }
        public static string Proxy_User
        {
            get; set;
        }
        /// <summary>
        /// The members carry the explicit values 1 and 2 because callers pass plain ints, and
        /// Principal casts these members to int to compare them.
        /// </summary>
        public enum Projeto
        { 
            [Description("1 eSocial")]
            eSocial = 1,
            [Description("2 REINF")]
            REINF = 2

        };
        /// <summary>
        /// Every string property must be non-null before this runs, because each one is trimmed. On
        /// any failure a message box is shown, the file is closed and the exception is rethrown, so
        /// this either returns true or throws.
        /// </summary>
        public static bool Gravar(bool lMensagem)
        {
            XmlTextWriter writer = null;
            try
            {
                // Creating the writer with this path replaces any existing file, and no XML
                // declaration or indentation is written, only the Config element and its children.
                writer = new XmlTextWriter("Desenvolvimento_Comunicacao.xml", System.Text.Encoding.UTF8);

                writer.WriteStartElement("Config");

                writer.WriteElementString("FTP", FTP.Trim());
                writer.WriteElementString("FTPBKP", FTPBKP.Trim());
                // Numbers and the bool are written with ToString, so FTP_Active is stored as True
                // or False, text that Convert.ToBoolean in Carrega accepts back.
                writer.WriteElementString("FTP_Ping", FTP_Ping.ToString());
                writer.WriteElementString("FTP_User", FTP_User.Trim());
                writer.WriteElementString("FTP_Pass", FTP_Pass.Trim());
                writer.WriteElementString("FTP_Active", FTP_Active.ToString());
                writer.WriteElementString("FTP_Port", FTP_Port.ToString());
                writer.WriteElementString("Proxy_IP", Proxy_IP.Trim());
                writer.WriteElementString("Proxy_Port", Proxy_Port.ToString());
                writer.WriteElementString("Proxy_Pass", Proxy_Pass.Trim());
                writer.WriteElementString("Proxy_User", Proxy_User.Trim());

                writer.WriteEndElement();
                // Close flushes the buffered output and releases the file, so a later Carrega or
                // Gravar can open it.
                writer.Close();
                return true;
            }
            catch (Exception)
            {
                MessageBox.Show("Falha ao criar o arquivo Desenvolvimento_Comunicacao.xml.");
                if (writer != null) writer.Close();
                throw;
            }
        }
        public static void Carrega()
        {
            // The file is parsed only when it is present, and malformed XML makes Load throw out
            // of Carrega, because nothing here catches it.
            if (System.IO.File.Exists("Desenvolvimento_Comunicacao.xml"))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load("Desenvolvimento_Comunicacao.xml");

                XmlNodeList colNode = null;

                colNode = doc.GetElementsByTagName("Config");

                // Each Config element is applied in turn, so with more than one the last one's
                // values win. An absent child element leaves its property as it was, and a string
                // that was never set stays null.
                foreach (XmlNode node in colNode)
                {
                    XmlElement tagConfig = (XmlElement)node;
                    if (tagConfig.GetElementsByTagName("FTP").Count > 0) FTP = (tagConfig["FTP"].InnerText.Trim());
                    if (tagConfig.GetElementsByTagName("FTPBKP").Count > 0) FTPBKP = (tagConfig["FTPBKP"].InnerText.Trim());
                    if (tagConfig.GetElementsByTagName("FTP_Active").Count > 0) FTP_Active = Convert.ToBoolean(tagConfig["FTP_Active"].InnerText);
                    // Convert.ToInt16 throws on text that is not a whole number within -32768 to
                    // 32767, an empty element included.
                    if (tagConfig.GetElementsByTagName("FTP_Ping").Count > 0) FTP_Ping = Convert.ToInt16((tagConfig["FTP_Ping"].InnerText));
                    if (tagConfig.GetElementsByTagName("FTP_Pass").Count > 0) FTP_Pass = (tagConfig["FTP_Pass"].InnerText.Trim());
                    if (tagConfig.GetElementsByTagName("FTP_User").Count > 0) FTP_User = (tagConfig["FTP_User"].InnerText.Trim());
                    if (tagConfig.GetElementsByTagName("FTP_Port").Count > 0) FTP_Port = Convert.ToInt16((tagConfig["FTP_Port"].InnerText));
                    if (tagConfig.GetElementsByTagName("Proxy_IP").Count > 0) Proxy_IP = (tagConfig["Proxy_IP"].InnerText.Trim());
                    if (tagConfig.GetElementsByTagName("Proxy_Pass").Count > 0) Proxy_Pass = (tagConfig["Proxy_Pass"].InnerText.Trim());
                    if (tagConfig.GetElementsByTagName("Proxy_Port").Count > 0) Proxy_Port = Convert.ToInt16((tagConfig["Proxy_Port"].InnerText));
                    if (tagConfig.GetElementsByTagName("Proxy_User").Count > 0) Proxy_User = (tagConfig["Proxy_User"].InnerText.Trim());
                }
            }
            else //Se o arquivo não existe, iremos criar um com valores padrão.
            {
                FTP = "";
                FTPBKP = "";
                FTP_Active = false;
                FTP_Ping = 0;
                FTP_Pass = "";
                FTP_User = "";
                FTP_Port = 0;

                Proxy_IP = "";
                Proxy_Pass = "";
                Proxy_Port = 0;
                Proxy_User = "";
                // Writing the defaults lets the next start find the file, and any exception raised
                // by Gravar still propagates out of Carrega.
                Gravar(false);
            }
        }
    }
}
