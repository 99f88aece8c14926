/*
 * Holds one occurrence record: integer code, description, short type and location, set through the
 * four-argument constructor or property by property.
 */
namespace Base
{
    public class Ocorrencia
    {
        public int codigo { get; set; }
        public string descricao { get; set; }
        public short tipo { get; set; }
        public string localizacao { get; set; }

        /// <summary>
        /// Starts strings as empty rather than null and numbers at zero.
        /// </summary>
        public Ocorrencia()
        {
            codigo = 0;
            descricao = "";
            tipo = 0;
            localizacao = "";
        }

        public Ocorrencia(int lnCodigo, string lxDescricao, short lnTipo, string lxLocalizacao)
        {
            codigo = lnCodigo;
            descricao = lxDescricao;
            tipo = lnTipo;
            localizacao = lxLocalizacao;
        }
    }
}
