namespace ElbeLix
{
    using System;
    using System.Collections.Generic;
    using MeltaLor;

    /// <summary>
    /// handles result of webservice query for list of plugin versions
    /// </summary>
    public class PluginsListAvailableEventArgs : EventArgs
    {
        private WebServiceQueryStatus URLAvailableStatus;
        /// <summary>
        /// Holds the caller's list by reference, with no copy.
        /// </summary>
        private List<ScannerPlugInVersion> pluginVersionList;
        private int keythis;

        /// <summary>
        /// Initializes a new instance of the PluginsListAvailableEventArgs class.
        /// </summary>
        /// <param name="key">
        /// Key
        /// </param>
        /// <param name="status">
        /// status
        /// </param>
        /// <param name="pluginversionlist">
        /// pluginversionlist in config file
        /// </param>
        public PluginsListAvailableEventArgs(int key, WebServiceQueryStatus status, List<ScannerPlugInVersion> pluginversionlist)
        {
            this.URLAvailableStatus = status;
            // A null list passes through unchanged, so PluginVersionList can be null.
            this.pluginVersionList = pluginversionlist;
            this.keythis = key;
        }

        /// <summary>
        /// Gets query status for plugin version list
        /// </summary>
        public WebServiceQueryStatus uRLAvailableStatus
        {
            get { return this.URLAvailableStatus; }
        }

        /// <summary>
        /// Gets version of plugins from config file
        /// </summary>
        public List<ScannerPlugInVersion> PluginVersionList
        {
            get { return this.pluginVersionList; }
        }

        /// <summary>
        /// Gets key property.
        /// </summary>
        public int Key
        {
            get
            {
                return this.keythis;
            }
        }
    }
}
