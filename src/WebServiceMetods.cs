/*
 * Runs queries against a plugin-update web service and passes each outcome to a shared
 * WebServiceManager, mostly as events. Each public ws method makes one blocking call on the proxy
 * and hands the reply to a private completion method. That method converts the reply and raises
 * the matching manager event with AVAILABLE, NOTAVAILABLE or FAILURE. Plugin arrays are converted
 * through CreatePluginList and languages become a dictionary keyed by LanguageID. Exceptions from
 * a call usually become a FAILURE event with an empty collection, an ErrorEvent and a log entry.
 * The manager supplies the URL, credentials and ThreadKey, so an instance must be built with it
 * before any query runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using MeltaLor;
using NGSolutionGlobals;

namespace ElbeLix
{
    /// <summary>
    /// Class Definition for WebService Accesses
    /// </summary>
    class WebServiceMetods
    {
        #region Constants
        private const int SUCCESS = 1;

        /// <summary>
        /// Release codes compared in CreatePluginList against each plugin's lowercased ReleaseType;
        /// a code matching none of them maps to UNKNOWN, the same as UNKNOWN's own code.
        /// </summary>
        private const string CUSTOM = "c";
        private const string STANDARD = "s";
        private const string BETA = "b";
        private const string UNKNOWN = "u";
        private const string X_CUSTOM_BETA = "x";
        private const string NONE = "n";
        #endregion

        #region member Variables
        /// <summary>
        /// An event key; nothing assigns it, and every reply, the manifest URL's too, carries the
        /// manager's ThreadKey.
        /// </summary>
        public int Key;
        /// <summary>
        /// Shared manager: source of the service URL, credentials and ThreadKey, and receiver of
        /// every result event, error event, log line and availability flag; only the second
        /// constructor sets it.
        /// </summary>
        private WebServiceManager _wsmgr;
        /// <summary>
        /// Generated service proxy; each instance built through the second constructor gets its
        /// own, and every call on it blocks until a reply or an exception.
        /// </summary>
        private NG123ScanUpdates.NG123ScanUpdates _ws;
        #endregion

        #region Methods
        /// <summary>
        /// Leaves _ws and _wsmgr null, so the query methods need an instance made by the other
        /// constructor.
        /// </summary>
        internal WebServiceMetods()
        {
        }

        internal WebServiceMetods(WebServiceManager wsmgrobject)
        {
            _ws = new NG123ScanUpdates.NG123ScanUpdates();
            // The proxy keeps its own default endpoint unless the manager holds a non-empty Url;
            // the credentials are copied over in either case.
            if (wsmgrobject.Url != String.Empty) _ws.Url = wsmgrobject.Url;
            _ws.Credentials = wsmgrobject.Credentials;
            _wsmgr = wsmgrobject;
        }

        #region Common methods
        /// <summary>
        /// Checks if the server is up and running
        /// </summary>
        internal void wsCheckServiceAvailability()
        {
            try
            {
                // The manifest URL query serves only as a probe: its reply is discarded, and any
                // answer without an exception counts as available.
                _ws.GetAppUpdateManifestFileURL();
                _wsmgr.IsServiceAvailable = true;
                // StatusChanged is set on both branches, so it marks that a check has finished,
                // not that the availability value flipped.
                _wsmgr.IsServiceAvailableStatusChanged = true;
                
            }
            catch (Exception ex)
            {
                _wsmgr.IsServiceAvailable = false;
                _wsmgr.IsServiceAvailableStatusChanged = true;
                // A failed probe is only logged here; unlike the query methods, it raises no
                // result event and no ErrorEvent.
                _wsmgr.Log(WebServiceManagerResource.Exception + WebServiceManagerResource.Colon + WebServiceManagerResource.wsCheckServiceAvailability + WebServiceManagerResource.Colon + ex.Message);
            }
        }
        #endregion

        #region GetPluginList
        /// <summary>
        /// Takes object so it can be handed a single untyped argument. o must be a PluginInArgs:
        /// another type, or null, throws in the cast or on the next line and ends in the catch
        /// below as a FAILURE.
        /// </summary>
        public void wsGetPluginsByModel(object o)
        {
            try
            {
                PluginInArgs inArgs = (PluginInArgs)o;
                NG123ScanUpdates.Plugin[] result = _ws.GetPluginListByModel(inArgs.Model);
                // Errors from the cast and the service call land in the catch below. Errors during
                // conversion come back from CreatePluginList as a FAILURE result instead.
                ws_GetPluginsForModelCompleted(result);
            
            }
            catch (Exception ex)
            {
                // On failure, subscribers still get a list event, with FAILURE and an empty list.
                // Then an ErrorEvent carries the exception message, and a log entry follows.
                List<ScannerPlugInVersion> pluginInfoList = new List<ScannerPlugInVersion>();
                PluginsListAvailableEventArgs eArgs = new PluginsListAvailableEventArgs(_wsmgr.ThreadKey,WebServiceQueryStatus.FAILURE, pluginInfoList);
                _wsmgr.OnRaisePluginListByModelAvailableEvent(eArgs);
                ErrorEventArgs errEventArgs = new ErrorEventArgs(_wsmgr.ThreadKey,ex.Message);
                _wsmgr.OnErrorEvent(errEventArgs);
                _wsmgr.Log(WebServiceManagerResource.Exception + WebServiceManagerResource.Colon + WebServiceManagerResource.wsGetPluginsByModel + WebServiceManagerResource.Colon + ex.Message);
            }
        }

        /// <summary>
        /// Wraps the converted list in the by-model event. Its catch covers exceptions thrown while
        /// raising that event and answers the same way the caller's catch does.
        /// </summary>
        private void ws_GetPluginsForModelCompleted(NG123ScanUpdates.Plugin[] result)
        {
            try
            {
                PluginsListAvailableEventArgs eArgs = CreatePluginList(result);
                _wsmgr.OnRaisePluginListByModelAvailableEvent(eArgs);
            }
            catch (Exception ex)
            {
                List<ScannerPlugInVersion> pluginInfoList = new List<ScannerPlugInVersion>();
                PluginsListAvailableEventArgs eArgs = new PluginsListAvailableEventArgs(_wsmgr.ThreadKey,WebServiceQueryStatus.FAILURE, pluginInfoList);
                _wsmgr.OnRaisePluginListByModelAvailableEvent(eArgs);
                ErrorEventArgs errEventArgs = new ErrorEventArgs(_wsmgr.ThreadKey,ex.Message);
                _wsmgr.OnErrorEvent(errEventArgs);
                _wsmgr.Log(WebServiceManagerResource.Exception + WebServiceManagerResource.Colon + WebServiceManagerResource.ws_GetPluginsForModelCompleted + WebServiceManagerResource.Colon + ex.Message);
            }
        }

        /// <summary>
        /// Same flow as wsGetPluginsByModel, but filtered by both Model and FirmwareVersion, and it
        /// reports on the by-model-and-firmware event.
        /// </summary>
        public void wsGetbyModelandFirmwareVersion(object o)
        {
            try
            {
                PluginInArgs inArgs = (PluginInArgs)o;
                NG123ScanUpdates.Plugin[] result =_ws.GetPluginListByModelAndFirmware(inArgs.Model,inArgs.FirmwareVersion);
                ws_GetPluginForModelFirmwareAndRevisionCompleted(result);
            }
            catch (Exception ex)
            {
                List<ScannerPlugInVersion> pluginInfoList = new List<ScannerPlugInVersion>();
                PluginsListAvailableEventArgs eArgs = new PluginsListAvailableEventArgs(_wsmgr.ThreadKey,WebServiceQueryStatus.FAILURE, pluginInfoList);
                _wsmgr.OnRaisePluginListByModelandFirmwareVersionAvailableEvent(eArgs);
                ErrorEventArgs errEventArgs = new ErrorEventArgs(_wsmgr.ThreadKey,ex.Message);
                _wsmgr.OnErrorEvent(errEventArgs);
                _wsmgr.Log(WebServiceManagerResource.Exception + WebServiceManagerResource.Colon + WebServiceManagerResource.wsGetbyModelandFirmwareVersion + WebServiceManagerResource.Colon + ex.Message);
            }

        }

        private void ws_GetPluginForModelFirmwareAndRevisionCompleted(NG123ScanUpdates.Plugin[] result)
        {
            try
            {
                PluginsListAvailableEventArgs eArgs = CreatePluginList(result);
                _wsmgr.OnRaisePluginListByModelandFirmwareVersionAvailableEvent(eArgs);
            }
            catch (Exception ex)
            {
                List<ScannerPlugInVersion> pluginInfoList = new List<ScannerPlugInVersion>();
                PluginsListAvailableEventArgs eArgs = new PluginsListAvailableEventArgs(_wsmgr.ThreadKey,WebServiceQueryStatus.FAILURE, pluginInfoList);
                _wsmgr.OnRaisePluginListByModelandFirmwareVersionAvailableEvent(eArgs);
                ErrorEventArgs errEventArgs = new ErrorEventArgs(_wsmgr.ThreadKey,ex.Message);
                _wsmgr.OnErrorEvent(errEventArgs);
                _wsmgr.Log(WebServiceManagerResource.Exception + WebServiceManagerResource.Colon + WebServiceManagerResource.ws_GetPluginForModelFirmwareAndRevisionCompleted + WebServiceManagerResource.Colon + ex.Message);
            }
        }

        /// <summary>
        /// Same flow as the other filtered queries, filtered by Family only, and it reports on the
        /// by-family event.
        /// </summary>
        public void wsGetbyFamily(object o)
        {
            try
            {
                PluginInArgs inArgs = (PluginInArgs)o;
                NG123ScanUpdates.Plugin[] result = _ws.GetPluginListByFamily(inArgs.Family);
                ws_GetPluginForFamilyCompleted(result);
            }
            catch (Exception ex)
            {
                List<ScannerPlugInVersion> pluginInfoList = new List<ScannerPlugInVersion>();
                PluginsListAvailableEventArgs eArgs = new PluginsListAvailableEventArgs(_wsmgr.ThreadKey, WebServiceQueryStatus.FAILURE, pluginInfoList);
                _wsmgr.OnRaisePluginListByFamilyAvailableEvent(eArgs);
                ErrorEventArgs errEventArgs = new ErrorEventArgs(_wsmgr.ThreadKey, ex.Message);
                _wsmgr.OnErrorEvent(errEventArgs);
                _wsmgr.Log(WebServiceManagerResource.Exception + WebServiceManagerResource.Colon + WebServiceManagerResource.wsGetbyFamily + WebServiceManagerResource.Colon + ex.Message);
            }
        }

        private void ws_GetPluginForFamilyCompleted(NG123ScanUpdates.Plugin[] result)
        {
            try
            {
                PluginsListAvailableEventArgs eArgs = CreatePluginList(result);
                _wsmgr.OnRaisePluginListByFamilyAvailableEvent(eArgs);
            }
            catch (Exception ex)
            {
                List<ScannerPlugInVersion> pluginInfoList = new List<ScannerPlugInVersion>();
                PluginsListAvailableEventArgs eArgs = new PluginsListAvailableEventArgs(_wsmgr.ThreadKey, WebServiceQueryStatus.FAILURE, pluginInfoList);
                _wsmgr.OnRaisePluginListByFamilyAvailableEvent(eArgs);
                ErrorEventArgs errEventArgs = new ErrorEventArgs(_wsmgr.ThreadKey, ex.Message);
                _wsmgr.OnErrorEvent(errEventArgs);
                _wsmgr.Log(WebServiceManagerResource.Exception + WebServiceManagerResource.Colon + WebServiceManagerResource.ws_GetPluginForFamilyCompleted + WebServiceManagerResource.Colon + ex.Message);
            }
        }

        /// <summary>
        /// Takes no argument, unlike the filtered queries; it asks for the full plugin list and
        /// reports on the all-plugins event.
        /// </summary>
        public void wsGetAllPlugins()
        {
            try
            {
                NG123ScanUpdates.Plugin[] result = _ws.GetAllPlugins();
                ws_GetAllPluginsCompleted(result);

            }
            catch (Exception ex)
            {
                List<ScannerPlugInVersion> pluginInfoList = new List<ScannerPlugInVersion>();
                PluginsListAvailableEventArgs eArgs = new PluginsListAvailableEventArgs(_wsmgr.ThreadKey, WebServiceQueryStatus.FAILURE, pluginInfoList);
                _wsmgr.OnRaiseAllPluginsListAvailableEvent(eArgs);
                ErrorEventArgs errEventArgs = new ErrorEventArgs(_wsmgr.ThreadKey, ex.Message);
                _wsmgr.OnErrorEvent(errEventArgs);
                _wsmgr.Log(WebServiceManagerResource.Exception + WebServiceManagerResource.Colon + WebServiceManagerResource.wsGetAllPlugins + WebServiceManagerResource.Colon + ex.Message);
            }
        }

        private void ws_GetAllPluginsCompleted(NG123ScanUpdates.Plugin[] result)
        {
            try
            {
                PluginsListAvailableEventArgs eArgs = CreatePluginList(result);
                _wsmgr.OnRaiseAllPluginsListAvailableEvent(eArgs);
            }
            catch (Exception ex)
            {
                List<ScannerPlugInVersion> pluginInfoList = new List<ScannerPlugInVersion>();
                PluginsListAvailableEventArgs eArgs = new PluginsListAvailableEventArgs(_wsmgr.ThreadKey, WebServiceQueryStatus.FAILURE,pluginInfoList);
                _wsmgr.OnRaiseAllPluginsListAvailableEvent(eArgs);
                ErrorEventArgs errEventArgs = new ErrorEventArgs(_wsmgr.ThreadKey, ex.Message);
                _wsmgr.OnErrorEvent(errEventArgs);
                _wsmgr.Log(WebServiceManagerResource.Exception + WebServiceManagerResource.Colon + WebServiceManagerResource.ws_GetAllPluginsCompleted + WebServiceManagerResource.Colon + ex.Message);
            }

        }
        #endregion

        #region GetLanguageList
        /// <summary>
        /// Queries the language list. Every failure, including one raised inside the completion
        /// method, is reported by the catch here.
        /// </summary>
        public void wsGetLanguageList()
        {
            try
            {
                NG123ScanUpdates.Language[] result = _ws.GetLanguageList();
                ws_GetLanguageListCompleted(result);
            }
            catch (Exception ex)
            {
                Dictionary<string, string> languageList = new Dictionary<string, string>();
                LanguageListAvailableEventArgs eArgs = new LanguageListAvailableEventArgs(_wsmgr.ThreadKey,WebServiceQueryStatus.FAILURE, languageList);
                _wsmgr.OnRaiseLanguageListAvailableEvent(eArgs);
                ErrorEventArgs errEventArgs = new ErrorEventArgs(_wsmgr.ThreadKey, ex.Message);
                _wsmgr.OnErrorEvent(errEventArgs);
                _wsmgr.Log(WebServiceManagerResource.Exception + WebServiceManagerResource.Colon + WebServiceManagerResource.wsGetLanguageList + WebServiceManagerResource.Colon + ex.Message);
            }
        }

        /// <summary>
        /// Has no catch of its own. A null reply or a repeated LanguageID (Dictionary.Add throws on
        /// a duplicate key) escapes to wsGetLanguageList, which reports FAILURE with an empty
        /// dictionary; entries already added are dropped.
        /// </summary>
        private void ws_GetLanguageListCompleted(NG123ScanUpdates.Language[] result)
        {
            int index = result.Length;
            Dictionary<string, string> languageList = new Dictionary<string, string>();
            // Walks from the last element down: for three languages, index goes 3, 2, 1 and reads
            // result[2], result[1], result[0].
            while (index != 0)
            {
                languageList.Add(result[index - 1].LanguageID, result[index - 1].LanguageName);
                index--;
            }

            WebServiceQueryStatus qs;
            // An empty array from the service gives NOTAVAILABLE, not FAILURE.
            if (languageList.Count == 0)
            {
                qs = WebServiceQueryStatus.NOTAVAILABLE;
            }
            else
            {
                qs = WebServiceQueryStatus.AVAILABLE;
            }

            LanguageListAvailableEventArgs eArgs = new LanguageListAvailableEventArgs(_wsmgr.ThreadKey, qs, languageList);
            _wsmgr.OnRaiseLanguageListAvailableEvent(eArgs);
        }
        #endregion

        #region AppUpdateManifestURL
        public void wsGetAppUpdateManifestFileURL()
        {
            try
            {
                 string url =_ws.GetAppUpdateManifestFileURL();
                 ws_GetAppUpdateManifestFileURL(url);

            }
            catch (Exception ex)
            {
                // On failure the URL event carries string.Empty, the same URL value a NOTAVAILABLE
                // reply would have.
                URLAvailableEventArgs eArgs = new URLAvailableEventArgs(_wsmgr.ThreadKey,WebServiceQueryStatus.FAILURE, string.Empty);
                _wsmgr.OnRaiseAppUpdateManifestURLAvailableEvent(eArgs);
                ErrorEventArgs errEventArgs = new ErrorEventArgs(_wsmgr.ThreadKey, ex.Message);
                _wsmgr.OnErrorEvent(errEventArgs);
                _wsmgr.Log(WebServiceManagerResource.Exception + WebServiceManagerResource.Colon + WebServiceManagerResource.wsGetAppUpdateManifestFileURL + WebServiceManagerResource.Colon + ex.Message);
            }
        }

        void ws_GetAppUpdateManifestFileURL(string url)
        {
            WebServiceQueryStatus qs;
            // Only an exactly empty string gives NOTAVAILABLE. Any other reply, null included, is
            // reported as AVAILABLE and passed through unchanged.
            if (string.Empty != url)
            {
                qs = WebServiceQueryStatus.AVAILABLE;
            }
            else
            {
                qs = WebServiceQueryStatus.NOTAVAILABLE;
            }
            // Like its failure event and the query-started event, this carries _wsmgr.ThreadKey.
            URLAvailableEventArgs eArgs = new URLAvailableEventArgs(_wsmgr.ThreadKey,qs, url);
            _wsmgr.OnRaiseAppUpdateManifestURLAvailableEvent(eArgs);
        }

        #endregion


        /// <summary>
        /// Converts server plugin records into ScannerPlugInVersion items and picks the status. An
        /// exception inside becomes a FAILURE result that is only logged, with no ErrorEvent, so
        /// the calling completion methods see a normal return.
        /// </summary>
        private PluginsListAvailableEventArgs CreatePluginList(NG123ScanUpdates.Plugin[] result)
        {
            WebServiceQueryStatus qs;
            List<ScannerPlugInVersion> pluginList = new List<ScannerPlugInVersion>();
            try
            {
                // Reads the array back to front, so the list comes out reversed: a reply [A, B, C]
                // yields [C, B, A]. A null reply throws here and yields FAILURE with an empty
                // list.
                int index = result.Length;
                while (index != 0)
                {
                    ScannerPlugInVersion pluginInfo = new ScannerPlugInVersion();
                    pluginInfo.Name = result[index - 1].Name;
                    pluginInfo.Revision = result[index - 1].Revision;
                    // Build is parsed only when it is not the empty string; otherwise it is left
                    // unassigned on the item. A non-numeric Build throws and ends the whole
                    // conversion.
                    if (string.Empty != result[index - 1].Build)
                    {

                        pluginInfo.Build = Int32.Parse(result[index - 1].Build);
                    }
                    // Matching is case-insensitive through ToLower, so "B" and "b" both give BETA.
                    // A null ReleaseType throws and ends the conversion.
                    switch (result[index - 1].ReleaseType.ToLower())
                    {
                        case BETA:
                            pluginInfo.Type = GlobalEnumerations.NGPluginTypes.BETA;
                            break;
                        case CUSTOM:
                            pluginInfo.Type = GlobalEnumerations.NGPluginTypes.CUSTOM;
                            break;
                        case NONE:
                            pluginInfo.Type = GlobalEnumerations.NGPluginTypes.NONE;
                            break;
                        case STANDARD:
                            pluginInfo.Type = GlobalEnumerations.NGPluginTypes.STANDARD;
                            break;
                        case UNKNOWN:
                            pluginInfo.Type = GlobalEnumerations.NGPluginTypes.UNKNOWN;
                            break;
                        case X_CUSTOM_BETA:
                            pluginInfo.Type = GlobalEnumerations.NGPluginTypes.X_CUSTOM_BETA;
                            break;
                        default:
                            pluginInfo.Type = GlobalEnumerations.NGPluginTypes.UNKNOWN;
                            break;
                    }
                    pluginInfo.Family = result[index - 1].Family;
                    pluginInfo.Firmware = result[index - 1].Firmware;
                    // Size has no empty check, unlike Build and PluginSchemaVersion, so an empty
                    // or non-numeric Size ends the conversion. The fixed en-US culture makes
                    // parsing behave the same on any machine.
                    pluginInfo.Size = Int64.Parse(result[index - 1].Size, new CultureInfo("en-us", false));
                   
                    if (string.Empty != result[index - 1].PluginSchemaVersion)
                    {
                        // With the en-US culture, "1.5" parses as 1.5 even where the machine
                        // culture uses a comma as the decimal separator.
                        pluginInfo.SchemaVersion = double.Parse(result[index - 1].PluginSchemaVersion, new CultureInfo("en-us", false));
                    }
                    pluginInfo.DownloadURL = result[index - 1].DownloadURL;
                    pluginList.Add(pluginInfo);
                    index--;
                }
                // An empty reply gives NOTAVAILABLE; only an exception gives FAILURE.
                if (pluginList.Count == 0)
                {
                    qs = WebServiceQueryStatus.NOTAVAILABLE;
                }
                else
                {
                    qs = WebServiceQueryStatus.AVAILABLE;
                }
                return new PluginsListAvailableEventArgs(_wsmgr.ThreadKey, qs, pluginList);
            }
            catch (Exception ex)
            {
                // The returned list keeps the items converted before the failure. If the third of
                // five records has a bad Size, the FAILURE result carries two items, the fifth and
                // the fourth, because of the reverse walk.
                qs = WebServiceQueryStatus.FAILURE;
                PluginsListAvailableEventArgs eArgs = new PluginsListAvailableEventArgs(_wsmgr.ThreadKey, qs, pluginList);
                _wsmgr.Log(WebServiceManagerResource.Exception + WebServiceManagerResource.Colon + WebServiceManagerResource.CreatePluginList + WebServiceManagerResource.Colon + ex.Message);
                return eArgs;
            }
        }
        #endregion

    }
}
