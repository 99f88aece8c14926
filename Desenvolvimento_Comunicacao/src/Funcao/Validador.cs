/*
 * Validates an XML string against XSD schemas chosen by event number and gathers readable error
 * messages. ValidacaoXSD loads the event 0 schema and the event's own schema, writes the XML to a
 * temporary file and reads it through a validating reader. Schema errors reach
 * ValidationEventHandler, while malformed XML ends the read with an XmlException caught in
 * ValidacaoXSD. Both paths rewrite the message the same way and set falhou. The static XSDUri and
 * IgnoraAssinatura are set on each call and shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using Base;

namespace Desenvolvimento_Comunicacao.Funcao
{
    class Validador
    {
        public static string XSDFile { get; set; }
        
        /// <summary>
        /// Set by ValidacaoXSD to the event's URI. The message rewrite strips it, with its prefix,
        /// from error texts.
        /// </summary>
        public static string XSDUri { get; set; }

        /// <summary>
        /// True when each error should also appear in a message box.
        /// </summary>
        private bool lMensagem;

        /// <summary>
        /// Set when an error counts against the result; ValidacaoXSD returns its negation.
        /// </summary>
        private bool falhou = false;

        public static bool IgnoraAssinatura { get; set; }

        /// <summary>
        /// Messages of the current run; each call to ValidacaoXSD clears them.
        /// </summary>
        private string lxMensagens = "";

        public bool ValidacaoXSD(string xml, int lnEvento, bool lSemMensagem, out string lxRetornos, bool lIgnoraAssinatura, List<SchemaXML> ListaXSD)
        {
            //Gerando um nome aleatorio para criar um arquivo temporário.
            string arqTemporario = Path.GetRandomFileName();

            IgnoraAssinatura = lIgnoraAssinatura;

            lMensagem = !lSemMensagem;

            XmlReaderSettings settings = new XmlReaderSettings();

            //Define o tipo de verificação
            settings.ValidationType = ValidationType.Schema;

            System.Xml.Schema.XmlSchemaSet xml_set = new System.Xml.Schema.XmlSchemaSet();

            settings.Schemas = xml_set;

            string lxUri;
            string lxFile;
            string lxTagIDAssinatura;

            // The event 0 entry is loaded first as a schema for every event, then the schema of
            // lnEvento. XSDUri keeps the URI from the second lookup.
            FuncaoXML.GetURIFileEvento(0, out lxUri, out lxFile, out lxTagIDAssinatura, ListaXSD);
            settings.Schemas.Add(null, lxFile);
            FuncaoXML.GetURIFileEvento(lnEvento, out lxUri, out lxFile, out lxTagIDAssinatura, ListaXSD);
            settings.Schemas.Add(null, lxFile);
            XSDUri = lxUri;

            // With a handler attached, schema errors go to it instead of being thrown, so reading
            // goes on and several messages can build up.
            settings.ValidationEventHandler += new ValidationEventHandler(ValidationEventHandler);

            // The random name has no directory, so the temporary file is created in the current
            // working directory. It is written only once the schemas have loaded.
            //Cria um arquivo temporário com o conteúdo do xml
            TextWriter tw = File.AppendText(arqTemporario);
            tw.WriteLine(xml);
            tw.Close();

            XmlReader reader = null;
            reader = XmlReader.Create(arqTemporario, settings);
            // Resets the flag and the messages for this run.
            falhou = false;
            lxMensagens = "";

            try
            {
                // Reading to the end is what drives validation, so the loop body is empty.
                while (reader.Read())
                {
                }
            }
            catch(XmlException exc)
            {
                // This is the same rewrite as in the handler. With XSDUri "urn:ev", "O elemento
                // 'urn:ev:nome' é inválido - valor" becomes "nome|valor".
                string lxInformacao = exc.Message.Replace("O elemento '" + XSDUri.Trim() + ":", "");
                lxInformacao = lxInformacao.Replace("' é inválido - ", "|");
                lxInformacao = lxInformacao.Replace("Pattern", "de Padrão do campo");
                lxInformacao = lxInformacao.Replace("MinLength", "mínimo");
                lxInformacao = lxInformacao.Replace("MaxLength", "máximo");
                // Messages naming 'Signature' are left out only when the signature is to be
                // ignored. They still appear in the message box below.
                if (IgnoraAssinatura == false || lxInformacao.IndexOf("'Signature'") == -1)
                {
                    falhou = true;
                    lxMensagens += lxInformacao + "/n ";
                }

                if (lMensagem) MessageBox.Show(exc.Message);
            }
            finally
            {
                // Runs on every exit from the read, so the file is released before it is deleted.
                reader.Close();
                //Excluir o arquivo temporario.
                File.Delete(arqTemporario);
            }

            // Each message ends with the three characters "/n ", so cutting the last three drops
            // only the final separator. For example, "a/n b/n " gives "a/n b".
            if (lxMensagens.Length > 3)
            {
                lxRetornos = lxMensagens.Substring(0, lxMensagens.Length - 3);
            }
            else
            {
                lxRetornos = "";
            }

            return (falhou == false);
        }

        /// <summary>
        /// The validating reader calls this for each schema event. Severity is not checked, so
        /// warnings also set falhou and are recorded.
        /// </summary>
        private void ValidationEventHandler(object sender, ValidationEventArgs args)
        {
            string lxInformacao = args.Message.Replace("O elemento '" + XSDUri.Trim() + ":", "");
            lxInformacao = lxInformacao.Replace("' é inválido - ", "|");
            lxInformacao = lxInformacao.Replace("Pattern", "de Padrão do campo");
            lxInformacao = lxInformacao.Replace("MinLength", "mínimo");
            lxInformacao = lxInformacao.Replace("MaxLength", "máximo");
            if (IgnoraAssinatura == false || lxInformacao.IndexOf("'Signature'") == -1)
            {
                falhou = true;
                lxMensagens += lxInformacao + "/n ";
            }

            if (lMensagem) MessageBox.Show(args.Message);
        }
    }
}
