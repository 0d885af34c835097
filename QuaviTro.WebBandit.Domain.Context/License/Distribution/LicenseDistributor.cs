/*
 * Checks, issues and revokes activation keys through the activation-keys repository, gating each
 * licensing call on an API key lookup. ValidateLicense accepts an active key when the current time
 * falls inside its upgrade window, or else when the current version was released inside that
 * window, and fills a purchase record only on success. IssueLicense needs an active API key before
 * the repository issues anything. The transaction methods let callers detect and record
 * transactions that were already handled.
 */
using System;
using System.Linq;
using QuaviTro.WebBandit.Repository;
using QuaviTro.WebBandit.Domain.Context.License.Validation;
using QuaviTro.WebBandit.Domain.Context.Version;
using QuaviTro.WebBandit.Entities;

namespace QuaviTro.WebBandit.Domain.Context.License.Distribution
{
    public class LicenseDistributor
    {
        private readonly ActivationKeysRepository _repository;
        private readonly VersionManager _versionManager;

        public LicenseDistributor(ActivationKeysRepository repository, VersionManager versionManager)
        {
            _repository = repository;
            _versionManager = versionManager;
        }

        /// <summary>
        /// Returns true exactly when verifyPurchase is filled; an unknown API key, a missing or
        /// inactive activation key, or a failed date and version check all leave it null.
        /// </summary>
        public bool ValidateLicense(string apiKey, string customerName, Guid licenseKey, out VerifyPurchase verifyPurchase)
        {
            verifyPurchase = null;

            if (_repository.GetApiKey(apiKey) != null)
            {
                var key = _repository.GetActivationKey(customerName, licenseKey);

                if (key != null && key.Active)
                {
                    // Both bounds are inclusive and compared against local time, which is read
                    // twice.
                    bool activation = DateTime.Now >= key.UpgradeFrom && DateTime.Now <= key.UpgradeTo;

                    if (!activation)
                    {
                        // A key whose window has ended still activates if the version now current
                        // appears among the versions released between UpgradeFrom and UpgradeTo.
                        var versions = _versionManager.GetVersionsReleased(key.UpgradeFrom, key.UpgradeTo);

                        if (versions != null && versions.Length > 0)
                        {
                            var current = _versionManager.GetCurrentVersion();

                            activation = versions.Any(v => v == current);
                        }

                    }

                    if (activation)
                    {
                        // CreatedAt uses the current culture's long date format.
                        verifyPurchase = new VerifyPurchase
                        {
                            Buyer = key.Name,
                            CreatedAt = key.IssueDate.ToLongDateString(),
                            ItemId = "Web Miner",
                            ItemName = "Web Miner",
                            Licence = "Standard License"
                        };
                    }

                }

            }


            return (verifyPurchase != null);
        }

        /// <summary>
        /// Returns false with a null key when the API key is unknown or inactive; otherwise both
        /// the result and the key come from the repository.
        /// </summary>
        public bool IssueLicense(string name, string email, string apiKey, DateTime issueDate, Guid key, string transactionId, string referenceNumber, DateTime upgradeFrom, DateTime upgradeTo, out ActivationKey activationKey)
        {
            bool ret = false;

            activationKey = null;
            
            var api = _repository.GetApiKey(apiKey);
            
            if (api != null && api.Active)
            {
                ret = _repository.IssueActivationKey(apiKey, email, issueDate, name, key, transactionId, referenceNumber, upgradeFrom, upgradeTo, out activationKey);
            }

            return ret;

        }

        public void DeactivateLicense(string transactionId)
        {
            _repository.DeactivateActivationKey(transactionId);
        }

        public bool TransactionAlreadyProcessed(string transactionId)
        {
            var actKey = _repository.GetLicenseForTransaction(transactionId);

            // True only when a record is found and its TransactionId equals the given id ignoring
            // case.
            return actKey != null && String.Compare(transactionId, actKey.TransactionId, StringComparison.OrdinalIgnoreCase) == 0;

        }

        public void RecordTransaction(Transaction transaction)
        {
            _repository.SaveTransaction(transaction);
        }


    }
}
