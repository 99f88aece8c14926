using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Exemplo
{
    /// <summary>
    /// Faz a parte do programa hospedeiro: cria um Principal e, para cada linha da entrada, chama
    /// por reflexão (como a chamada tardia do COM) o método público nomeado pela primeira palavra,
    /// com o resto como argumentos. Um argumento entre aspas pode ter espaços, @arquivo passa o
    /// texto do arquivo e os parâmetros out ficam de fora.
    /// </summary>
    class Programa
    {
        [STAThread]
        static void Main()
        {
            object loPrincipal = new Desenvolvimento_Comunicacao.Principal();
            string lxLinha;

            while ((lxLinha = Console.ReadLine()) != null)
            {
                List<string> lxPalavras = Regex.Matches(lxLinha, "\"([^\"]*)\"|(\\S+)").Cast<Match>()
                    .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToList();
                if (lxPalavras.Count == 0) continue;

                try
                {
                    Chama(loPrincipal, lxPalavras[0], lxPalavras.Skip(1).Select(a => a.StartsWith("@") ? File.ReadAllText(a.Substring(1)) : a).ToList());
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Erro: " + (ex.InnerException ?? ex).Message);
                }
            }
        }

        static void Chama(object loPrincipal, string lcMetodo, List<string> lxArgumentos)
        {
            MethodInfo metodo = loPrincipal.GetType().GetMethod(lcMetodo);
            if (metodo == null) throw new MissingMethodException(lcMetodo);

            ParameterInfo[] parametros = metodo.GetParameters();
            object[] valores = new object[parametros.Length];
            int ln = 0;
            foreach (ParameterInfo p in parametros.Where(p => !p.IsOut))
            {
                if (ln >= lxArgumentos.Count) throw new ArgumentException("Falta o argumento " + p.Name);
                Type tipo = Nullable.GetUnderlyingType(p.ParameterType) ?? p.ParameterType;
                valores[p.Position] = Convert.ChangeType(lxArgumentos[ln++], tipo);
            }

            object retorno = metodo.Invoke(loPrincipal, valores);
            if (metodo.ReturnType != typeof(void)) Console.WriteLine(Texto(retorno));
            foreach (ParameterInfo p in parametros.Where(p => p.IsOut))
            {
                Console.WriteLine(p.Name + " = " + Texto(valores[p.Position]));
            }
        }

        static string Texto(object valor)
        {
            if (valor is IEnumerable lista && !(valor is string)) return string.Join(" ", lista.Cast<object>());
            return Convert.ToString(valor);
        }
    }
}
