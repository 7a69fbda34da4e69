/*
 * Runs the plug-in web service from the command line: Main checks the arguments, configures the
 * singleton WebServiceManager (timeout, service URL, download and log folders, optional
 * credentials), attaches handlers, checks availability, then asks six queries and one list
 * download in turn. Each query goes through Ask, which starts it and blocks on the shared Answered
 * event until the matching handler prints the answer and sets it, or 60 seconds pass. The handler
 * for the full plug-in list also stores every download URL, so GetAllPlugins must be asked before
 * DownloadList, which fetches those URLs into TempDownloadFolder.
 */
namespace ElbeLix.Example
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using MeltaLor;

    /// <summary>
    /// Sets up the WebServiceManager as an application does, asks the service each query and
    /// downloads the plug-ins it lists
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Shared by Ask and every answer handler: a handler sets it once its answer is printed,
        /// and being auto-reset it releases one WaitOne and closes again for the next query.
        /// </summary>
        private static readonly AutoResetEvent Answered = new AutoResetEvent(false);
        /// <summary>
        /// Filled only by the full-list handler; if that answer never comes, DownloadList is given
        /// this empty list.
        /// </summary>
        private static List<string> downloadUrls = new List<string>();

        /// <summary>
        /// Example serviceUrl model firmware family [userName password]
        /// </summary>
        public static int Main(string[] args)
        {
            // Four arguments run without credentials, six with them; for example five arguments
            // print the usage and return 2.
            if (args.Length != 4 && args.Length != 6)
            {
                Console.Error.WriteLine("usage: Example serviceUrl model firmware family [userName password]");
                return 2;
            }

            // One folder under the temp path holds both the downloads and the log files.
            string folder = Path.Combine(Path.GetTempPath(), "WebServiceManagerExample");
            WebServiceManager webservice = WebServiceManager.GetWebServiceManager();
            webservice.TimeOut = 60;
            webservice.SetServiceUrl(args[0]);
            webservice.TempDownloadFolder = Path.Combine(folder, "Download");
            webservice.LogEnabled = true;
            webservice.LogFilesFolder = Path.Combine(folder, "LogFiles");
            // Credentials are only given when both a user name and a password were passed.
            if (args.Length == 6)
            {
                webservice.AuthenticateServer(args[4], args[5]);
            }

            // This handler does not set Answered, so a query that only reports an error leaves Ask
            // waiting until its 60 seconds run out.
            webservice.ErrorEvent += (s, a) => Console.WriteLine("  error: " + a.errorMessage);
            // The lambdas capture args, so each title names the model, firmware or family that was
            // asked for.
            webservice.PluginListByModelAvailableEvent += (s, a) => PrintPlugins("Plug-ins for model " + args[1], a);
            webservice.PluginListByModelandFirmwareVersionAvailableEvent += (s, a) => PrintPlugins("Plug-ins for model " + args[1] + " and firmware " + args[2], a);
            webservice.PluginListByFamilyAvailableEvent += (s, a) => PrintPlugins("Plug-ins of family " + args[3], a);
            webservice.AllPluginsListAvailableEvent += (s, a) =>
            {
                // Replaces the list with the URLs in the service's order; Main reads it after
                // GetAllPlugins was answered.
                downloadUrls = a.PluginVersionList.Select(p => p.DownloadURL).ToList();
                PrintPlugins("All plug-ins", a);
            };
            webservice.LanguageListAvailableEvent += (s, a) =>
            {
                Console.WriteLine("Languages: " + a.Status);
                foreach (KeyValuePair<string, string> language in a.LanguageList)
                {
                    Console.WriteLine("  " + language.Key + " " + language.Value);
                }

                Answered.Set();
            };
            webservice.AppUpdateManifestURLAvailableEvent += (s, a) =>
            {
                Console.WriteLine("App-update manifest URL: " + a.URLAvailableStatus + " " + a.AvailableURL);
                Answered.Set();
            };
            // Progress lines do not set Answered; only the list events end the wait for a
            // download.
            webservice.DownloadListProgressEvent += (s, a) => Console.WriteLine("  progress " + a.downloadListProgressprogressCount + "% (" + a.DownloadCompleted + " of " + a.PackageSize + " bytes)");
            webservice.DownLoadListEvent += (s, a) =>
            {
                Console.WriteLine("Download: " + a.downloadListStatus + (a.InvalidUrls.Count > 0 ? ", invalid: " + string.Join(" ", a.InvalidUrls) : string.Empty));
                // START comes as the download begins; waking Ask here would let Main list the
                // folder before any file is written, so only END, CANCELED or FAILURE end the
                // wait.
                if (a.downloadListStatus != DownloadStage.START)
                {
                    Answered.Set();
                }
            };

            // Checked before any query; an unavailable service ends the run with exit code 1 and
            // nothing asked.
            bool available = webservice.CheckServiceAvailability();
            Console.WriteLine("Service available: " + available);
            if (!available)
            {
                return 1;
            }

            // The queries run strictly one after another, each waiting for its own answer, so
            // their output does not interleave.
            Ask(() => webservice.GetPluginListByModel(args[1]));
            Ask(() => webservice.GetPluginListByModelandFirmwareVersion(args[1], args[2]));
            Ask(() => webservice.GetPluginListByFamily(args[3]));
            Ask(() => webservice.GetAllPlugins());
            Ask(() => webservice.GetLanguageList());
            Ask(() => webservice.GetAppUpdateManifestFileURL());
            // downloadUrls now holds what the full-list answer gave.
            Console.WriteLine("Downloading " + downloadUrls.Count + " plug-ins into " + webservice.TempDownloadFolder);
            Ask(() => webservice.DownloadList(downloadUrls));
            // Sorted by path so the listing comes out in the same order on every run.
            foreach (string file in Directory.GetFiles(webservice.TempDownloadFolder).OrderBy(f => f))
            {
                Console.WriteLine("  " + Path.GetFileName(file) + " " + new FileInfo(file).Length + " bytes");
            }

            return 0;
        }

        /// <summary>
        /// Starts a query and waits for its answer
        /// </summary>
        private static void Ask(Action query)
        {
            // If the query raises its event before returning, Answered is already set and WaitOne
            // returns at once; otherwise it blocks until the handler runs.
            query();
            if (!Answered.WaitOne(TimeSpan.FromSeconds(60)))
            {
                // A missing answer is only reported; Main goes on to the next query.
                Console.WriteLine("  no answer");
            }
        }

        /// <summary>
        /// Shared by the four plug-in list handlers: prints the status and one line per plug-in,
        /// then releases the waiting Ask.
        /// </summary>
        private static void PrintPlugins(string title, PluginsListAvailableEventArgs a)
        {
            Console.WriteLine(title + ": " + a.uRLAvailableStatus);
            foreach (ScannerPlugInVersion plugin in a.PluginVersionList)
            {
                Console.WriteLine("  " + plugin.Name + " " + plugin.Revision + " build " + plugin.Build + " " + plugin.Type + " family " + plugin.Family + " firmware " + plugin.Firmware + " " + plugin.Size + " bytes " + plugin.DownloadURL);
            }

            Answered.Set();
        }
    }
}
