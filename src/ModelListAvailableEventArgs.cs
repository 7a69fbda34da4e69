namespace ElbeLix
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// handles result of webservice query for list of models
    /// </summary>
    public class ModelListAvailableEventArgs : EventArgs
    {
        private WebServiceQueryStatus status;
        /// <summary>
        /// Holds the caller's list by reference, with no copy.
        /// </summary>
        private List<string> modelList;
        private int keythis;

        /// <summary>
        /// Initializes a new instance of the ModelListAvailableEventArgs class.
        /// </summary>
        /// <param name="key">
        /// Key
        /// </param>
        /// <param name="query_status">
        /// QueryStatus
        /// </param>
        /// <param name="modellist">
        /// ModelList
        /// </param>
        public ModelListAvailableEventArgs(int key, WebServiceQueryStatus query_status, List<string> modellist)
        {
            this.status = query_status;
            // A null list passes through unchanged, so ModelList can be null.
            this.modelList = modellist;
            this.keythis = key;
        }

        /// <summary>
        /// Gets query status for modelList
        /// </summary>
        public WebServiceQueryStatus Status
        {
            get { return this.status; }
        }

        /// <summary>
        /// Gets model list
        /// </summary>
        public List<string> ModelList
        {
            get { return this.modelList; }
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
