namespace ElbeLix
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// handles result of webservice query for list of urls
    /// </summary>
    public class URLListAvailableEventArgs : EventArgs
    {
        private WebServiceQueryStatus status;
        /// <summary>
        /// Holds the caller's list by reference, with no copy.
        /// </summary>
        private List<string> urlList;
        private int keythis;

        /// <summary>
        /// Initializes a new instance of the URLListAvailableEventArgs class.
        /// </summary>
        /// <param name="key">
        /// Key
        /// </param>
        /// <param name="query_status">
        /// QueryStatus
        /// </param>
        /// <param name="urllist">
        /// UrlList
        /// </param>
        public URLListAvailableEventArgs(int key, WebServiceQueryStatus query_status, List<string> urllist)
        {
            this.status = query_status;
            // A null list passes through unchanged, so UrlList can be null.
            this.urlList = urllist;
            this.keythis = key;
        }

        /// <summary>
        /// Gets query status for URLList
        /// </summary>
        public WebServiceQueryStatus Status
        {
            get { return this.status; }
        }

        /// <summary>
        /// Gets url list
        /// </summary>
        public List<string> UrlList
        {
            get { return this.urlList; }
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
