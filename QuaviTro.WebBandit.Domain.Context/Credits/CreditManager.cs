/*
 * Loads the credits list from data\credits.xml under the application's base directory as soon as
 * an instance is built. It uses LocalStorageManager to deserialize the file into a Credits list,
 * and failures are logged instead of thrown.
 */
using System;
using System.Collections.Generic;
using QuaviTro.WebBandit.Common;
using QuaviTro.WebBandit.Domain.Context.Audit;
using QuaviTro.WebBandit.Domain.Context.Logging;
using QuaviTro.WebBandit.Domain.Context.Storage;

namespace QuaviTro.WebBandit.Domain.Context.Credits
{
    public class CreditManager
    {
        #region Properties

        public IEnumerable<Credit> Credits { get; private set; }

        #endregion

        #region Constructors

        public CreditManager()
        {
            // BaseDirectory normally ends with a path separator, which is why the format puts none
            // before data.
            var filePath = string.Format(@"{0}data\credits.xml", AppDomain.CurrentDomain.BaseDirectory);
            InternalLoadCredits(filePath);
        }

        #endregion

        #region Methods

        private void InternalLoadCredits(string creditsPath)
        {
            try
            {
                var storage = new LocalStorageManager();
                Credits = storage.GetObject<Credits>(creditsPath, false);
            }
            catch (Exception e)
            {
                // A missing or unreadable file is logged as a warning and leaves Credits null, so
                // readers must handle null.
                Locator<EventLogManager>.Value.Add(new EventEntry(EventType.Warning, e.Message));
                Locator<DataRegistrar>.Value.SystemLog(e.ToString());
            }
        }

        #endregion
    }
}
