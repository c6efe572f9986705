using System.Collections.Generic;
namespace Dalvodex.Api.Entity.Common.Models.Entities.Security.Access
{
    /// <summary>
    /// Sign-in result. The owner-depot tree nests city, then plant, then depot, then owner.
    /// </summary>
    public class SiginModel
    {
        public List<Ownerdepot> ownerdepots { get; set; }
        public int user_id { get; set; }
    }

    // Modelo de propietario
    public class Owner
    {
        // Id y descripcion del propietario
        public int owner_id { get; set; }
        /// <summary>
        /// Lists are never initialized here and are null until assigned.
        /// </summary>
        public string owner_name { get; set; }
    }

    // Modelo del almacen del propietario
    public class Ownerdepot
    {
        // Id y descripcion de la ciudad del almacen del propietario
        public int city_id { get; set; }
        public string city_name { get; set; }
        // Lista de plantas
        public List<Plant> plants { get; set; }
    }

    /// <summary>
    /// Plant within a city, holding its depots.
    /// </summary>
    public class Plant
    {
        // Id y descripcion de la planta
        public int plant_id { get; set; }
        public string plant_name { get; set; }
        // Lista de almacenes
        public List<Depot> depots { get; set; }

    }

    /// <summary>
    /// Depot within a plant, holding the owners allowed there.
    /// </summary>
    public class Depot
    {
        // Id y descripcion del almacen
        public int depot_id { get; set; }
        public string depot_name { get; set; }
        // Lista de propietarios
        public List<Owner> owners { get; set; }
    }
}
