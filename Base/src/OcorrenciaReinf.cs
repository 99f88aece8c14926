/*
 * Holds one occurrence record shaped like Ocorrencia but with a string code, so non-numeric codes
 * are kept as given.
 */
namespace Base
{
    public class OcorrenciaReinf
    {
        public string codigo { get; set; }
        public string descricao { get; set; }
        public short tipo { get; set; }
        public string localizacao { get; set; }

        /// <summary>
        /// Leaves no property null: codigo starts empty, not zero.
        /// </summary>
        public OcorrenciaReinf()
        {
            codigo = "";
            descricao = "";
            tipo = 0;
            localizacao = "";
        }

        /// <summary>
        /// Stores arguments unchanged, so a null passed here stays null.
        /// </summary>
        public OcorrenciaReinf(string lxCodigo, string lxDescricao, short lnTipo, string lxlocalizacao)
        {
            codigo = lxCodigo;
            descricao = lxDescricao;
            tipo = lnTipo;
            localizacao = lxlocalizacao;
        }
    }
}
