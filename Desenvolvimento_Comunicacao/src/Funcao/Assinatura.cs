using System;
using System.Linq;
using System.Xml;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace Desenvolvimento_Comunicacao.Funcao
{
    /// <summary>
    /// Signs one element of an event document with an enveloped XML-DSig signature, using
    /// RSA-SHA256 for both the signature and the digest.
    /// </summary>
    class Assinatura
    {
        /// <summary>
        /// Assina um string XML. A string XML informada no parâmetro "arqXMLAssinar"
        /// será assinada. O tipo do certificado é X509.
        /// O método retornará o xml em um string xml assinado.        
        /// </summary>        
        /// <param name="lnEvento" type="int">Evento exibido na mensagem de erro</param>
        /// <param name="arqXMLAssinar" type="string">String em XML que será assinada</param>
        /// <param name="tagAssinatura" type="string">Tag onde a assinatura será adicionada</param>
        /// <param name="tagAtributoId" type="string">Tag que identifica o elemento assinado</param>
        /// <param name="x509Cert" type="X509Certificate2">Certificado Digital a ser utilizado na assinatura (com PrivateKey)</param>
        /// <param name="lxURI" type="string">Uri da referência assinada</param>
        /// <returns>String "arqXMLAssinar" assinado</returns>
        public string AssinarSHA256(int lnEvento, string arqXMLAssinar, string tagAssinatura, string tagAtributoId, System.Security.Cryptography.X509Certificates.X509Certificate2 x509Cert, string lxURI) //x509Certificate2 para certificado no repositório
        {
            // A CryptographicException is caught below: it shows a message and the unsigned input
            // comes back. Other exceptions, including the missing-tag checks, propagate to the
            // caller.
            try
            {
                // Create a new XML document.
                XmlDocument doc = new XmlDocument();
                // Whitespace is dropped on load, so the signed bytes are the compact form and the
                // returned OuterXml matches what was digested.
                doc.PreserveWhitespace = false;

                //Carrega o arquivo XML
                doc.LoadXml(arqXMLAssinar);

                //Adiciona elemento de reference
                XmlElement signature = null;

                //Verifica se a tag para a assinatura existe
                if (doc.GetElementsByTagName(tagAssinatura).Count == 0)
                    throw new Exception("A tag de assinatura " + tagAssinatura.Trim() +
                                         " não existe no XML. (Código do Erro: 5)");

                //Verifica se a tag onde a assinatura será aplicada existe no XML
                if (doc.GetElementsByTagName(tagAtributoId).Count == 0)
                    throw new Exception("A tag de assinatura " + tagAtributoId.Trim() +
                                         " não existe no XML. (Código do Erro: 4)");

                //Verifica se existe apenas uma tag para a assinatura.
                XmlNodeList lists = doc.GetElementsByTagName(tagAssinatura);
                // A count of zero was already rejected above, so reaching this branch means there
                // are duplicates. The user is told and the call then throws.
                if (lists.Count != 1)
                {
                    MessageBox.Show("Existe mais de uma TAG definida como tag da assinatura");
                    throw new Exception("Existe mais de uma tag de assinatura " + tagAtributoId.Trim() +
                                         " não existe no XML. (Código do Erro: 6)");
                }

                //Atribui a lista de assinatura caso existir apenas uma
                foreach (XmlNode Node in lists)
                {
                    // Only direct children named tagAtributoId are signed. Each matching child
                    // adds its own signature to the same parent.
                    foreach (XmlNode node2 in Node.ChildNodes)
                    {
                        //Se não for a tag de assinatura então ignora
                        if (node2.Name.Equals(tagAtributoId) == false)
                            continue;

                        Reference reference = new Reference();
                        // lxURI is expected to be "#" plus the Id value of the signed element, or
                        // empty for the whole document.
                        reference.Uri = lxURI;

                        // Create a SignedXml object.
                        SignedXml signedXml = new SignedXml(doc);

                        // Pass it the RSA key from the Certificate that we obtained from the certificate store.
                        signedXml.SigningKey = x509Cert.GetRSAPrivateKey();
                        
                        // Without this assignment SignedXml would default to RSA-SHA1.
                        signedXml.SignedInfo.SignatureMethod = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256";

                        // Add an enveloped transformation to the reference.
                        XmlDsigEnvelopedSignatureTransform env = new XmlDsigEnvelopedSignatureTransform();
                        // The enveloped transform must come first so the signature element is
                        // excluded from its own digest. Inclusive C14N then normalises the rest.
                        reference.AddTransform(env);                        

                        XmlDsigC14NTransform c14 = new XmlDsigC14NTransform();
                        reference.AddTransform(c14);

                        // Without this assignment the reference digest would default to SHA-1, not
                        // matching the SHA-256 signature method.
                        reference.DigestMethod = "http://www.w3.org/2001/04/xmlenc#sha256"; //SHA256

                        //adicionando a referencia a assinatura
                        signedXml.AddReference(reference);

                        //Adicionando informações do certificado na assinatura
                        KeyInfo keyInfo = new KeyInfo();
                        // The certificate goes into KeyInfo so a verifier can check the signature
                        // without looking the key up elsewhere.
                        keyInfo.AddClause(new KeyInfoX509Data(x509Cert));
                        signedXml.KeyInfo = keyInfo;

                        //Efetua a criação da assinatura
                        signedXml.ComputeSignature();

                        //Recupera o elemento representado pela assinatura digital
                        signature = signedXml.GetXml();

                        //Adiciona ao elemento pai o XML da assinatura através do método ImportNode
                        //ImportNode realiza uma cópia do elemento especificado
                        Node.AppendChild(doc.ImportNode(signature, true));
                    }
                }

                // The signature is appended as the last child of the tagAssinatura element, after
                // the signed element.
                return doc.OuterXml;
            }
            catch (CryptographicException)
            {
                // A CryptographicException here typically comes from the private key being
                // unreachable, such as a hardware token that is not plugged in.
                MessageBox.Show("Houve um problema ao assinar o xml '" + lnEvento.ToString().Trim() + "'." +
                                "\n\nCertificado A3 não inserido.");
                // The unsigned XML is returned unchanged, so callers cannot tell failure from
                // success by the return type alone.
                return arqXMLAssinar;
            }
            finally
            { }
        }

     }
}
