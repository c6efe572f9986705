/*
 * Input describing a vehicle's condition on entry. It holds node, owner and depot from
 * BaseTransportDto, groups of one-character checks for smells and for the inside of the vehicle,
 * seal numbers and photos, product code and batch, damage counts with photos, and the unload time.
 * Photos travel inline as Base64 strings inside Photo objects.
 */
using System;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Transport.Quality.DTO
{
    public class VehicleEntryStatusDto : BaseTransportDto
    {
        /// <summary>
        /// The nested groups are reference types with no initializer, so an omitted group is null
        /// and must be checked before its flags are read.
        /// </summary>
        public OpenTheDoor OpenTheDoor { get; set; }
        public InsideTheVehicke InsideTheVehicke { get; set; }
        public string STO { get; set; }
        public string Container_number { get; set; }
        /// <summary>
        /// Each char flag is '\0' when omitted, and no attribute here limits which characters are
        /// accepted.
        /// </summary>
        public char States_of_the_stamps { get; set; }
        public string Number_of_stamps_1 { get; set; }
        public string Number_of_stamps_2 { get; set; }
        public Photo[] Photo_of_the_seals { get; set; }
        public string Product_code { get; set; }
        public string Product_batch { get; set; }
        public int Type_of_failure { get; set; }
        public int Number_of_boxes_damaged { get; set; }
        public Photo[] Breakdown_photo { get; set; }
        public int Number_of_damaged_pallets { get; set; }
        public TimeSpan Unload_the_goods { get; set; }

    }
    public class OpenTheDoor
    {
        public char Strange_smell { get; set; }
        public char Soap_scent { get; set; }
        public char Smell_of_fuel_or_solvents { get; set; }
        public char Bad_smell { get; set; }
        public char Strong_smell { get; set; }
    }

    public class InsideTheVehicke
    {
        public char Dust_or_Dirt { get; set; }
        public char Oxide { get; set; }
        public char Grease_or_oil { get; set; }
        public char Waste { get; set; }
        public char Cracks_in_the_door { get; set; }
        public char Internal_damage { get; set; }
        public char Metal_protrusions { get; set; }
    }
    public class Pests
    {
        public char Insects { get; set; }
        public char Rodents { get; set; }
        public char Birds { get; set; }
    }
    public class Photo
    {
        public int Type_photo { get; set; }
        public string Name { get; set; }
        public string Extension { get; set; }
        public string Base64 { get; set; }
        /// <summary>
        /// Non-nullable DateTime; left unset it is DateTime.MinValue.
        /// </summary>
        public DateTime CreatedDate { get; set; }
        public string User_name { get; set; }
        public DateTime ModifiedDate { get; set; }
    }
}
