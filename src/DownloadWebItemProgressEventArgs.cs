namespace ElbeLix
{
    using System;

    /// <summary>
    /// class DownloadWebItemProgressEventArgs
    /// </summary>
    public class DownloadWebItemProgressEventArgs : EventArgs
    {
        /// <summary>
        /// Key, item number and progress count are stored as given. Only getters are exposed, so
        /// the values are fixed once constructed.
        /// </summary>
        private int DownloadWebItemProgressWebItemNumber;
        private int DownloadWebItemProgressCount;
        private int keythis;

        /// <summary>
        /// Initializes a new instance of the DownloadWebItemProgressEventArgs class.
        /// </summary>
        /// <param name="key">
        /// Key
        /// </param>
        /// <param name="WebItemNumber">
        /// Web item number
        /// </param>
        /// <param name="ProgressCount">
        /// progress count
        /// </param>
        internal DownloadWebItemProgressEventArgs(int key, int WebItemNumber, int ProgressCount)
        {
            this.DownloadWebItemProgressWebItemNumber = WebItemNumber;
            this.DownloadWebItemProgressCount = ProgressCount;
            this.keythis = key;
        }

        /// <summary>
        /// Gets downloadWebItemProgressWebItemNumber.
        /// </summary>
        public int downloadWebItemProgressWebItemNumber
        {
            get { return this.DownloadWebItemProgressWebItemNumber; }
        }

        /// <summary>
        /// Gets downloadWebItemProgressCount.
        /// </summary>
        public int downloadWebItemProgressCount
        {
            get { return this.DownloadWebItemProgressCount; }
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
