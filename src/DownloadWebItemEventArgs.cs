namespace ElbeLix
{
    using System;

    /// <summary>
    /// downloads web item argument
    /// </summary>
    public class DownloadWebItemEventArgs : EventArgs
    {
        /// <summary>
        /// Status is a plain string. DownloadItems passes the resource text for Start and End here,
        /// while list events use the DownloadStage enum.
        /// </summary>
        private string DownloadWebItemStatus;
        private int keythis;

        /// <summary>
        /// Initializes a new instance of the DownloadWebItemEventArgs class.
        /// </summary>
        /// <param name="key">
        /// Key
        /// </param>
        /// <param name="status">
        /// status of downloadweb item
        /// </param>
        internal DownloadWebItemEventArgs(int key, string status)
        {
            this.DownloadWebItemStatus = status;
            this.keythis = key;
        }

        /// <summary>
        /// Gets downloadWebItemStatus
        /// </summary>
        public string downloadWebItemStatus
        {
            get
            {
                return this.DownloadWebItemStatus;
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
    }
}
