/*
 * Runs each public query of WebServiceManager against a NG123ScanUpdatesServer that StandIn starts
 * on catalog.xml. Most queries answer through events, so a test subscribes a handler, starts the
 * query and blocks until the handler signals or StandIn.Wait runs out. It then unsubscribes in a
 * finally block and checks the captured arguments. Plug-in queries share StandIn.Plugins,
 * languages use AskLanguages, and the manifest test writes the same pattern out inline. TimeOut,
 * credentials and logging are changed on the manager itself. Of these, only logging is switched
 * back off here.
 */
namespace ElbeLix.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using MeltaLor;
    using NGSolutionGlobals;
    using Xunit;

    /// <summary>
    /// Each query job against the stand-in service, as an application calls it
    /// </summary>
    public class QueryTests
    {
        private readonly WebServiceManager manager = WebServiceManager.GetWebServiceManager();

        /// <summary>
        /// Sorting by name keeps the tests independent of reply order. A reply of Reader then Core
        /// becomes {"Core", "Reader"}.
        /// </summary>
        private static string[] Names(PluginsListAvailableEventArgs answer)
        {
            return answer.PluginVersionList.Select(p => p.Name).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void RunningServiceIsAvailable()
        {
            using (new StandIn("catalog.xml"))
            {
                // TimeOut is left at this value after the test.
                this.manager.TimeOut = 10;
                // CheckServiceAvailability returns its answer directly as a bool, so no event wait
                // is needed.
                Assert.True(this.manager.CheckServiceAvailability());
            }
        }

        [Fact]
        public void PluginsForAModel()
        {
            using (new StandIn("catalog.xml"))
            {
                PluginsListAvailableEventArgs answer = StandIn.Plugins(h => this.manager.PluginListByModelAvailableEvent += h, h => this.manager.PluginListByModelAvailableEvent -= h, () => this.manager.GetPluginListByModel("M1"));
                Assert.Equal(WebServiceQueryStatus.AVAILABLE, answer.uRLAvailableStatus);
                // Model M1 gives two plug-ins; the next test narrows M1 by firmware 3.0 down to
                // Core alone.
                Assert.Equal(new[] { "Core", "Reader" }, Names(answer));
            }
        }

        [Fact]
        public void PluginsForAModelAndFirmware()
        {
            using (new StandIn("catalog.xml"))
            {
                PluginsListAvailableEventArgs answer = StandIn.Plugins(h => this.manager.PluginListByModelandFirmwareVersionAvailableEvent += h, h => this.manager.PluginListByModelandFirmwareVersionAvailableEvent -= h, () => this.manager.GetPluginListByModelandFirmwareVersion("M1", "3.0"));
                Assert.Equal(WebServiceQueryStatus.AVAILABLE, answer.uRLAvailableStatus);
                Assert.Equal(new[] { "Core" }, Names(answer));
            }
        }

        [Fact]
        public void PluginsOfAFamilyCarryTheirFields()
        {
            // The StandIn is kept in a variable because the expected download URL is built from
            // its BaseUrl.
            using (StandIn service = new StandIn("catalog.xml"))
            {
                PluginsListAvailableEventArgs answer = StandIn.Plugins(h => this.manager.PluginListByFamilyAvailableEvent += h, h => this.manager.PluginListByFamilyAvailableEvent -= h, () => this.manager.GetPluginListByFamily("F2"));
                Assert.Equal(WebServiceQueryStatus.AVAILABLE, answer.uRLAvailableStatus);
                ScannerPlugInVersion plugin = Assert.Single(answer.PluginVersionList);
                Assert.Equal("Calibration", plugin.Name);
                Assert.Equal("1.0", plugin.Revision);
                Assert.Equal(8, plugin.Build);
                Assert.Equal(GlobalEnumerations.NGPluginTypes.CUSTOM, plugin.Type);
                Assert.Equal("F2", plugin.Family);
                Assert.Equal("1.2", plugin.Firmware);
                Assert.Equal(3000, plugin.Size);
                Assert.Equal(2.5, plugin.SchemaVersion);
                // The download URL is BaseUrl plus the file name, so it follows the port picked
                // for this run.
                Assert.Equal(service.BaseUrl + "calibration.plg", plugin.DownloadURL);
            }
        }

        [Fact]
        public void AllPlugins()
        {
            using (new StandIn("catalog.xml"))
            {
                PluginsListAvailableEventArgs answer = StandIn.Plugins(h => this.manager.AllPluginsListAvailableEvent += h, h => this.manager.AllPluginsListAvailableEvent -= h, () => this.manager.GetAllPlugins());
                Assert.Equal(WebServiceQueryStatus.AVAILABLE, answer.uRLAvailableStatus);
                // The two plug-ins of model M1 plus F2's Calibration make up all three.
                Assert.Equal(new[] { "Calibration", "Core", "Reader" }, Names(answer));
            }
        }

        [Fact]
        public void Languages()
        {
            using (new StandIn("catalog.xml"))
            {
                LanguageListAvailableEventArgs answer = this.AskLanguages();
                // The language arguments carry their status in Status, not uRLAvailableStatus as
                // the plug-in arguments do.
                Assert.Equal(WebServiceQueryStatus.AVAILABLE, answer.Status);
                Assert.Equal(new Dictionary<string, string> { { "en", "English" }, { "de", "Deutsch" } }, answer.LanguageList);
            }
        }

        [Fact]
        public void AppUpdateManifestUrl()
        {
            using (StandIn service = new StandIn("catalog.xml"))
            {
                URLAvailableEventArgs answer = null;
                ManualResetEventSlim answered = new ManualResetEventSlim();
                WebServiceManager.URLAvailableEventHandler handler = (s, a) => { answer = a; answered.Set(); };
                this.manager.AppUpdateManifestURLAvailableEvent += handler;
                try
                {
                    this.manager.GetAppUpdateManifestFileURL();
                    // Wait returns false on timeout, so a query that never answers fails the test
                    // instead of hanging it.
                    Assert.True(answered.Wait(StandIn.Wait));
                }
                finally
                {
                    // Unsubscribing in finally keeps a timed-out or failed wait from leaving this
                    // handler attached to the manager.
                    this.manager.AppUpdateManifestURLAvailableEvent -= handler;
                }

                Assert.Equal(WebServiceQueryStatus.AVAILABLE, answer.URLAvailableStatus);
                Assert.Equal(service.BaseUrl + "manifest.xml", answer.AvailableURL);
            }
        }

        [Fact]
        public void LogInIsNeededWhereTheServiceAsksForIt()
        {
            // This server expects the user name scan and the password secret.
            using (new StandIn("catalog.xml", null, "scan", "secret"))
            {
                // No other test logs in, so the first query goes without credentials.
                List<string> seen = new List<string>();
                // The list is locked because the handler and the test thread both touch it.
                WebServiceManager.OnErrorEventHandler error = (s, a) => { lock (seen) { seen.Add("error"); } };
                this.manager.ErrorEvent += error;
                try
                {
                    PluginsListAvailableEventArgs refused = StandIn.Plugins(h => this.manager.AllPluginsListAvailableEvent += h, h => this.manager.AllPluginsListAvailableEvent -= h, () => this.manager.GetAllPlugins());
                    // Without credentials the plug-in event reports FAILURE. ErrorEvent can come
                    // after it, so the next line waits for it.
                    Assert.Equal(WebServiceQueryStatus.FAILURE, refused.uRLAvailableStatus);
                    // SpinUntil returns false on timeout without failing; the assertion below
                    // catches a missing error.
                    SpinWait.SpinUntil(() => seen.Count > 0, StandIn.Wait);
                    Assert.Equal(new[] { "error" }, seen);

                    // Once the matching credentials are given, the same query returns all three
                    // plug-ins.
                    this.manager.AuthenticateServer("scan", "secret");
                    PluginsListAvailableEventArgs answered = StandIn.Plugins(h => this.manager.AllPluginsListAvailableEvent += h, h => this.manager.AllPluginsListAvailableEvent -= h, () => this.manager.GetAllPlugins());
                    Assert.Equal(WebServiceQueryStatus.AVAILABLE, answered.uRLAvailableStatus);
                    Assert.Equal(3, answered.PluginVersionList.Count);
                }
                finally
                {
                    this.manager.ErrorEvent -= error;
                }
            }
        }

        [Fact]
        public void LogFileGetsTheLinesOfAQuery()
        {
            // A new GUID folder each run keeps an older log from satisfying the Contains checks.
            string folder = Path.Combine(Path.GetTempPath(), "WebServiceManagerTests", Guid.NewGuid().ToString("N"));
            using (new StandIn("catalog.xml"))
            {
                // Logging is enabled before the folder is set, and the test expects a "Log
                // Files:Set" line in the file.
                this.manager.LogEnabled = true;
                this.manager.LogFilesFolder = folder;
                try
                {
                    this.AskLanguages();
                }
                finally
                {
                    // Turned off in finally so later tests do not write to this folder.
                    this.manager.LogEnabled = false;
                }
            }

            // The event's own line follows its handlers, after logging was turned off again.
            string log = File.ReadAllText(Path.Combine(folder, "WebServiceManagerLogFile.txt"));
            // Only the text after "]: " is matched, so whatever precedes it on each line goes
            // unchecked.
            Assert.Contains("]: Log Files:Set", log);
            Assert.Contains("]: Get Language List:Thread to call web service method was created", log);
        }

        /// <summary>
        /// Follows StandIn.Plugins for the language event, whose handler type differs, so Plugins
        /// cannot be reused.
        /// </summary>
        private LanguageListAvailableEventArgs AskLanguages()
        {
            LanguageListAvailableEventArgs answer = null;
            ManualResetEventSlim answered = new ManualResetEventSlim();
            WebServiceManager.LanguageListAvailableEventHandler handler = (s, a) => { answer = a; answered.Set(); };
            this.manager.LanguageListAvailableEvent += handler;
            try
            {
                this.manager.GetLanguageList();
                Assert.True(answered.Wait(StandIn.Wait));
            }
            finally
            {
                this.manager.LanguageListAvailableEvent -= handler;
            }

            // The answer is set before the signal, so it is filled in whenever Wait succeeded
            // above.
            return answer;
        }
    }
}
