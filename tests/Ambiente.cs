using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Desenvolvimento_Comunicacao;
using Xunit;

// As configurações são estáticas e os arquivos ficam na pasta de trabalho: um teste por vez.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Testes
{
    /// <summary>
    /// Cada teste roda numa pasta temporária própria, com os schemas copiados, e começa sem
    /// certificados escolhidos.
    /// </summary>
    public abstract class Ambiente : IDisposable
    {
        protected const string Sujeito = "CN=EMPRESA TESTE:12345678000195";
        private readonly string lcAnterior = Environment.CurrentDirectory;
        protected readonly string lcPasta = Path.Combine(Path.GetTempPath(), "testes-" + Guid.NewGuid().ToString("N"));
        protected Principal principal;

        protected Ambiente()
        {
            string lcXSD = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XSD");
            foreach (string lcArquivo in Directory.GetFiles(lcXSD, "*.xsd", SearchOption.AllDirectories))
            {
                string lcDestino = Path.Combine(lcPasta, "XSD", lcArquivo.Substring(lcXSD.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(lcDestino));
                File.Copy(lcArquivo, lcDestino);
            }
            Environment.CurrentDirectory = lcPasta;
            principal = new Principal();
            principal.LimpaCertificado(1);
            principal.LimpaCertificado(2);
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = lcAnterior;
            Directory.Delete(lcPasta, true);
        }

        /// <summary>
        /// Roda lAcao respondendo, como uma pessoa, às janelas que ela abre: a n-ésima janela recebe
        /// OK quando lAceita[n] é true, e é fechada (Cancelar) nos outros casos. Devolve, para
        /// cada janela, "título: mensagem".
        /// </summary>
        protected static List<string> Responde(Action lAcao, params bool[] lAceita)
        {
            List<string> lxJanelas = new List<string>();
            bool lFim = false;
            Thread vigia = new Thread(() =>
            {
                // Janela -> (resposta, quando foi dada). Uma janela que segue aberta um segundo
                // depois recebe a mesma resposta de novo, sem contar outra vez.
                Dictionary<Form, Tuple<bool, DateTime>> vistas = new Dictionary<Form, Tuple<bool, DateTime>>();
                while (!Volatile.Read(ref lFim))
                {
                    Thread.Sleep(100);
                    Form[] abertas;
                    try { abertas = Application.OpenForms.Cast<Form>().ToArray(); } catch (InvalidOperationException) { continue; }
                    foreach (Form janela in abertas.Where(f => f.IsHandleCreated && f.Visible))
                    {
                        if (!vistas.TryGetValue(janela, out Tuple<bool, DateTime> resposta))
                        {
                            FieldInfo texto = janela.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                            resposta = Tuple.Create(lxJanelas.Count < lAceita.Length && lAceita[lxJanelas.Count], DateTime.MinValue);
                            lxJanelas.Add(janela.Text + ": " + texto?.GetValue(janela));
                        }
                        if (DateTime.Now - resposta.Item2 < TimeSpan.FromSeconds(1)) continue;
                        vistas[janela] = Tuple.Create(resposta.Item1, DateTime.Now);
                        bool lOk = resposta.Item1;
                        try
                        {
                            janela.BeginInvoke((Action)(() =>
                            {
                                if (lOk && janela.AcceptButton != null) janela.AcceptButton.PerformClick(); else janela.Close();
                            }));
                        }
                        catch (InvalidOperationException) { } // fechou entre a lista e a resposta
                    }
                }
            });
            vigia.Start();
            try
            {
                lAcao();
            }
            finally
            {
                Volatile.Write(ref lFim, true);
                vigia.Join();
            }
            return lxJanelas;
        }
    }
}
