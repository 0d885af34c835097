using System;
using System.ComponentModel;
using QuaviTro.WebBandit.Common;
using QuaviTro.WebBandit.Domain.Context.License.Validation;

namespace QuaviTro.WebBandit.UI.Core
{
    /// <summary>
    /// The licence provider of MainWindow: it grants a licence only while the licence manager holds
    /// a licence in force (a bought one, or a trial that has not run out). SoftwareActivation asks
    /// it through LicenseManager.IsValid.
    /// </summary>
    public class WebMinerLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// Returns the licence in force, or null (or throws a LicenseException when exceptions are
        /// allowed) when there is none.
        /// </summary>
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            var licenseManager = Locator<ApplicationLicenseManager>.Value;
            if (licenseManager.IsLicensed)
            {
                return new WebMinerComponentLicense(licenseManager.License.LicenseKey);
            }

            if (allowExceptions)
            {
                throw new LicenseException(type, instance, "Web Miner has no licence in force on this computer.");
            }

            return null;
        }

        #region Nested type: WebMinerComponentLicense

        /// <summary>
        /// The granted licence, named by its key.
        /// </summary>
        private class WebMinerComponentLicense : License
        {
            private readonly string _licenseKey;

            public WebMinerComponentLicense(string licenseKey)
            {
                _licenseKey = licenseKey;
            }

            public override string LicenseKey
            {
                get { return _licenseKey; }
            }

            public override void Dispose()
            {
            }
        }

        #endregion
    }
}
