/*
 * Writes log text to a webminer.log file in the folder named by the TEMP environment variable,
 * without making the caller wait. SystemLog hands the write to a PipelineScheduler, and the queued
 * action formats a timestamped line and passes it to FileStorageManager.
 */
using System;
using QuaviTro.Pipeline;
using QuaviTro.WebBandit.Common;
using QuaviTro.WebBandit.Domain.Context.Logging;
using QuaviTro.WebBandit.Domain.Context.Storage;

namespace QuaviTro.WebBandit.Domain.Context.Audit
{
    public class DataRegistrar
    {
        #region Fields

        private readonly PipelineScheduler _scheduler;
        private readonly FileStorageManager _storageManager = new FileStorageManager();

        #endregion

        #region Constructors

        public DataRegistrar()
        {
            _scheduler = new PipelineScheduler(1);
        }

        #endregion


        #region Methods

        public void SystemLog(string message)
        {
            // The closure captures message, so each queued action writes the text it was given.
            _scheduler.Push(() => { SystemLogAction(message); });
        }

        private void SystemLogAction(string message)
        {
            try
            {
                var path = Environment.GetEnvironmentVariable("TEMP");
                // When TEMP is unset or blank, the message is dropped without any warning.
                if (!string.IsNullOrWhiteSpace(path))
                {
                    var filePath = string.Format("{0}\\webminer.log", path);
                    _storageManager.SaveContent(filePath, FormatLogMessage(message));
                }
            }
            catch (Exception)
            {
                // EventLogManager.Add also forwards this warning text to SystemLog.
                Locator<EventLogManager>.Value.Add(new EventEntry(EventType.Warning, "Unable to save error log."));
            }
        }

        private string FormatLogMessage(string message)
        {
            // Produces "timestamp: message" followed by a newline, with the timestamp in local
            // time and the current culture's default format.
            return string.Format("{0}: {1}{2}", DateTime.Now, message, Environment.NewLine);
        }

        #endregion
    }
}
