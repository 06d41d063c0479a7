/*
 * Model for an Actividad row stored with SQLite.Net, holding a description and its related
 * Punchado records.
 */
using System.Collections.Generic;

using SQLite.Net;
using SQLite.Net.Attributes;
using SQLiteNetExtensions;
using SQLiteNetExtensions.Attributes;

namespace LocalizalosApp.Models
{
    public class Actividad
    {
        /// <summary>
        /// Identifier; the cascade-read relation below fills Punchados when the activity is read
        /// with its children.
        /// </summary>
        public int ActividadId { get; set; }

        public string Descripcion { get; set; }

        //RELACIONES
        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead)]
        public List<Punchado> Punchados { get; set; }

    }
}
