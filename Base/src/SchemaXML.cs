/*
 * Pairs an event number with a URI, a file name and the tag name used as the signature ID.
 */
namespace Base
{
    public class SchemaXML
    {
        public int Evento { get; set; }
        public string URI { get; set; }
        public string File { get; set; }
        public string TagIDAssinatura {get; set;}

        /// <summary>
        /// The only constructor requires all four values, yet every property stays settable
        /// afterwards.
        /// </summary>
        public SchemaXML(int lnEvento, string lxURI, string lxFile, string lxTagIDAssinatura)
        {
            Evento = lnEvento;
            URI = lxURI;
            File = lxFile;
            TagIDAssinatura = lxTagIDAssinatura;
        }
    }
}
