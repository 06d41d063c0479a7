using SQLite.Net.Attributes;

namespace LocalizalosApp.Models
{
    /// <summary>
    /// The single row of settings: the API's base addresses and the hour of the last arrival.
    /// </summary>
    public class Parameter
    {
        [PrimaryKey, AutoIncrement]
        public int ParameterId { get; set; }

        public string URLBase { get; set; }

        public string URLBase2 { get; set; }

        public string HourIn { get; set; }
    }
}
