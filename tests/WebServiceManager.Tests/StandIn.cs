/*
 * Hosts a NG123ScanUpdatesServer for one test, points WebServiceManager at it, and turns the
 * manager's event-based plug-in queries into a blocking call. The constructor picks a port, builds
 * BaseUrl, starts the server on a catalog from the Data folder and sets the service URL; Dispose
 * stops the server. Plugins subscribes the given handler, runs the query, waits up to Wait and
 * unsubscribes in finally.
 */
namespace ElbeLix.Tests
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;
    using ElbeLix.StandIn;
    using Xunit;

    /// <summary>
    /// Starts the stand-in service on a free local port and waits for the manager's answers
    /// </summary>
    internal sealed class StandIn : IDisposable
    {
        /// <summary>
        /// Upper bound, thirty seconds, for every answer wait in these tests.
        /// </summary>
        internal static readonly TimeSpan Wait = TimeSpan.FromSeconds(30);
        private readonly NG123ScanUpdatesServer server;

        internal StandIn(string catalog, string filesFolder = null, string userName = null, string password = null)
        {
            int port = FreePort();
            this.BaseUrl = "http://127.0.0.1:" + port + "/";
            // The Data folder beside the test assembly holds the catalogs and, unless filesFolder
            // is given, the served files too.
            string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
            this.server = new NG123ScanUpdatesServer(port, Path.Combine(data, catalog), filesFolder ?? data, userName, password);
            this.server.Start();
            // Queries go to the .asmx path under BaseUrl, while download URLs start with BaseUrl
            // alone.
            WebServiceManager.GetWebServiceManager().SetServiceUrl(this.BaseUrl + "NG123ScanUpdates.asmx");
        }

        internal string BaseUrl { get; private set; }

        /// <summary>
        /// Gets a local port that nothing listens on
        /// </summary>
        internal static int FreePort()
        {
            // Port 0 makes the system choose a free loopback port. It is read back, then released
            // for the server to bind.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Runs a plug-in query and returns the answer of the event it subscribes to
        /// </summary>
        internal static PluginsListAvailableEventArgs Plugins(
            Action<WebServiceManager.PluginListAvailableEventHandler> subscribe,
            Action<WebServiceManager.PluginListAvailableEventHandler> unsubscribe,
            Action query)
        {
            PluginsListAvailableEventArgs answer = null;
            ManualResetEventSlim answered = new ManualResetEventSlim();
            WebServiceManager.PluginListAvailableEventHandler handler = (s, a) => { answer = a; answered.Set(); };
            subscribe(handler);
            try
            {
                query();
                // On timeout the test fails with the message "no answer" instead of returning
                // null.
                Assert.True(answered.Wait(Wait), "no answer");
            }
            finally
            {
                unsubscribe(handler);
            }

            // The handler stores the answer before calling Set, so it is in place once Wait
            // returns true.
            return answer;
        }

        public void Dispose()
        {
            this.server.Stop();
        }
    }
}
