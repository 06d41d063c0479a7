using SQLite.Net.Attributes;

namespace LocalizalosApp.Models
{
    /// <summary>
    /// The signed-in employee, as the API returns it. Login keeps it as the only row.
    /// </summary>
    public class Empleado
    {
        [PrimaryKey]
        public int EmpleadoId { get; set; }

        public int CasetaId { get; set; }

        public bool IsRemembered { get; set; }
    }
}
