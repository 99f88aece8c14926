using System;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;


namespace Desenvolvimento_Comunicacao.Funcao
{
    /// <summary>
    /// Classe para obtenção do certificado digital a ser utilizado para assinatura do XML
    /// </summary>
    class CertificadoDigital
    {
        /// <summary>
        /// Propriedade que retorna o Certificado Digital selecionado
        /// </summary>
        public X509Certificate2 oCertificado { get; private set; }
        /// <summary>
        /// Propriedade booleana que identifica se existe certificado digital selecionado ou não
        /// </summary>
        public bool lLocalizouCertificado { get; private set; }
        /// <summary>
        /// Propriedade DateTime que retorna a data de início da validade do certificado digital selecionado
        /// </summary>
        public DateTime dValidadeInicial { get; private set; }
        /// <summary>
        /// Propriedade DateTime que retorna a data de validade do certificado digital selecionado
        /// </summary>
        public DateTime dValidadeFinal { get; private set; }
        /// <summary>
        /// Propriedade string Subject a qual o certificado pertence, ou seja o dono do certificado.  
        /// </summary>
        public string sSubject { get; private set; }

        /// <summary>
        /// Metodo que captura o certificado digital selecionado dentro do computador (Apenas para A1) 
        /// </summary>
        /// <returns>bool - Identifica se localiza ou não o certificado</returns>
        public bool SelecionarCertificado()
        {
            // Shows the current user's personal store, filtered to certificates that are
            // time-valid now and allow digital signature, and lets the user pick one. It returns
            // true only when a non-expired certificate was chosen.
            bool valorRetorno;

            //Instanciando o repositorio de certificados
            X509Store store = new X509Store("MY", StoreLocation.CurrentUser);
            
            // OpenExistingOnly throws if the store does not exist rather than creating it. The
            // store is never closed here.
            store.Open(OpenFlags.OpenExistingOnly);

            //Coleção de certificados do repositório
            X509Certificate2Collection collection = store.Certificates;
            // The false argument means chain and revocation are not checked, only the validity
            // window.
            X509Certificate2Collection collection1 = collection.Find(X509FindType.FindByTimeValid, DateTime.Now, false);
            // The key usage filter narrows the list to certificates allowed to sign.
            X509Certificate2Collection collection2 = collection1.Find(X509FindType.FindByKeyUsage, X509KeyUsageFlags.DigitalSignature, false);
            
            //Exibe o dialogo com os certificados apra seleção
            X509Certificate2Collection collectionSel = X509Certificate2UI.SelectFromCollection(collection2, "Certificado(s) Digital(is) disponível(is)", "Selecione o certificado digital para uso no aplicativo", X509SelectionFlag.SingleSelection);
            
            //Caso nenhum certificado for selecionado
            if (collectionSel.Count == 0)
            {
                string texto = "Nenhum certificado digital foi selecionado ou o certificado selecionado está com problemas.";
                // A cancelled dialog also lands here, since it yields an empty collection.
                MessageBox.Show(texto, "Advertência", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                valorRetorno = false;
            }
            else
            {
                // This calls Vencido, which also fills sSubject and the validity dates as a side
                // effect, even when the certificate is then rejected.
                if (Vencido(collectionSel[0]))
                {
                    MessageBox.Show("O Certificado escolhido encontra-se vencido.");
                    oCertificado = null;
                    // oCertificado is cleared only on expiry. An empty selection leaves the
                    // previous certificate in place.
                    return false;
                }
                
                //Atribui o primeiro certificado da coleção à propriedade que será retornada
                this.oCertificado = collectionSel[0];
                valorRetorno = true;
            }
            return valorRetorno;
        }
        /// <summary>
        /// Metodo que exibe o certificado selecionado
        /// </summary>
        public void ExibirCertSel()
        {
            // Only oCertificado is checked here, not lLocalizouCertificado, which can stay true
            // from an earlier rejected certificate.
            if (oCertificado == null)
            {
                MessageBox.Show("Nenhum certificado foi selecionado.", "Advertência", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                //Exibe o certificado digital em um formulario
                X509Certificate2UI.DisplayCertificate(this.oCertificado);
            }
        }
        /// <summary>
        /// Metodo que fornece as informações do certificado selecionado
        /// </summary>
        /// <param name="certificado">X509Certificate2 que contém o certificado a verirficar as informações.</param>
        public void PrepInfCertificado(X509Certificate2 certificado)
        {
            // The catch only rethrows, so a null certificate surfaces as a NullReferenceException
            // to the caller.
            try
            {
                sSubject = certificado.Subject;
                dValidadeInicial = certificado.NotBefore;
                dValidadeFinal = certificado.NotAfter;
                lLocalizouCertificado = true;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Verifica se o certificado digital selecionado está vencido
        /// </summary>
        /// <param name="certificado">X509Certificate com o certificado a ser verificado</param>
        /// <returns>Bool, True e vencido, False não está vencido</returns>
        public bool Vencido(X509Certificate2 certificado)
        {
            // Once lLocalizouCertificado is set it is never reset, so the check below always runs
            // after the first successful call.
            bool lRetorno = false;
            this.PrepInfCertificado(certificado);
            if (lLocalizouCertificado)
            {
                // Expired means strictly after NotAfter in local time. At exactly NotAfter the
                // certificate still counts as valid.
                if (DateTime.Compare(DateTime.Now, dValidadeFinal) > 0)
                    lRetorno = true;
                else
                    lRetorno = false;
            }
            return lRetorno;
        }

        /// <summary>
        /// Finds the first certificate in the user store whose subject DN contains cCertificado and
        /// is not past NotAfter. It returns null and clears oCertificado when none qualifies.
        /// </summary>
        public X509Certificate2 BuscaConfiguracaoCertificado(string cCertificado)
        {
            X509Certificate2 certificadoDigital=null;

            //Instanciando o repositorio de certificados
            X509Store store = new X509Store("MY", StoreLocation.CurrentUser);
            
            store.Open(OpenFlags.OpenExistingOnly);

            //Coleção de certificados do repositório
            X509Certificate2Collection collection = store.Certificates;
            X509Certificate2Collection collection1 = null;
            // FindBySubjectDistinguishedName is a case-insensitive substring match, so several
            // certificates can match. Store order then decides which one wins.
            collection1 = collection.Find(X509FindType.FindBySubjectDistinguishedName, cCertificado, false);
            for (int i = 0; i < collection1.Count; i++)
            {
                // This only checks NotAfter; NotBefore is ignored here.
                if (DateTime.Compare(DateTime.Now, collection1[i].NotAfter) == -1)
                {
                    certificadoDigital = collection1[i];
                    break;
                }
            }

            // Matches existed but all had expired. A message is shown, but oCertificado is left
            // unchanged on this path, unlike when nothing matched.
            if (certificadoDigital == null && collection1.Count > 0)
            {
                MessageBox.Show("Não foi encontrado nenhum certificado válido para assinar o documento.");
                return null;
            }

            if (certificadoDigital == null)
            {
                oCertificado = null;
                return null;
            }

            // This repeats the NotAfter test through Vencido, which also records the subject and
            // dates of the chosen certificate.
            if (Vencido(certificadoDigital))
            {
                MessageBox.Show("O Certificado escolhido encontra-se vencido.");
                oCertificado = null;
                return null;
            }

            oCertificado = certificadoDigital;
            return certificadoDigital;
        }

    }
}
