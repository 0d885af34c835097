/*
 * Builds the trial license by passing a fixed identifier string, "demo" and TrialLength from
 * ApplicationLicenseManager to the base constructor.
 */
using QuaviTro.WebBandit.Common;
using QuaviTro.WebBandit.Models.Models;

namespace QuaviTro.WebBandit.Domain.Context.License.Validation
{
    public class WebMinerTrialLicense : WebMinerLicense
    {

        #region Constructors

        public WebMinerTrialLicense() : base("A919A12A-AFEC-4902-B6E9-38886B73CF84", "demo", ApplicationLicenseManager.TrialLength)
        {
        }

        #endregion
    }
}
