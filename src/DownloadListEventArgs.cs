namespace ElbeLix
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// downloads list event class
    /// </summary>
    public class DownLoadListEventArgs : EventArgs
    {
        /// <summary>
        /// Carries the list stage and the invalid URL list. The list is stored as passed, not
        /// copied, and DownloadItems gives every event the same instance, so it also shows URLs
        /// added after the event was raised.
        /// </summary>
        private DownloadStage DownloadListStatus;
        private int keythis;

        /// <summary>
        /// Initializes a new instance of the DownLoadListEventArgs class.
        /// </summary>
        /// <param name="key">
        /// Key
        /// </param>
        /// <param name="status">
        /// status
        /// </param>
        /// <param name="invalidUrlList">
        /// List of invalid urls
        /// </param>
        internal DownLoadListEventArgs(int key, DownloadStage status, List<string> invalidUrlList)
        {
            this.DownloadListStatus = status;
            this.keythis = key;
            this.InvalidUrls = invalidUrlList;
        }

        /// <summary>
        /// Gets downloadListStatus
        /// </summary>
        public DownloadStage downloadListStatus
        {
            get
            {
                return this.DownloadListStatus;
            }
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

        /// <summary>
        /// Gets or sets InvalidUrls
        /// </summary>
        public List<string> InvalidUrls { get; set; }
    }
}
