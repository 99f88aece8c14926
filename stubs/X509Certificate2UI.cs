// Stand-in: substitui o seletor de certificados do Windows (X509Certificate2UI), que o Mono não
// implementa. Compilado em Desenvolvimento_Comunicacao fora do Windows; por estar neste
// namespace, CertificadoDigital o encontra antes do da biblioteca.
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace Desenvolvimento_Comunicacao.Funcao
{
    static class X509Certificate2UI
    {
        /// <summary>
        /// Lista os certificados num diálogo com o primeiro já marcado. OK devolve o escolhido;
        /// Cancelar devolve uma coleção vazia.
        /// </summary>
        public static X509Certificate2Collection SelectFromCollection(X509Certificate2Collection certificates, string title, string message, X509SelectionFlag selectionFlag)
        {
            X509Certificate2Collection lxEscolhido = new X509Certificate2Collection();

            ListView lista = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false };
            lista.Columns.Add("Emitido para", 220);
            lista.Columns.Add("Emitido por", 160);
            lista.Columns.Add("Válido até", 90);
            foreach (X509Certificate2 certificado in certificates)
            {
                lista.Items.Add(new ListViewItem(new[] { certificado.Subject, certificado.Issuer, certificado.NotAfter.ToShortDateString() }) { Tag = certificado });
            }
            if (lista.Items.Count > 0) lista.Items[0].Selected = true;

            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            Button cancela = new Button { Text = "Cancelar", DialogResult = DialogResult.Cancel };
            FlowLayoutPanel botoes = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 35 };
            botoes.Controls.AddRange(new Control[] { cancela, ok });

            using (Form dialogo = new Form { Text = title, Width = 520, Height = 300, AcceptButton = ok, CancelButton = cancela, StartPosition = FormStartPosition.CenterScreen })
            {
                dialogo.Controls.Add(lista);
                dialogo.Controls.Add(new Label { Text = message, Dock = DockStyle.Top });
                dialogo.Controls.Add(botoes);

                if (dialogo.ShowDialog() == DialogResult.OK && lista.SelectedItems.Count > 0)
                {
                    lxEscolhido.Add((X509Certificate2)lista.SelectedItems[0].Tag);
                }
            }
            return lxEscolhido;
        }

        public static void DisplayCertificate(X509Certificate2 certificate)
        {
            MessageBox.Show(certificate.ToString(true), certificate.Subject);
        }
    }
}
