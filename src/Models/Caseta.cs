/*
 * Model for a Caseta row with a description, map coordinates, an inactive flag and Punchado
 * records loaded by cascade read.
 */
using System;
using System.Collections.Generic;

using SQLite.Net;
using SQLite.Net.Attributes;
using SQLiteNetExtensions;
using SQLiteNetExtensions.Attributes;

namespace LocalizalosApp.Models
{
    public class Caseta
    {
        public int CasetaId { get; set; }

        public string Descripcion { get; set; }

        /// <summary>
        /// Longitude and latitude are plain doubles with no range check in this class.
        /// </summary>
        public double Longitud { get; set; }

        public double Latitud { get; set; }

        /// <summary>
        /// Defaults to false, so a new Caseta counts as active until this is set.
        /// </summary>
        public Boolean Inactivo { get; set; }

        //RELACIONES
        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead)]
        public List<Punchado> Punchados { get; set; }
    }
}
