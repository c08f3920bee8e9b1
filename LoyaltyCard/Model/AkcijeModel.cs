/*
 * Property bag with no JsonProperty attributes, so Newtonsoft.Json matches JSON keys to the
 * property names as written, case-insensitively when reading.
 */
using Newtonsoft.Json;

namespace LoyaltyCard.Model
{
    public class AkcijeModel
    {
        public int Id { get; set; }

        public string Title { get; set; }

        public string Link { get; set; }

        public string Price { get; set; }

        public string Regular_Price { get; set; }

        
        public string Sale_Prace { get; set; }

        public string Short_Description { get; set; }

        public string Image { get; set; }

    }

}
