/*
 * Nests a VerifyPurchase under the JSON key "verify-purchase".
 */
using Newtonsoft.Json;

namespace QuaviTro.WebBandit.Domain.Context.License.Validation
{
    public class VerifyPurchaseWrapper
    {
        [JsonProperty(("verify-purchase"))]
        public VerifyPurchase Purchase { get; set; }

    }

}
