/*
 * Covers WebServiceManager with no server running: a URL on a port FreePort just found unused, and
 * input the query methods reject on the spot. The closed-port query test records the order in
 * which the started, plug-in and error events arrive. The others check a bool result or the
 * message of the thrown exception.
 */
namespace ElbeLix.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using Xunit;

    /// <summary>
    /// Tests that need no server: a closed local port and rejected input
    /// </summary>
    public class WithoutServerTests
    {
        private readonly WebServiceManager manager = WebServiceManager.GetWebServiceManager();

        /// <summary>
        /// Gets the URL of a local port that nothing listens on
        /// </summary>
        private static string ClosedUrl()
        {
            // FreePort has just released this port, so nothing listens on it and the request
            // cannot connect.
            return "http://127.0.0.1:" + StandIn.FreePort() + "/NG123ScanUpdates.asmx";
        }

        [Fact]
        public void ServiceOnAClosedPortIsNotAvailable()
        {
            this.manager.TimeOut = 10;
            this.manager.SetServiceUrl(ClosedUrl());
            Assert.False(this.manager.CheckServiceAvailability());
        }

        [Fact]
        public void QueryToAClosedPortReportsStartedThenFailureThenError()
        {
            this.manager.SetServiceUrl(ClosedUrl());
            // Each handler appends under a lock because the events can arrive on a thread other
            // than the test's.
            List<string> seen = new List<string>();
            PluginsListAvailableEventArgs reply = null;
            ManualResetEventSlim errorSeen = new ManualResetEventSlim();
            WebServiceManager.WebServiceQueryStartedEventHandler started = (s, a) => { lock (seen) { seen.Add("started " + a.Status); } };
            WebServiceManager.PluginListAvailableEventHandler plugins = (s, a) => { reply = a; lock (seen) { seen.Add("plugins " + a.uRLAvailableStatus); } };
            // Only the error handler signals, since the error is expected to come last.
            WebServiceManager.OnErrorEventHandler error = (s, a) => { lock (seen) { seen.Add("error"); } errorSeen.Set(); };
            this.manager.WebServiceQueryStartedEvent += started;
            this.manager.AllPluginsListAvailableEvent += plugins;
            this.manager.ErrorEvent += error;
            try
            {
                this.manager.GetAllPlugins();
                // Only the error is awaited, so the order assertion holds only if the started and
                // plug-in events come before it.
                Assert.True(errorSeen.Wait(TimeSpan.FromSeconds(30)));
            }
            finally
            {
                this.manager.WebServiceQueryStartedEvent -= started;
                this.manager.AllPluginsListAvailableEvent -= plugins;
                this.manager.ErrorEvent -= error;
            }

            // Expected order: the query reports STARTED_QUERY, then the plug-in reply arrives as
            // FAILURE, then ErrorEvent fires.
            Assert.Equal(new[] { "started STARTED_QUERY", "plugins FAILURE", "error" }, seen);
            // The reply is set because the plug-in event came before the error. Its list is empty
            // rather than null.
            Assert.Empty(reply.PluginVersionList);
        }

        [Fact]
        public void EmptyModelOrFamilyThrowsWithTheResourceMessage()
        {
            // An empty model and an empty family both throw at once, but each with its own
            // message.
            WebServiceManagerExceptions byModel = Assert.Throws<WebServiceManagerExceptions>(() => this.manager.GetPluginListByModel(string.Empty));
            Assert.Equal("Invalid input.", byModel.Message);
            WebServiceManagerExceptions byFamily = Assert.Throws<WebServiceManagerExceptions>(() => this.manager.GetPluginListByFamily(string.Empty));
            Assert.Equal("Family is not given", byFamily.Message);
        }

        [Fact]
        public void ListDownloadWithoutASizeIsRefused()
        {
            // With a second argument of 0, DownloadList returns false even though the list holds a
            // URL.
            Assert.False(this.manager.DownloadList(new List<string> { "http://127.0.0.1/a.bin" }, 0));
        }
    }
}
