/*
 * Reads and appends text files, logging failures instead of throwing them: GetContent returns null
 * when the file is missing or cannot be read, and SaveContent reports success as a bool.
 */
using System;
using System.IO;
using QuaviTro.WebBandit.Common;
using QuaviTro.WebBandit.Domain.Context.Audit;
using QuaviTro.WebBandit.Domain.Context.Logging;

namespace QuaviTro.WebBandit.Domain.Context.Storage
{
    public class FileStorageManager
    {
        public string GetContent(string filename)
        {
            try
            {
                // A missing file returns null without logging anything.
                if (File.Exists(filename))
                {
                    using (var sr = new StreamReader(filename))
                    {
                        return sr.ReadToEnd();
                    }
                }
            }
            catch (Exception ex)
            {
                Locator<EventLogManager>.Value.Add(new EventEntry(EventType.Error, ex.Message));
                Locator<DataRegistrar>.Value.SystemLog(ex.ToString());
            }

            return null;
        }

        public bool SaveContent(string filename, string data)
        {
            bool result;

            try
            {
                // Passing true opens the file in append mode, creating it if it is absent, so
                // repeated saves add to the file rather than replacing it.
                using (var sw = new StreamWriter(filename, true))
                {
                    sw.Write(data);
                }

                result = true;
            }
            catch (Exception ex)
            {
                // On failure only the event log gets an entry here, not the system log.
                result = false;
                Locator<EventLogManager>.Value.Add(new EventEntry(EventType.Error, ex.Message));
            }

            return result;
        }
    }
}
