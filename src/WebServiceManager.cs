using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using System.Timers;

namespace ElbeLix
{
    /*
     * Use this Class to use the services
     * To create a Webservicemanager use the below code snippet

     Webservice = WebServiceManager.GetWebServiceManager();
     Webservice.TimeOut = 60; //Set the timeout time in seconds
     Webservice.SetServiceUrl(URL) //Set the URL from Common Config
     Webservice.TempDownloadFolder = @"D:\temp";
     Webservice.LogEnabled = true;
     Webservice.LogFilesFolder = @"E:\Temp\LogFiles\";
     if (credentialsAvailable)  //Ckeck if Credentials availabe for this URL
     {
         Webservice.AuthenticateServer(userName, password); //Authenticate The Url with the given username and password
     }

    */
    /// <summary>
    /// Main class of WebServiceManager which has all the Plug-ins related methods
    /// </summary>
    public partial class WebServiceManager
    {
        #region Private Variables
        /// <summary>
        /// Holds the download folder path; the empty default is kept until TempDownloadFolder is
        /// assigned, and the LogFilesFolder setter assigns it as well.
        /// </summary>
        private string _tempDownloadFolder = String.Empty; // this represent the PackageChk path
        /// <summary>
        /// Seconds that CheckServiceAvailability waits; it is multiplied by 1000 for the timer, so
        /// 60 becomes 60000 ms.
        /// </summary>
        private int _timeout = 60;
        bool _isServiceAvailable = false;
        bool _isServiceAvailableStatusChanged = false;
        bool _logEnabled = false;
        string _logFilesFolder = string.Empty;
        /// <summary>
        /// Set by the timer thread and polled by the caller of CheckServiceAvailability; it is
        /// reset at the start of each check.
        /// </summary>
        bool _timerElapsed = false;
        #endregion
        #region Internal Members
        internal string Url = String.Empty;
        /// <summary>
        /// Represent whether the operation was aborted
        /// </summary>
        public bool IsAborted = false;
        /// <summary>
        /// Passed unchanged into every query-started event; nothing shown here assigns it, so each
        /// query reports the same key until it is set elsewhere.
        /// </summary>
        internal int ThreadKey;
        #endregion
        #region Private Members
        /// <summary>
        /// Lazily created single instance returned by GetWebServiceManager.
        /// </summary>
        static WebServiceManager _instance;

        /// <summary>
        /// Private so that instances can only be obtained through GetWebServiceManager.
        /// </summary>
        private WebServiceManager()
        {
            _isServiceAvailable = false;
        }

        #endregion
        #region Public Static methods
        /// <summary>
        /// Gets the singleton instance of the web service manager
        /// </summary>
        /// <returns>Web service manager</returns>
        public static WebServiceManager GetWebServiceManager()
        {
            // The null check and the assignment are not locked, so two threads calling this at the
            // same time for the first time can each build their own instance.
            if (_instance == null)
            {
                _instance = new WebServiceManager();
                return _instance;
            }
            return _instance;
        }
        #endregion
        #region Get package list methods
        /// <summary>
        /// Gets a list of plugins that support a specific platform (model)
        /// </summary>
        /// <param name="Model">Platform of the plugin</param>
        /// <exception cref="WebServiceManagerExceptions">Model is empty</exception>
        public void GetPluginListByModel(string Model)
        {
            try
            {
                // Only an empty string is rejected; a null Model passes this check and is handed
                // to the worker thread.
                if (string.Empty == Model)
                {
                    throw new WebServiceManagerExceptions(WebServiceManagerResource.Invalidinput);
                }
                // The started event fires on the caller's thread before the worker exists, so
                // handlers see it before any result event.
                WebServiceQueryStartedEventArgs args = new WebServiceQueryStartedEventArgs(ThreadKey, WebServiceQueryStatus.STARTED_QUERY);
                OnRaiseWebServiceQueryStartedEvent(args);
                WebServiceMetods webservicemethods = new WebServiceMetods(this);
                PluginInArgs pluginArgs = new PluginInArgs();
                pluginArgs.Model = Model;
                pluginArgs.FirmwareVersion = string.Empty;
                // The caller's cultures are copied so the worker formats and looks up resources
                // the same way as the calling thread.
                Thread webservicethread = new Thread(new ParameterizedThreadStart(webservicemethods.wsGetPluginsByModel))
                {
                    CurrentCulture = Thread.CurrentThread.CurrentCulture,
                    CurrentUICulture = Thread.CurrentThread.CurrentUICulture
                };
                webservicethread.Name = "EVRERA:Get Plug-ins by model";
                // As a background thread it does not keep the process alive; a query still running
                // at exit is dropped.
                webservicethread.IsBackground = true;
                webservicethread.Start(pluginArgs);
                // Returning here means only that the thread was started; results and failures
                // arrive later through events.
                Log(WebServiceManagerResource.GetPluginListByModel + WebServiceManagerResource.Colon + WebServiceManagerResource.ThreadToCallWebServiceMethodWasCraeted);
            }
            catch (Exception Ex)
            {
                Log(WebServiceManagerResource.Exception + WebServiceManagerResource.Colon + WebServiceManagerResource.GetPluginListByModel + WebServiceManagerResource.Colon + Ex.Message);
                // Rethrowing with "throw Ex" restarts the stack trace at this line, so the trace
                // no longer shows the original throw site.
                throw Ex;
            }
        }

        /// <summary>
        /// Gets a list of plugins that support a specific platform (model) and firmware version
        /// </summary>
        /// <param name="model">platform of the plugin</param>
        /// <param name="firmwareVersion">firmware version that the plugin supports</param>
        /// <exception cref="WebServiceManagerExceptions">model or firmware version is empty</exception>
        public void GetPluginListByModelandFirmwareVersion(string Model, string firmwareVersion)
        {
            try
            {
                // Either value being empty is rejected; null values pass the check.
                if (string.Empty == Model || string.Empty == firmwareVersion)
                {
                    throw new WebServiceManagerExceptions(WebServiceManagerResource.Invalidinput);
                }
                WebServiceQueryStartedEventArgs args = new WebServiceQueryStartedEventArgs(ThreadKey, WebServiceQueryStatus.STARTED_QUERY);
                OnRaiseWebServiceQueryStartedEvent(args);
                WebServiceMetods webservicemethods = new WebServiceMetods(this);
                PluginInArgs pluginArgs = new PluginInArgs();
                pluginArgs.Model = Model;
                pluginArgs.FirmwareVersion = firmwareVersion;
                Thread webservicethread = new Thread(new ParameterizedThreadStart(webservicemethods.wsGetbyModelandFirmwareVersion))
                {
                    CurrentCulture = Thread.CurrentThread.CurrentCulture,
                    CurrentUICulture = Thread.CurrentThread.CurrentUICulture,
                    IsBackground = true,
                    Name = "EVRERA:Get by model and firmware version"
                };
                webservicethread.Start(pluginArgs);
                Log(WebServiceManagerResource.GetPluginListByModelandFirmwareVersion + WebServiceManagerResource.Colon + WebServiceManagerResource.ThreadToCallWebServiceMethodWasCraeted);
            }
            catch (Exception e)
            {
                // Unlike GetPluginListByModel, this method does not log the exception before
                // rethrowing it.
                throw e;
            }
        }

        /// <summary>
        /// Gets a list of plugins that belong to a specific platform family
        /// </summary>
        /// <param name="family">platform family of a plugin</param>
        /// <exception cref="WebServiceManagerExceptions">Family is empty</exception>
        public void GetPluginListByFamily(string family)
        {
            try
            {
                // Only an empty family is rejected; null passes the check.
                if (string.Empty == family)
                {
                    throw new WebServiceManagerExceptions(WebServiceManagerResource.FamilyIsNotGiven);
                }
                WebServiceQueryStartedEventArgs args = new WebServiceQueryStartedEventArgs(ThreadKey, WebServiceQueryStatus.STARTED_QUERY);
                OnRaiseWebServiceQueryStartedEvent(args);
                WebServiceMetods webservicemethods = new WebServiceMetods(this);
                PluginInArgs pluginArgs = new PluginInArgs();
                pluginArgs.Family = family;
                // This thread is not named and not marked as background, unlike the other query
                // threads, so it keeps the process alive until the call returns.
                Thread webservicethread = new Thread(new ParameterizedThreadStart(webservicemethods.wsGetbyFamily))
                {
                    CurrentCulture = Thread.CurrentThread.CurrentCulture,
                    CurrentUICulture = Thread.CurrentThread.CurrentUICulture
                };
                webservicethread.Start(pluginArgs);
                Log(WebServiceManagerResource.GetPluginListByFamily + WebServiceManagerResource.Colon + WebServiceManagerResource.ThreadToCallWebServiceMethodWasCraeted);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Gets a list of plugins available on the plug-in webservice
        /// </summary>
        public void GetAllPlugins()
        {
            try
            {
                WebServiceQueryStartedEventArgs args = new WebServiceQueryStartedEventArgs(ThreadKey, WebServiceQueryStatus.STARTED_QUERY);
                OnRaiseWebServiceQueryStartedEvent(args);
                WebServiceMetods webservicemethods = new WebServiceMetods(this);
                // No argument is needed, so a plain ThreadStart is used instead of a parameterized
                // one.
                Thread webservicethread = new Thread(new ThreadStart(webservicemethods.wsGetAllPlugins))
                {
                    CurrentCulture = Thread.CurrentThread.CurrentCulture,
                    CurrentUICulture = Thread.CurrentThread.CurrentUICulture,
                    Name = "EVRERA:Get All Plugins",
                    IsBackground = true
                };
                webservicethread.Start();
                Log(WebServiceManagerResource.GetAllPlugins + WebServiceManagerResource.Colon + WebServiceManagerResource.ThreadToCallWebServiceMethodWasCraeted);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Gets a list of languages for which pdf documents are provided
        /// </summary>
        public void GetLanguageList()
        {
            try
            {
                WebServiceQueryStartedEventArgs args = new WebServiceQueryStartedEventArgs(ThreadKey, WebServiceQueryStatus.STARTED_QUERY);
                OnRaiseWebServiceQueryStartedEvent(args);
                WebServiceMetods webservicemethods = new WebServiceMetods(this);
                Thread webservicethread = new Thread(new ThreadStart(webservicemethods.wsGetLanguageList));
                webservicethread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
                webservicethread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
                webservicethread.IsBackground = true;
                webservicethread.Name = "EVRERA:Get Language List";
                webservicethread.Start();
                Log(WebServiceManagerResource.GetLanguageList + WebServiceManagerResource.Colon + WebServiceManagerResource.ThreadToCallWebServiceMethodWasCraeted);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Invokes GetApplicationUpdateManifest web service, this gets the URL of the xml file containing data that can be used to compare with the application's assembly information to see if the application needs to be updated
        /// </summary>
        public void GetAppUpdateManifestFileURL()
        {
            try
            {
                WebServiceQueryStartedEventArgs args = new WebServiceQueryStartedEventArgs(ThreadKey, WebServiceQueryStatus.STARTED_QUERY);
                OnRaiseWebServiceQueryStartedEvent(args);
                WebServiceMetods webservicemethods = new WebServiceMetods(this);
                Thread webservicethread = new Thread(new ThreadStart(webservicemethods.wsGetAppUpdateManifestFileURL))
                {
 
                    CurrentCulture = Thread.CurrentThread.CurrentCulture,
                    CurrentUICulture = Thread.CurrentThread.CurrentUICulture,
                    IsBackground = true,
                    Name = "EVRERA:Get App Updates Manifest"
                };
                webservicethread.Start();
                Log(WebServiceManagerResource.GetAppUpdateManifestFileURL + WebServiceManagerResource.Colon + WebServiceManagerResource.ThreadToCallWebServiceMethodWasCraeted);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        #endregion

        #region Download methods
        /// <summary>
        /// Downloads a list of items from source to a target location, if SourceUrL is pdf webservicemanger will try to download the package with the name of the pdf, else it'l try to download a package with name received from webservice
        /// </summary>
        /// <param name="sorceTargetUrlPairs">A dictionary of source and target where the files will be saved</param>
        /// <param name="listSize">Total size of the lists to be downloaded</param>
        /// <returns>True if the download started, false otherwise</returns>
        public bool DownloadList(Dictionary<string, string> sorceTargetUrlPairs, long listSize)
        {
            try
            {
                // Only one download can run at a time, either a URL download or a list download; a
                // second request returns false instead of queueing.
                if (IsDownloadUrlInProgress || IsDownloadListInProgress)
                {
                    return false;
                }
                // The total size must be positive; zero or a negative value refuses the download
                // without raising an error.
                if (0 >= listSize)
                {
                    return false;
                }
                // Cleared before the new worker starts, so a cancel left over from an earlier
                // download does not stop this one.
                CancelDownload = false;
                DownloadItems download = new DownloadItems();
                download.Wmgr = this;
                // Keys and Values of the same dictionary are enumerated in matching order, so
                // index i in both lists refers to the same source and target pair.
                download.UrlList = sorceTargetUrlPairs.Keys.ToList();
                download.TargetUrlList = sorceTargetUrlPairs.Values.ToList();
                download.IsTargetUrlsGiven = true;
                download.ListSize = listSize;
                download.IsPackageSizeGiven = true;
                // The field is overwritten each time, so it only ever references the most recent
                // download thread.
                _downloadListThread = new Thread(new ThreadStart(download.dwDownloadList));
                _downloadListThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
                _downloadListThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
                _downloadListThread.IsBackground = true;
                _downloadListThread.Name = "EVRERA: Download List"; 
                IsDownloadListInProgress = true;
                _downloadListThread.Start();
                Log(WebServiceManagerResource.DownloadListByDictionary + WebServiceManagerResource.Colon + WebServiceManagerResource.ThreadToHandleDownloadWasCraeted);
                return true;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Downloads a list of items from source to a target location, if SourceUrL is pdf webservicemanger will try to download the package with the name of the pdf, else it'l try to download a package with name received from webservice
        /// </summary>
        /// <param name="sorceTargetUrlPairs">A dictionary of source and target where the files will be saved</param>
        /// <returns>True if the download started, false otherwise</returns>
        public bool DownloadList(Dictionary<string, string> sorceTargetUrlPairs)
        {
            try
            {
                if (IsDownloadUrlInProgress || IsDownloadListInProgress)
                {
                    return false;
                }
                // This overload has no size check; IsPackageSizeGiven is false, so no total size
                // is supplied.
                CancelDownload = false;
                DownloadItems download = new DownloadItems();
                download.Wmgr = this;
                download.UrlList = sorceTargetUrlPairs.Keys.ToList();
                download.TargetUrlList = sorceTargetUrlPairs.Values.ToList();
                download.IsTargetUrlsGiven = true;
                download.IsPackageSizeGiven = false;
                _downloadListThread = new Thread(new ThreadStart(download.dwDownloadList));
                _downloadListThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
                _downloadListThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
                _downloadListThread.IsBackground = true;
                _downloadListThread.Name = "EVRERA: Download List";
                IsDownloadListInProgress = true;
                _downloadListThread.Start();
                Log(WebServiceManagerResource.DownloadListByDictionary + WebServiceManagerResource.Colon + WebServiceManagerResource.ThreadToHandleDownloadWasCraeted);
                return true;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Downloads a list of items from source to a target location, this method will try to downoload a package and name it with the package name received from a webservice
        /// </summary>
        /// <param name="urlList">List of source Urls of items to be downloaded</param>
        /// <param name="listSize">Total size of the lists to be downloaded</param>
        /// <returns>True if the download started, false otherwise</returns>
        public bool DownloadList(List<string> urlList, long listSize)
        {
            try
            {
                if (IsDownloadUrlInProgress || IsDownloadListInProgress)
                {
                    return false;
                }
                // A zero or negative total size refuses the download.
                if (0 >= listSize)
                {
                    return false;
                }
                CancelDownload = false;
                DownloadItems download = new DownloadItems();
                download.Wmgr = this;
                download.UrlList = urlList;
                // No targets are supplied, so the download names its files from elsewhere and
                // TargetUrlList stays unset.
                download.IsTargetUrlsGiven = false;
                download.ListSize = listSize;
                download.IsPackageSizeGiven = true;
                _downloadListThread = new Thread(new ThreadStart(download.dwDownloadList));
                _downloadListThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
                _downloadListThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
                _downloadListThread.IsBackground = true;
                _downloadListThread.Name = "EVRERA: Download List";
                IsDownloadListInProgress = true;
                _downloadListThread.Start();
                Log(WebServiceManagerResource.DownloadListByList + WebServiceManagerResource.Colon + WebServiceManagerResource.ThreadToHandleDownloadWasCraeted);
                return true;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Downloads a list of items from source to a target location, this method will try to downoload a package and name it with the package name received from a webservice
        /// </summary>
        /// <param name="urlList">List of source Urls of items to be downloaded</param>
        /// <returns>True if the download started, false otherwise</returns>
        public bool DownloadList(List<string> urlList)
        {
            try
            {
                if (IsDownloadUrlInProgress || IsDownloadListInProgress)
                {
                    return false;
                }
                CancelDownload = false;
                DownloadItems download = new DownloadItems();
                download.Wmgr = this;
                download.UrlList = urlList;
                download.IsTargetUrlsGiven = false;
                // No total size is supplied, so IsPackageSizeGiven is false and the size is read
                // from the server first.
                download.IsPackageSizeGiven = false;
                _downloadListThread = new Thread(new ThreadStart(download.dwDownloadList));
                _downloadListThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
                _downloadListThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
                _downloadListThread.IsBackground = true;
                _downloadListThread.Name = "EVRERA: Download List";
                IsDownloadListInProgress = true;
                _downloadListThread.Start();
                Log(WebServiceManagerResource.DownloadListByList + WebServiceManagerResource.Colon + WebServiceManagerResource.ThreadToHandleDownloadWasCraeted);
                return true;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        #endregion

        #region Service Availability
        /// <summary>
        /// Checks whether the web service is available or not
        /// </summary>
        /// <returns>True when the given web service URL is reachable false otherwise</returns>
        public bool CheckServiceAvailability()
        {
            Log(WebServiceManagerResource.CheckServiceAvailability);
            // Created outside the try so that the finally block can always disable and dispose it.
            System.Timers.Timer timer = new System.Timers.Timer();
            Thread workingThread = null;
            try
            {
                // All three flags are reset before the worker starts, so results from an earlier
                // check cannot end this one early.
                _isServiceAvailable = false;
                _isServiceAvailableStatusChanged = false;
                _timerElapsed = false;
                WebServiceMetods webservicemethods = new WebServiceMetods(this);
                workingThread = new Thread(new ThreadStart(webservicemethods.wsCheckServiceAvailability))
                {
                    CurrentCulture = Thread.CurrentThread.CurrentCulture,
                    CurrentUICulture = Thread.CurrentThread.CurrentUICulture,
                    IsBackground = true,
                    Name = "EVRERA:Check Service Availability"
                };
                workingThread.Start();
                // AutoReset true lets the timer fire again every interval; this is harmless
                // because the handler only sets the flag to true.
                timer.AutoReset = true;
                // A TimeOut of zero or less is not a valid interval, so the catch block returns
                // false.
                timer.Interval = _timeout * 1000;
                timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
                timer.Enabled = true;
                // This blocks the calling thread, polling every 100 ms, for up to TimeOut seconds.
                while (!_timerElapsed)
                {
                    // The worker sets the status-changed flag once it has a result; the
                    // availability value is read only after that flag is seen.
                    if (_isServiceAvailableStatusChanged)
                    {
                        return _isServiceAvailable;
                    }
                    Thread.Sleep(100);
                }
                // The timeout ran out without any answer from the worker, which counts as
                // unavailable.
                return false;
            }
            catch
            {
                // Any failure while setting up the check counts as unavailable.
                return false;
            }
            finally
            {
                timer.Enabled = false;
                timer.Dispose();
                // Every availability check, successful or not, aborts its own worker, which is still
                // waiting for the service when the timeout ran out; a running download is left alone.
                if (workingThread != null)
                {
                    workingThread.Abort();
                }
            }
        }

        /// <summary>
        /// Event handler fired after a specified number of seconds when the timer is elapsed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Runs on a thread-pool thread; the polling loop in CheckServiceAvailability reads
            // this flag.
            _timerElapsed = true;
        }
        /// <summary>
        /// Represent the location where all the downloaded packages would be downloaded to
        /// </summary>
        public string TempDownloadFolder
        {
            get
            {
                return _tempDownloadFolder;
            }
            set
            {
                try
                {
                    DirectoryInfo dirTempDownloadFolder;
                    // value.ToString() throws on null; the catch block only logs it and the folder
                    // keeps its previous value.
                    if (string.Empty == value.ToString())
                    {
                        // An empty value falls back to a subfolder of the system temp path.
                        _tempDownloadFolder = Path.GetTempPath() + WebServiceManagerResource.ForwardSlash + WebServiceManagerResource.TempFolder;
                        dirTempDownloadFolder = new DirectoryInfo(_tempDownloadFolder);
                    }
                    else
                    {
                        _tempDownloadFolder = value.ToString();
                        dirTempDownloadFolder = new DirectoryInfo(_tempDownloadFolder);
                    }
                    // An existing folder is emptied, so setting this property deletes every file
                    // and subfolder already in it.
                    if (dirTempDownloadFolder.Exists)
                    {
                        foreach (FileInfo file in dirTempDownloadFolder.GetFiles()) // delete packages
                        { 
                            file.Delete(); 
                        }
                        foreach (DirectoryInfo subDirectory in dirTempDownloadFolder.GetDirectories()) // delete subdirecotries
                        { 
                            subDirectory.Delete(true); 
                        }
                    }
                    else
                    {
                        dirTempDownloadFolder.Create();
                    }
                    Log(WebServiceManagerResource.TempDownloadFolder + WebServiceManagerResource.Colon + WebServiceManagerResource.Set);
                }
                catch (Exception e)
                {
                    // Failures are swallowed and only logged; _tempDownloadFolder may already hold
                    // the new path even when clearing or creating the folder failed.
                    Log(WebServiceManagerResource.TempDownloadFolder + WebServiceManagerResource.Colon + WebServiceManagerResource.Set + WebServiceManagerResource.Failed + WebServiceManagerResource.Colon + e.Message);
                }
            }
        }

        /// <summary>
        /// Represent the Number of seconds that the check service available would wait for the Service to be available.
        /// </summary>
        public int TimeOut
        {
            get
            {
                return _timeout;
            }
            set
            {
                // The value is not validated; it only takes effect on the next
                // CheckServiceAvailability call.
                _timeout = value;
            }
        }

        /// <summary>
        /// Represent the internal flag to depict whether the service is available or not
        /// </summary>
        internal bool IsServiceAvailable
        {
            get
            {
                return _isServiceAvailable;
            }
            set
            {
                _isServiceAvailable = value;
            }
        }

        /// <summary>
        /// Represent the internal flag to depict whether Status of the Service availability changed during timeout
        /// </summary>
        internal bool IsServiceAvailableStatusChanged
        {
            get
            {
                return _isServiceAvailableStatusChanged;
            }
            set
            {
                _isServiceAvailableStatusChanged = value;
            }
        }
        #endregion

        #region Download
        /// <summary>
        /// Cancels all the downloads
        /// </summary>
        /// <returns>True</returns>
        public bool CancelDownloads()
        {
            Log(WebServiceManagerResource.CancelDownloads);
            // This only sets a flag; the download workers have to read it, and nothing here waits
            // for them to stop.
            CancelDownload = true;
            return true;
        }

        /// <summary>
        /// Checks whether a download is in progress
        /// </summary>
        /// <returns>True when a url or list download is in progress, false otherwise</returns>
        public bool IsDownloadinProgress()
        {
            Log(WebServiceManagerResource.IsDownloadinProgress);
            return IsDownloadUrlInProgress || IsDownloadListInProgress;
        }

        /// <summary>
        /// Download Thread which scans the dwn file and downoads all the lists to temp downloads folder
        /// </summary>
        Thread _downloadListThread = null;
        /// <summary>
        /// The download workers set these flags, and DownloadList sets the list flag before it
        /// starts one; DownloadList reads them to refuse overlapping downloads.
        /// </summary>
        internal bool IsDownloadUrlInProgress = false;
        internal bool IsDownloadListInProgress = false;
        internal bool CancelDownload = false;
        #endregion
        #region Authenticaion
        internal NetworkCredential Credentials = null;
        /// <summary>
        /// Authenticate the WebServicemanager to access the server
        /// </summary>
        /// <param name="userName">UserName used to logon to the server</param>
        /// <param name="password">Password used to logon to the server</param>
        public void AuthenticateServer(string userName, string password)
        {
            Log(WebServiceManagerResource.AuthenticateServer);
            // Replaces any earlier credentials; nothing shown here clears them.
            Credentials = new NetworkCredential(userName, password);
        }

        /// <summary>
        /// Set the server URL
        /// </summary>
        /// <param name="url">URL of the server</param>
        public void SetServiceUrl(string url)
        {
            // The URL is stored but not validated.
            Url = url;
            Log(WebServiceManagerResource.SetServiceUrl);
        }
        #endregion

        #region Log Variables
        TextWriterTraceListener _logger = null;
        /// <summary>
        /// Represent the folder to log all the functinals of WebServiceManger
        /// </summary>
        public string LogFilesFolder
        {
            get
            {
                return _logFilesFolder;
            }
            set
            {
                try
                {
                    DirectoryInfo dirLogFiles;
                    // A null value makes ToString throw; the catch only logs, and at that point no
                    // logger may exist yet.
                    if (string.Empty == value.ToString())
                    {
                        _logFilesFolder = Path.GetTempPath() + WebServiceManagerResource.ForwardSlash + WebServiceManagerResource.TempFolder;
                        dirLogFiles = new DirectoryInfo(_logFilesFolder);
                    }
                    else
                    {
                        _logFilesFolder = value.ToString();
                        dirLogFiles = new DirectoryInfo(_logFilesFolder);
                    }
                    if (dirLogFiles.Exists)
                    {
                        // Reassigning TempDownloadFolder through its setter clears the temp
                        // download folder whenever the log folder already exists.
                        _tempDownloadFolder = TempDownloadFolder;
                    }
                    else
                    {
                        dirLogFiles.Create();
                    }
                    // The log file name is appended after a forward slash, giving a path such as
                    // folder/ followed by the log file name.
                    _logger = new TextWriterTraceListener(LogFilesFolder + WebServiceManagerResource.ForwardSlash + WebServiceManagerResource.WebServiceManagerLogFile);
                    Log(WebServiceManagerResource.LogFilesFolder + WebServiceManagerResource.Colon + WebServiceManagerResource.Set);
                }
                catch (Exception e)
                {
                    Log(WebServiceManagerResource.LogFilesFolder + WebServiceManagerResource.Colon + WebServiceManagerResource.Set + WebServiceManagerResource.Failed + WebServiceManagerResource.Colon + e.Message);
                }
            }
        }

        /// <summary>
        /// Enable disable option for webservicemanager to log all the functionalty
        /// </summary>
        public bool LogEnabled
        {
            get
            {
                return _logEnabled;
            }
            set
            {
                // Logging also requires LogFilesFolder to be set, because Log writes nothing while
                // _logger is null.
                _logEnabled = value;
            }
        }


        /// <summary>
        /// Read-only view of the flag set by the availability timer.
        /// </summary>
        internal bool TimerElapsed
        {
            get
            {
                return _timerElapsed;
            }
        }
        #endregion
    }
    #region Web service manager Exceptions 
    /// <summary>
    /// User-defined exception
    /// </summary>
    public class WebServiceManagerExceptions : Exception
    {
        /// <summary>
        /// Constructor of web service manager exceptions
        /// </summary>
        public WebServiceManagerExceptions()
        {
        }
        /// <summary>
        /// Constructor of web service manager exceptions
        /// </summary>
        /// <param name="message">Message to be thrown</param>
        public WebServiceManagerExceptions(string message)
            : base(message)
        {
        }
    }
    #endregion
}
