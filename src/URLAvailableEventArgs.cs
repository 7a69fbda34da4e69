namespace ElbeLix
{
    using System;

    /// <summary>
    /// handles result for webservice query result for a particular url
    /// </summary>
    public class URLAvailableEventArgs : EventArgs
    {
        private WebServiceQueryStatus uRLAvailableStatus;
        /// <summary>
        /// Stored exactly as given. No check is made that the string is non-null or well formed.
        /// </summary>
        private string availableURL;
        private int keythis;

        /// <summary>
        /// Initializes a new instance of the URLAvailableEventArgs class.
        /// </summary>
        /// <param name="key">
        /// Key
        /// </param>
        /// <param name="status">
        /// status
        /// </param>
        /// <param name="availableURL">
        /// available url
        /// </param>
        public URLAvailableEventArgs(int key, WebServiceQueryStatus status, string availableURL)
        {
            this.uRLAvailableStatus = status;
            this.availableURL = availableURL;
            this.keythis = key;
        }

        /// <summary>
        /// Gets URLAvailableStatus
        /// </summary>
        public WebServiceQueryStatus URLAvailableStatus
        {
            get { return this.uRLAvailableStatus; }
        }

        /// <summary>
        /// Gets Available URL
        /// </summary>
        public string AvailableURL
        {
            get { return this.availableURL; }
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
