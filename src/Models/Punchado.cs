using SQLite.Net.Attributes;

namespace LocalizalosApp.Models
{
    /// <summary>
    /// The last punch of the workday, kept as the only row: an arrival at a client site or a break.
    /// </summary>
    public class Punchado
    {
        [PrimaryKey, AutoIncrement]
        public int PunchadoId { get; set; }

        public int EmpleadoId { get; set; }

        public string ClienteId { get; set; }

        public string Nombre { get; set; }

        public int ActividadId { get; set; }

        public string Comentario { get; set; }

        public bool Break { get; set; }

        public bool EntradaJornada { get; set; }
    }
}
