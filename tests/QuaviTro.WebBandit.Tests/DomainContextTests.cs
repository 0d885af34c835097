using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using QuaviTro.WebBandit.Domain.Context.Activity;
using QuaviTro.WebBandit.Domain.Context.Audit;
using QuaviTro.WebBandit.Domain.Context.Connection;
using QuaviTro.WebBandit.Domain.Context.Credits;
using QuaviTro.WebBandit.Domain.Context.Feedback;
using QuaviTro.WebBandit.Domain.Context.Storage;
using QuaviTro.WebBandit.Domain.Context.Updates;
using QuaviTro.WebBandit.Models.Models;
using Xunit;

namespace QuaviTro.WebBandit.Tests
{
    /// <summary>
    /// The domain context's clients against stubs/services (started by test.sh on 5080, and on 5081 serving the
    /// program's own version), and its local storage.
    /// </summary>
    public class DomainContextTests
    {
        [Fact]
        public void UpdateManager_SeesANewerRelease_AndNoneWhenTheSameVersionIsServed()
        {
            Assert.True(new UpdateManager().IsAnUpdateAvailable(out var serverVersion));
            Assert.True(serverVersion > new UpdateManager().GetApplicationVersion());

            // The updates address is read from the config file: a second application domain gets another one.
            var config = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".config");
            File.WriteAllText(config, "<configuration><appSettings><add key=\"UpdatesUrl\" value=\"http://127.0.0.1:5081\" /></appSettings></configuration>");
            var domain = NewDomain(config);
            try
            {
                domain.DoCallBack(CheckForUpdate);
                Assert.Equal(false, domain.GetData("update"));
                Assert.Equal(new UpdateManager().GetApplicationVersion().ToString(), domain.GetData("served"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        /// <summary>
        /// An application domain like the program's: its base directory ends with a separator, and its config file is the one given.
        /// </summary>
        private static AppDomain NewDomain(string configurationFile = null)
        {
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/", ConfigurationFile = configurationFile };
            return AppDomain.CreateDomain(Guid.NewGuid().ToString(), null, setup);
        }

        private static void CheckForUpdate()
        {
            AppDomain.CurrentDomain.SetData("update", new UpdateManager().IsAnUpdateAvailable(out var served));
            AppDomain.CurrentDomain.SetData("served", served.ToString());
        }

        [Fact]
        public void FeedbackTicketAndPing_AreAcceptedByTheService_AndFreeTheirConnections()
        {
            Assert.True(new FeedbackManager().SubmitTicket(new ZendeskTicketModel { Name = "Ann", RequesterEmail = "ann@example.com", Subject = "Crawler", Description = "It stops.", Type = "Problem" }));
            Assert.True(new ProxyPingManager().RegisterPingProxy(Guid.NewGuid().ToString(), "127.0.0.1", ServiceAddressManager.GetServiceUrl() + "/api/ping"));
            // Two connections per host at most: a third request waits for one of them to be freed.
            var third = Task.Run(() => new ProxyPingManager().RegisterPingProxy(Guid.NewGuid().ToString(), "127.0.0.1", ServiceAddressManager.GetServiceUrl() + "/api/ping"));
            Assert.True(third.Wait(TimeSpan.FromSeconds(10)) && third.Result);
        }

        [Fact]
        public void LocalStorageManager_LoadsWhatItSaved_PlainAndEncrypted()
        {
            var storage = new LocalStorageManager();
            var credits = new Credits { new Credit { ProductName = "Tool", Author = "Ann", ProductUrl = "http://localhost/tool" } };
            var plain = Path.GetTempFileName();
            var encrypted = Path.GetTempFileName();

            Assert.True(storage.SaveObject(plain, credits));
            Assert.True(storage.SaveObject(encrypted, credits, true));

            Assert.Contains("Tool", File.ReadAllText(plain));
            Assert.DoesNotContain("Tool", File.ReadAllText(encrypted));
            Assert.Equal("Ann", storage.GetObject<Credits>(plain).Single().Author);
            Assert.Equal("Ann", storage.GetObject<Credits>(encrypted, true).Single().Author);
            Assert.Null(storage.GetObject<Credits>(plain + ".missing"));
        }

        [Fact]
        public void CreditManager_LoadsTheCreditsBesideTheProgram()
        {
            var domain = NewDomain();
            try
            {
                domain.DoCallBack(LoadCredits);
                Assert.Contains("Abot", (string[]) domain.GetData("credits"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static void LoadCredits()
        {
            AppDomain.CurrentDomain.SetData("credits", new CreditManager().Credits.Select(credit => credit.ProductName).ToArray());
        }

        [Fact]
        public void DataRegistrar_AppendsLinesInOrderToTheLogUnderTemp()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            var temp = Environment.GetEnvironmentVariable("TEMP");
            Environment.SetEnvironmentVariable("TEMP", folder);
            try
            {
                var registrar = new DataRegistrar();
                var marks = Enumerable.Range(1, 5).Select(i => string.Format("line {0} {1}", i, Guid.NewGuid())).ToArray();
                foreach (var mark in marks) registrar.SystemLog(mark);

                // Only the size is polled: under Mono, opening the file while the registrar appends makes that append fail.
                // Each line holds the time (its length give or take 2), ": ", the mark and a newline.
                var log = Path.Combine(folder, "webminer.log");
                var least = marks.Sum(mark => DateTime.Now.ToString().Length - 2 + ": ".Length + mark.Length + Environment.NewLine.Length);
                for (var wait = 0; wait < 50 && !(File.Exists(log) && new FileInfo(log).Length >= least); wait++) Thread.Sleep(100);

                // The last append may not have closed the file yet: the read shares write access with it.
                string text;
                using (var reader = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))) text = reader.ReadToEnd();
                var lines = text.Split(new[] { Environment.NewLine }, StringSplitOptions.None).Where(line => marks.Any(line.EndsWith)).ToArray();
                Assert.Equal(marks, lines.Select(line => marks.Single(line.EndsWith)));
            }
            finally
            {
                Environment.SetEnvironmentVariable("TEMP", temp);
            }
        }
    }
}
