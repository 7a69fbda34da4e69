using System;

namespace ElbeLix
{
    public partial class WebServiceManager
    {
        #region Events delegates
        /// <summary>
        /// Delegate which a client will implement to handle the WebServiceQueryStartedEvent which is fired any web service query is started.
        /// A Unique ThreadKey will be generated for each web service query, which can be correlated with the identifier returned by APIs
        /// </summary>
        /// <param name="sender">Instance of PluginManager</param>
        /// <param name="arg">WebServiceQueryStarted event args which the clients will retrieve from instance</param>
        public delegate void WebServiceQueryStartedEventHandler(object sender, WebServiceQueryStartedEventArgs a);
        /// <summary>
        /// Delegate which a client will implement to handle the URLAvailableEvent event which is fired whenever a web service query completes and application update web service get executed successfully.
        /// </summary>
        /// <param name="sender">Instance of PluginManager</param>
        /// <param name="arg">URLAvailable event args which the clients will retrieve from instance </param>
        public delegate void URLAvailableEventHandler(object sender, URLAvailableEventArgs a);
        /// <summary>
        /// Delegate which a client will implement to handle the URLListAvailableEvent event which is fired whenever a web service query completes and web service related to update list executed successfully.
        /// </summary>
        /// <param name="sender">Instance of PluginManager</param>
        /// <param name="arg">URLListAvailable event args which the clients will retrieve from instance</param>
        private delegate void URLListAvailableEventHandler(object sender, URLListAvailableEventArgs a);
        /// <summary>
        /// Delegate which a client will implement to handle the PluginListAvailableEvent  event which is fired whenever a web service query is  completed and web service related to plugin request was executed successfully.
        /// </summary>
        /// <param name="sender">Instance of PluginManager</param>
        /// <param name="arg">PluginListAvailable event args which the clients will retrieve from instance</param>
        public delegate void PluginListAvailableEventHandler(object sender, PluginsListAvailableEventArgs a);
        /// <summary>
        /// Delegate which a client will implement to handle the LanguageListAvailableEvent  event which is fired whenever a web service query is  completed and web service related to LanguageList request was executed successfully.
        /// </summary>
        /// <param name="sender">Instance of PluginManager</param>
        /// <param name="arg">PluginListAvailable event args which the clients will retrieve from instance</param>
        public delegate void LanguageListAvailableEventHandler(object sender, LanguageListAvailableEventArgs a);
        /// <summary>
        /// Delegate  which a client will implement to handle the DownloadListEvent event which is fired whenever a web service  query is completed and package scanner  has downloaded the  DownloadList successfully
        /// </summary>
        /// <param name="sender">Instance of WebServiceManger</param>
        /// <param name="a">DownloadListEventHandler args which the client will retrieve from instance</param>
        public delegate void DownLoadListEventHandler(object sender, DownLoadListEventArgs a);
        /// <summary>
        /// Delegate  which a client will implement to handle the DownloadListProgressEvent event which is fired whenever a web service  query is completed and package scanner  has downloaded the  DownloadList 
        /// </summary>
        /// <param name="sender">Instance of WebServiceManger</param>
        /// <param name="a">DownloadListEventHandler args which the client will retrieve from instance</param>
        public delegate void DownloadListProgressEventHandler(object sender, DownloadListProgressEventArgs a);
        /// <summary>
        /// Delegate which a client will implement to handle the onErrorEvent which is fired whenever any web service query fails due to some reason.
        /// </summary>
        /// <param name="sender">Instance of PluginManager</param>
        /// <param name="arg">ErrorEvent event args which the clients will retrieve from instance</param>
        public delegate void OnErrorEventHandler(object sender, ErrorEventArgs a);
        /// <summary>
        /// Delegate to handle the DownloadWebItemEvent event of the manager
        /// </summary>
        /// <param name="sender">Instance of WebServiceManager fires the event</param>
        /// <param name="a">DownloadWebItemEvent event arguments that tells which file was successfully downloaded</param>
        private delegate void DownloadWebItemEventHandler(object sender, DownloadWebItemEventArgs a);
        /// <summary>
        /// Delegate to handle the DownloadWebItemProgressEvent event of the manager
        /// </summary>
        /// <param name="sender">Instance of WebServiceManager fires the event</param>
        /// <param name="a">DownloadWebItemProgressEvent event arguments that tells the progress of the file download</param>
        private delegate void DownloadWebItemProgressEventHandler(object sender, DownloadWebItemProgressEventArgs a);
        #endregion
        #region Events
        /// <summary>
        /// Event fired when a web service query has started.
        /// </summary>
        public event WebServiceQueryStartedEventHandler WebServiceQueryStartedEvent;
        /// <summary>
        /// Invoked when any Web Service query stared
        /// </summary>
        /// <param name="e">The event arguments that are passed to the event</param>
        internal virtual void OnRaiseWebServiceQueryStartedEvent(WebServiceQueryStartedEventArgs e)
        {

            // The invoke reads the handlers once more, so a handler removed on another thread after
            // the check is skipped, not invoked through a null reference.
            if (WebServiceQueryStartedEvent != null)
            {
                WebServiceQueryStartedEvent?.Invoke(this, e);
                // The log line is written only when a handler is attached, after the handlers have
                // run.
                Log(WebServiceManagerResource.WebServiceQueryStartedEvent + WebServiceManagerResource.Colon + WebServiceManagerResource.EventFired);
            }
        }
        /// <summary>
        /// Event fired when application update web service get executed successfully.
        /// </summary>
        private event URLAvailableEventHandler URLAvailableEvent;
        /// <summary>
        /// Evnent fired when urls available event completed
        /// </summary>
        /// <param name="e">The event arguments that are passed to the event</param>
        internal virtual void OnRaiseURLAvailableEvent(URLAvailableEventArgs e)
        {

            // Nothing outside the class can subscribe to this private event.
            if (URLAvailableEvent != null)
            {
                URLAvailableEvent?.Invoke(this, e);
                Log(WebServiceManagerResource.URLAvailableEventHandler + WebServiceManagerResource.Colon + WebServiceManagerResource.EventFired);
            }
        }
        /// <summary>
        /// Event fired when the web service query is completed and web service related to plugin request was executed, plugins matching the model provided were successfully retrieved.
        /// </summary>
        public event PluginListAvailableEventHandler PluginListByModelAvailableEvent;
        /// <summary>
        /// Event fired when the web service query is completed and web service related to plugin request was executed, plugins matching the model provided were successfully retrieved
        /// </summary>
        /// <param name="e">The event arguments that are passed to the event</param>
        internal virtual void OnRaisePluginListByModelAvailableEvent(PluginsListAvailableEventArgs e)
        {

            // Raised from a worker thread, so handlers run off the caller's thread and must
            // marshal any UI work themselves.
            if (PluginListByModelAvailableEvent != null)
            {
                PluginListByModelAvailableEvent?.Invoke(this, e);
                Log(WebServiceManagerResource.PluginListByModelAvailableEvent + WebServiceManagerResource.Colon + WebServiceManagerResource.EventFired);
            }
        }
        /// <summary>
        /// Event fired when the web service query is completed and web service related to plugin request was executed, plugins matching the model, firmware version provided were successfully retrieved.
        /// </summary>
        public event PluginListAvailableEventHandler PluginListByModelandFirmwareVersionAvailableEvent;
        /// <summary>
        /// Event fired when the web service query is completed and web service related to plugin request was executed, plugins matching the model, firmware version provided were successfully retrieved.
        /// </summary>
        /// <param name="e">The event arguments that are passed to the event</param>
        internal virtual void OnRaisePluginListByModelandFirmwareVersionAvailableEvent(PluginsListAvailableEventArgs e)
        {

            if (PluginListByModelandFirmwareVersionAvailableEvent != null)
            {
                PluginListByModelandFirmwareVersionAvailableEvent?.Invoke(this, e);
                Log(WebServiceManagerResource.PluginListByModelandFirmwareVersionAvailableEvent + WebServiceManagerResource.Colon + WebServiceManagerResource.EventFired);
            }
        }
        /// <summary>
        /// Event fired when the web service query is completed and web service related to plugin request was executed, plugins matching the family provided were successfully retrieved.
        /// </summary>
        public event PluginListAvailableEventHandler PluginListByFamilyAvailableEvent;
        /// <summary>
        /// Event fired when the web service query is completed and web service related to plugin request was executed, plugins matching the family provided were successfully retrieved.
        /// </summary>
        /// <param name="e">The event arguments that are passed to the event</param>
        internal virtual void OnRaisePluginListByFamilyAvailableEvent(PluginsListAvailableEventArgs e)
        {

            if (PluginListByFamilyAvailableEvent != null)
            {
                PluginListByFamilyAvailableEvent?.Invoke(this, e);
                Log(WebServiceManagerResource.PluginListByFamilyAvailableEvent + WebServiceManagerResource.Colon + WebServiceManagerResource.EventFired);
            }
        }
        /// <summary>
        /// Event fired when the web service query is completed and web service related to app update request was executed, url of the file that is used to compare the assembly version in order to determine if the app should be updated.
        /// </summary>
        public event URLAvailableEventHandler AppUpdateManifestURLAvailableEvent;
        /// <summary>
        /// Event fired when the web service query is completed and web service related to app update request was executed, url of the file that is used to compare the assembly version in order to determine if the app should be updated.
        /// </summary>
        /// <param name="e">The event arguments that are passed to the event</param>
        internal virtual void OnRaiseAppUpdateManifestURLAvailableEvent(URLAvailableEventArgs e)
        {
            if (AppUpdateManifestURLAvailableEvent != null)
            {
                AppUpdateManifestURLAvailableEvent?.Invoke(this, e);
                Log(WebServiceManagerResource.AppUpdateManifestURLAvailableEvent + WebServiceManagerResource.Colon + WebServiceManagerResource.EventFired);
            }
        }
        /// <summary>
        /// Event fired when the web service query is completed and web service related to update list request was executed, url of the list of supported plugins was retrieved and more can be downloaded. 
        /// </summary>
        private event URLListAvailableEventHandler URLListAvailableEvent;
        /// <summary>
        /// Event fired when the web service query is completed and web service related to update list request was executed, url of the list of supported plugins was retrieved
        /// </summary>
        /// <param name="e">The event arguments that are passed to the event</param>
        internal virtual void OnRaiseURLListAvailableEvent(URLListAvailableEventArgs e)
        {
            if (URLListAvailableEvent != null)
            {
                URLListAvailableEvent?.Invoke(this, e);
                Log(WebServiceManagerResource.URLListAvailableEvent + WebServiceManagerResource.Colon + WebServiceManagerResource.EventFired);
            }
        }
        /// <summary>
        /// Event fired when the web service query is completed and web service related to plugin request was executed, all plugins were successfully retrieved.
        /// </summary>
        public event PluginListAvailableEventHandler AllPluginsListAvailableEvent;
        /// <summary>
        /// Event fired when the web service query is completed and web service related to plugin request was executed, all plugins were successfully retrieved.
        /// </summary>
        /// <param name="e">The event arguments that are passed to the event</param>
        internal virtual void OnRaiseAllPluginsListAvailableEvent(PluginsListAvailableEventArgs e)
        {
            if (AllPluginsListAvailableEvent != null)
            {
                AllPluginsListAvailableEvent?.Invoke(this, e);
                Log(WebServiceManagerResource.AllPluginsListAvailableEvent + WebServiceManagerResource.Colon + WebServiceManagerResource.EventFired);
            }
        }
        /// <summary>
        /// Event fired when the web service query is completed and web service related to language list  was executed, all the languages that for which documentation is available were successfully recived.
        /// </summary>
        public event LanguageListAvailableEventHandler LanguageListAvailableEvent;
        /// <summary>
        /// Event fired when the web service query is completed and web service related to Language list  was executed, all the languages that for which documentation is available were successfully recived.
        /// </summary>
        /// <param name="e">The event arguments that are passed to the event</param>
        internal virtual void OnRaiseLanguageListAvailableEvent(LanguageListAvailableEventArgs e)
        {
            if (LanguageListAvailableEvent != null)
            {
                LanguageListAvailableEvent?.Invoke(this, e);
                Log(WebServiceManagerResource.LanguageListAvailableEvent + WebServiceManagerResource.Colon + WebServiceManagerResource.EventFired);
            }
        }

        /// <summary>
        /// Event fired when the download web service query is completed and package has been scanned, package successfully Downloaded
        /// </summary>
        private event DownloadWebItemEventHandler DownloadWebItemEvent;
        /// <summary>
        /// Event fired when the download web service query is completed and package has been scanned, Plug-in has been successfully downloaded
        /// </summary>
        /// <param name="e">The event arguments that are passed to the event</param>
        internal virtual void OnRaiseDownloadWebItemEvent(DownloadWebItemEventArgs e)
        {

            // Raised per item during a download; the event is private, so only code inside the
            // class can subscribe.
            if (DownloadWebItemEvent != null)
            {
                DownloadWebItemEvent?.Invoke(this, e);
                Log(WebServiceManagerResource.DownloadWebItemEvent + WebServiceManagerResource.Colon + WebServiceManagerResource.EventFired);
            }
        }

        /// <summary>
        /// Private progress event for a single item, raised from download workers.
        /// </summary>
        private event DownloadWebItemProgressEventHandler DownloadWebItemProgressEvent;
        internal virtual void OnRaiseDownloadWebItemProgressEvent(DownloadWebItemProgressEventArgs e)
        {
            if (DownloadWebItemProgressEvent != null)
            {
                DownloadWebItemProgressEvent?.Invoke(this, e);
                Log(WebServiceManagerResource.DownloadWebItemProgressEvent + WebServiceManagerResource.Colon + WebServiceManagerResource.EventFired);
            }
        }

        /// <summary>
        /// Event fired when the download web service query is completed and package has been scanned, Package successfully Downloaded
        /// </summary>
        public event DownLoadListEventHandler DownLoadListEvent;
        /// <summary>
        /// Event fired when the download web service query is completed and package has been scanned, Package successfully Downloaded
        /// </summary>
        /// <param name="e">The event arguments that are passed to the event</param>
        internal virtual void OnRaiseDownLoadListEvent(DownLoadListEventArgs e)
        {
            // Raised from the download thread once the list finishes.
            if (DownLoadListEvent != null)
            {
                DownLoadListEvent?.Invoke(this, e);
                Log(WebServiceManagerResource.DownLoadListEvent + WebServiceManagerResource.Colon + WebServiceManagerResource.EventFired);
            }
        }

        /// <summary>
        /// Public progress event for the whole list; handlers run on the download thread.
        /// </summary>
        public event DownloadListProgressEventHandler DownloadListProgressEvent ;
        internal virtual void OnRaiseDownloadListProgressEvent(DownloadListProgressEventArgs e)
        {
            if (DownloadListProgressEvent != null)
            {
                DownloadListProgressEvent?.Invoke(this, e);
                Log(WebServiceManagerResource.DownloadListProgressEvent + WebServiceManagerResource.Colon + WebServiceManagerResource.EventFired);
            }
        }
        /// <summary>
        /// Event fired when any web service query fails.
        /// </summary>
        public event OnErrorEventHandler ErrorEvent;
        /// <summary>
        /// Evnent fired when ther is an error with any of the web service calls 
        /// </summary>
        /// <param name="e">The event arguments that are passed to the event</param>
        internal virtual void OnErrorEvent(ErrorEventArgs e)
        {
            // Query and download failures reach callers only through this event, because the
            // worker threads cannot throw back to the caller.
            if (ErrorEvent != null)
            {
                ErrorEvent?.Invoke(this, e);
                Log(WebServiceManagerResource.ErrorEvent + WebServiceManagerResource.Colon + WebServiceManagerResource.EventFired);
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Used to log the Events raised while invoking any web method.
        /// </summary>
        /// <param name="message">Message to be logged </param>
        internal void Log(string message)
        {
            // The local time is taken even when nothing is logged.
            DateTime localDate = DateTime.Now;
            if (null != _logger)
            {
                if (_logEnabled)
                {
                    // Writes from several threads are not synchronized.
                    _logger.WriteLine("[" + localDate.ToString() + "]: " + message);
                    _logger.Flush();
                    // Closing the listener after each write ends its writer, so writes after the
                    // first may be lost or may throw, depending on how TextWriterTraceListener
                    // reopens.
                    _logger.Close();
                }
            }
        }
        #endregion
    }

    #region Event Args
    /// <summary>
    /// Carries query parameters to the worker thread as one object; fields that a query does not
    /// use stay null.
    /// </summary>
    internal class PluginInArgs
    {
        public PluginInArgs()
        {

        }
        /// <summary>
        /// Model of the plug-in
        /// </summary>
        public string Model;
        /// <summary>
        /// Firmware version of the plug-in
        /// </summary>
        public string FirmwareVersion;
        /// <summary>
        /// Platform family of the plug-in
        /// </summary>
        public string Family;
    }

    /// <summary>
    /// Parameter holder with the same shape for category queries.
    /// </summary>
    internal class CategoryInArgs
    {
        public CategoryInArgs()
        {

        }
        /// <summary>
        /// Category name
        /// </summary>
        public string CategoryName;
        /// <summary>
        /// Version
        /// </summary>
        public string Version;
    }
    #endregion

}
