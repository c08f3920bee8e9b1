/*
 * Maps a JSON object onto typed properties with Newtonsoft.Json, where each JsonProperty names the
 * snake_case key that is read or written.
 */
using Newtonsoft.Json;

namespace LoyaltyCard.Model
{
    public class AkcijaProduct
    {
        /// <summary>
        /// If the key is absent this int stays 0; a non-numeric value makes deserialization throw.
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("link")]
        public string Link { get; set; }

        /// <summary>
        /// All three price fields are strings, so they are kept exactly as sent, with no parsing.
        /// </summary>
        [JsonProperty("price")]
        public string Price { get; set; }

        [JsonProperty("regular_price")]
        public string RegularPrice { get; set; }

        [JsonProperty("sale_price")]
        public string SalePrice { get; set; }

        [JsonProperty("short_description")]
        public string ShortDescription { get; set; }

        [JsonProperty("image")]
        public string Image { get; set; }
    }

}
