/*
 * Describes the result of a sign-in: an access token and a refresh token, the user's id and name,
 * a tree of ownerdepots, and the node, city, plant, depot and owner currently selected.
 */
using System.Collections.Generic;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Security.Access
{
    public class LoginModel
    {
        public AccessToken accessToken { get; set; }
        public AccessToken refreshToken { get; set; }
        public int user_id { get; set; }
        public string user_name { get; set; }
        /// <summary>
        /// Nested as cities, then plants in each city, then depots in each plant, then owners in
        /// each depot.
        /// </summary>
        public List<Ownerdepot> ownerdepots { get; set; }
        public string selectedNode { get; set; }
        public int selectedCity_id { get; set; }
        public int selectedPlant_id { get; set; }
        public int selectedDepot_id { get; set; }
        public int selectedOwner_id { get; set; }
        public string selectedOwnerDescription { get; set; }
    }
}
