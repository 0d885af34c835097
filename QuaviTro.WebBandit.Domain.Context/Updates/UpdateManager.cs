/*
 * Decides whether a newer release exists by fetching a version record as JSON from the updates
 * service and comparing it with the executing assembly's version. IsAnUpdateAvailable calls
 * GetLatestVersionViaProxy, then GetApplicationVersion. Errors are logged as Error EventEntry
 * items and through DataRegistrar.SystemLog, and become a false or null result.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using QuaviTro.WebBandit.Common;
using QuaviTro.WebBandit.Domain.Context.Audit;
using QuaviTro.WebBandit.Domain.Context.Connection;
using QuaviTro.WebBandit.Domain.Context.Logging;
using QuaviTro.WebBandit.Entities;
using Newtonsoft.Json;
using VersionLib = QuaviTro.WebBandit.Entities.Version;
namespace QuaviTro.WebBandit.Domain.Context.Updates {
    public class UpdateManager {
        public bool IsAnUpdateAvailable( out VersionLib serverVersion ) {
            var hasUpdate = false;
            VersionLib applicationVersion = null;

            try {
                serverVersion = GetLatestVersionViaProxy();
                applicationVersion = GetApplicationVersion();

                // A null version on either side yields false. A failed server request returns null
                // rather than throwing, so it means no update is reported.
                hasUpdate = serverVersion != null && applicationVersion != null && serverVersion > applicationVersion;
            }
            catch( Exception ex ) {
                Locator<EventLogManager>.Value.Add( new EventEntry( EventType.Error, "There was a problem while checking for updates." ) );
                Locator<DataRegistrar>.Value.SystemLog( ex.ToString() );
                // The out parameter must be assigned on every path. If the exception arose before
                // GetApplicationVersion ran, this assigns null.
                serverVersion = applicationVersion;
            }

            return hasUpdate;
        }

        public VersionLib GetApplicationVersion() {
            var assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version;
            return new VersionLib {
                                      Major = assemblyVersion.Major,
                                      Minor = assemblyVersion.Minor,
                                      BuildCounter = assemblyVersion.Build,
                                      Revision = assemblyVersion.Revision
                                  };
        }

        public VersionLib GetLatestVersionViaProxy() {
            VersionLib serverVersion;
            try {
                HttpWebResponse response;
                // The endpoint path is appended to the base URL from
                // ServiceAddressManager.GetUpdatesUrl(). The response body is read whole and
                // deserialized with Json.NET.
                var request = (HttpWebRequest)WebRequest.Create( ServiceAddressManager.GetUpdatesUrl() + "/api/version-info" );
                request.ContentType = "text/json";
                request.Method = "GET";
                request.AllowAutoRedirect = true;

                string result;
                response = (HttpWebResponse)request.GetResponse();
                using( var stream = new StreamReader( response.GetResponseStream() ) ) {
                    result = stream.ReadToEnd();
                }

                serverVersion = JsonConvert.DeserializeObject<VersionLib>( result );
            }
            catch( Exception ex ) {
                serverVersion = null;
                Locator<EventLogManager>.Value.Add( new EventEntry( EventType.Error, ex.Message ) );
                Locator<DataRegistrar>.Value.SystemLog( ex.ToString() );
            }

            return serverVersion;
        }
    }
}
