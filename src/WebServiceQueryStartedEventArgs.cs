namespace ElbeLix
{
    using System;

    /// <summary>
    /// handles start of a webservice query
    /// </summary>
    public class WebServiceQueryStartedEventArgs : EventArgs
    {
        /// <summary>
        /// Carries only a key and the query status, both fixed at construction.
        /// </summary>
        private WebServiceQueryStatus status;
        private int keythis;

        /// <summary>
        /// Initializes a new instance of the WebServiceQueryStartedEventArgs class.
        /// </summary>
        /// <param name="key">
        /// key
        /// </param>
        /// <param name="query_status">
        /// query status
        /// </param>
        public WebServiceQueryStartedEventArgs(int key, WebServiceQueryStatus query_status)
        {
            this.status = query_status;
            this.keythis = key;
        }

        /// <summary>
        /// Gets query status
        /// </summary>
        public WebServiceQueryStatus Status
        {
            get { return this.status; }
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
