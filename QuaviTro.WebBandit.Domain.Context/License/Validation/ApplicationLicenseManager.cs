/*
 * Keeps the application's license in the registry, paired with this machine's CPU id and first
 * active MAC address, and decides whether the program is licensed. RegisterLicense stores that
 * record and, for the trial license, also writes a separate trial record once. LoadLicense, run by
 * every instance constructor, reads the record back and accepts it only when the rebuilt machine
 * record matches. Validate checks a license before registration: the trial against the trial
 * record, a purchased license against a remote validation service.
 */
using System;
using System.IO;
using System.Net;
using QuaviTro.Framework.Security.Identification;
using QuaviTro.WebBandit.Common;
using QuaviTro.WebBandit.Domain.Context.Audit;
using QuaviTro.WebBandit.Domain.Context.Logging;
using QuaviTro.WebBandit.Domain.Context.Storage;
using QuaviTro.WebBandit.Models.Models;
using Newtonsoft.Json;

namespace QuaviTro.WebBandit.Domain.Context.License.Validation
{
    public class ApplicationLicenseManager
    {
        #region Constants

        /// <summary>
        /// Purchased and trial records sit under different subkeys with the same value name, so
        /// registering a purchased license leaves the trial record in place.
        /// </summary>
        private const string RegistryLicenseSubKey = @"Software\Classes\AppXwsdkafsdlksfmsdflsskkfldsfwerdsrn\Application";
        private const string RegistryLicenseName = "ApplicationCompany";
        private const string RegistryTrialLicenseSubKey = @"Software\Classes\AppXwsdkasdpqposdfsdlksfmsdflsskkfldsfwerdsrn\Application";
        private const string RegistryTrialLicenseName = "ApplicationCompany";
        private const string ApiKey = @"YOUR_API_KEY";

        #endregion

        #region Fields

        private static char _driveLetter;

        private readonly ComputerIdentification _identifier = new ComputerIdentification();

        #endregion

        #region Properties

        /// <summary>
        /// Set to 14 days by the static constructor, and read both by IsLicensed and by
        /// WebMinerTrialLicense's constructor.
        /// </summary>
        public static TimeSpan TrialLength { get; private set; }

        public WebMinerLicense License { get; private set; }

        /// <summary>
        /// Within this class, only RequestLicenseChange sets this, and nothing here resets it.
        /// </summary>
        public bool IsChangingLicense { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Runs before any static member is used, so WebMinerTrialLicense's read of TrialLength
        /// sees 14 days rather than zero.
        /// </summary>
        static ApplicationLicenseManager()
        {
            GetDriveLetter();
            SetTrialPeriodLength();
        }

        public ApplicationLicenseManager()
        {
            LoadLicense();
        }

        #endregion

        #region Methods

        private static void SetTrialPeriodLength()
        {
            TrialLength = TimeSpan.FromDays(14);
        }

        private static void GetDriveLetter()
        {
            if (char.IsWhiteSpace(_driveLetter) || _driveLetter == 0)
            {
                try
                {
                    // For a current directory of D:\Tools this stores 'D'. If that throws, the
                    // root from Path.GetPathRoot is tried, and 'C' is the last resort.
                    _driveLetter = Environment.CurrentDirectory.ToCharArray()[0];
                }
                catch (Exception ex)
                {
                    Locator<DataRegistrar>.Value.SystemLog(ex.ToString());
                    try
                    {
                        var directory = new FileInfo(Environment.CurrentDirectory);
                        _driveLetter = Path.GetPathRoot(directory.FullName)[0];
                    }
                    catch (Exception exception)
                    {
                        _driveLetter = 'C';
                        Locator<DataRegistrar>.Value.SystemLog(exception.ToString());
                    }
                }
            }
        }

        private void SetTrialPeriod(StoredLicense licenseDetails)
        {
            var registryStorageManager = new RegistryStorageManager();
            registryStorageManager.SaveObject(RegistryTrialLicenseSubKey, RegistryTrialLicenseName, licenseDetails, true);
        }

        public StoredLicense GetTrialPeriod()
        {
            var registryStorageManager = new RegistryStorageManager();
            // Returns null when no trial record exists; HasTrialBeenPreviouslyUsed and
            // RegisterLicense both treat null as no trial started.
            var storedLisence = registryStorageManager.GetObject<StoredLicense>(RegistryTrialLicenseSubKey, RegistryTrialLicenseName, true);
            return storedLisence;
        }

        private StoredLicense GetComputerIdentification(WebMinerLicense value)
        {
            // Pairs the license with this machine's CPU id and first active MAC address, so the
            // stored record describes the machine it was registered on.
            var validationResult = new StoredLicense
            {
                License = value,
                CpuId = _identifier.CpuId(),
                MacAddress = _identifier.GetFirstActiveMacAddress()
            };
            return validationResult;
        }

        public bool IsLicensed
        {
            get
            {
                if (License != null)
                {
                    // A trial stays licensed until Created plus TrialLength: one created at 09:00
                    // on the 1st is refused from just after 09:00 on the 15th. A non-null
                    // non-trial license is always reported as licensed here.
                    if (IsTrialLicense(License) && DateTime.Now > (License.Created + TrialLength))
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }
        }

        public bool HasTrialBeenPreviouslyUsed
        {
            get
            {
                try
                {
                    StoredLicense storedLicense = GetTrialPeriod();
                    return storedLicense != null && IsTrialLicense(storedLicense.License);
                }
                catch (Exception ex)
                {
                    Locator<EventLogManager>.Value.Add(new EventEntry(EventType.Error, ex.Message));
                    Locator<DataRegistrar>.Value.SystemLog(ex.ToString());
                    // A read error is logged and reported as false, so an unreadable trial record
                    // counts as no earlier trial.
                    return false;
                }
            }
        }

        public void LoadLicense()
        {
            // Clearing first means a missing, incomplete or mismatched record leaves the manager
            // unlicensed instead of keeping an earlier value.
            License = null;

            var registryStorageManager = new RegistryStorageManager();
            var storedLicense = registryStorageManager.GetObject<StoredLicense>(RegistryLicenseSubKey, RegistryLicenseName, true);
            if (storedLicense != null && storedLicense.License != null)
            {
                var idicator = GetComputerIdentification(storedLicense.License);
                // The stored license is accepted only when StoredLicense's == operator reports the
                // record rebuilt with this machine's details equal to the one read from the
                // registry.
                if (idicator == storedLicense)
                {
                    License = storedLicense.License;
                }
            }
        }

        public void RegisterLicense(WebMinerLicense license)
        {
            try
            {
                var validationResult = GetComputerIdentification(license);
                var registryStorageManager = new RegistryStorageManager();
                bool registered = registryStorageManager.SaveObject(RegistryLicenseSubKey, RegistryLicenseName, validationResult, true);

                // If the save reports failure, License keeps its previous value; a thrown
                // exception is logged and likewise leaves it unchanged.
                if (registered)
                {
                    License = license;
                    if (IsTrialLicense(license))
                    {
                        // The trial record is written only when none exists, so the first trial
                        // registration is the one that HasTrialBeenPreviouslyUsed later finds.
                        if (GetTrialPeriod() == null)
                        {
                            SetTrialPeriod(validationResult);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Locator<EventLogManager>.Value.Add(new EventEntry(EventType.Error, ex.Message));
                Locator<DataRegistrar>.Value.SystemLog(ex.ToString());
            }
        }

        public bool Validate(WebMinerLicense license)
        {
            bool isValid = false;
            if (IsTrialLicense(license))
            {
                // This reduces to: the trial is valid when no trial record exists or the license
                // is not expired. Each HasTrialBeenPreviouslyUsed access reads the registry again.
                isValid = (!HasTrialBeenPreviouslyUsed || (HasTrialBeenPreviouslyUsed && !license.IsExpired));
            }
            else if (!string.IsNullOrWhiteSpace(license.Buyer)
                     && !string.IsNullOrWhiteSpace(license.LicenseKey))
            {
                VerifyPurchase validationResult;
                try
                {
                    // ApiKey, buyer and license key form the path segments of the request. The
                    // response body is read as JSON into a VerifyPurchase.
                    var serviceUrl = string.Format("https://service.example/api/validatelicense/{0}/{1}/{2}", ApiKey, license.Buyer, license.LicenseKey);
                    var request = (HttpWebRequest)WebRequest.Create(serviceUrl);
                    request.ContentType = @"text/json";
                    request.Method = WebRequestMethods.Http.Get;
                    request.AllowAutoRedirect = true;

                    string data;

                    var httpWebResponse = (HttpWebResponse)request.GetResponse();
                    using (var sr = new StreamReader(httpWebResponse.GetResponseStream()))
                        data = sr.ReadToEnd();

                    validationResult = JsonConvert.DeserializeObject<VerifyPurchase>(data);
                }
                catch (Exception ex)
                {
                    validationResult = null;
                    Locator<EventLogManager>.Value.Add(new EventEntry(EventType.Error, ex.Message));
                    Locator<DataRegistrar>.Value.SystemLog(ex.ToString());
                }

                // A network or parse failure leaves validationResult null and the license invalid.
                // Otherwise the returned buyer must match ignoring case, so "Buyer01" matches
                // "BUYER01". A license with a blank buyer or key is invalid without any request.
                isValid = validationResult != null && string.Compare(validationResult.Buyer, license.Buyer, StringComparison.OrdinalIgnoreCase) == 0;
            }
            return isValid;
        }

        public void RequestLicenseChange()
        {
            IsChangingLicense = true;
        }

        public static bool IsTrialLicense(WebMinerLicense license)
        {
            // Compares with the == operator against the trial instance that Locator supplies; only
            // licenses that == reports equal to it are treated as trial.
            return license == Locator<WebMinerTrialLicense>.Value;
        }

        #endregion
    }
}
