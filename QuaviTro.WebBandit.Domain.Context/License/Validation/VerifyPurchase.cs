/*
 * Purchase details sent back to callers, serialized with Newtonsoft.Json under snake_case keys;
 * the property and its JSON key both use the spelling "licence".
 */
using Newtonsoft.Json;

namespace QuaviTro.WebBandit.Domain.Context.License.Validation
{
    public class VerifyPurchase
    {
        [JsonProperty("item_name")]
        public string ItemName { get; set; }

        [JsonProperty("item_id")]
        public string ItemId { get; set; }

        [JsonProperty("created_at")]
        public string CreatedAt { get; set; }
        
        [JsonProperty("buyer")]
        public string Buyer { get; set; }
        
        [JsonProperty("licence")]
        public string Licence { get; set; }

    }

}
