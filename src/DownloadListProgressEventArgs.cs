namespace ElbeLix
{
    using System;

    /// <summary>
    /// Progress event arguments
    /// </summary>
    public class DownloadListProgressEventArgs : EventArgs
    {
        /// <summary>
        /// Item number is the zero-based position in the valid URL list. Progress count runs up to
        /// 100, and when sizes were queried it includes the size-pass offset.
        /// </summary>
        private int DownloadListProgressWebItemNumber;
        private int DownloadListProgressprogressCount;
        private int keythis;
        private double estimatedTimeLeft;
        private long packageSizeThis;
        private long downloadCompletedThis;

        /// <summary>
        /// Initializes a new instance of the DownloadListProgressEventArgs class.
        /// </summary>
        /// <param name="key">
        /// Key
        /// </param>
        /// <param name="itemNumber">
        /// item number
        /// </param>
        /// <param name="progressCount">
        /// progress count
        /// </param>
        /// <param name="packageSize">
        /// package size
        /// </param>
        /// <param name="downloadCompleted">
        /// no of bytes downloaded
        /// </param>
        /// <param name="estimatedtimeleft">
        /// Estimated time left
        /// </param>
        internal DownloadListProgressEventArgs(int key, int itemNumber, int progressCount, long packageSize, long downloadCompleted, double estimatedtimeleft)
        {
            // Progress
            this.DownloadListProgressWebItemNumber = itemNumber;

            // downloadListProgressprogressCount
            this.DownloadListProgressprogressCount = progressCount;
            // Seconds, as computed by CalculateEstimatedTime. It is 10 until transfer timing
            // exists.
            this.estimatedTimeLeft = estimatedtimeleft;
            // Total bytes of the whole list, either summed from HEAD sizes or taken from the given
            // list size.
            this.packageSizeThis = packageSize;
            // Cumulative bytes across all files so far, not just the current item.
            this.downloadCompletedThis = downloadCompleted;
            this.keythis = key;
        }

        /// <summary>
        /// Gets progress
        /// </summary>
        public int downloadListProgressWebItemNumber
        {
            get
            {
                return this.DownloadListProgressWebItemNumber;
            }
        }

        /// <summary>
        /// Gets downloadListProgressprogressCount
        /// </summary>
        public int downloadListProgressprogressCount
        {
            get
            {
                return this.DownloadListProgressprogressCount;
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
        /// Gets estimated time left
        /// </summary>
        public double EstimatedTimeLeft
        {
            get { return this.estimatedTimeLeft; }
        }

        /// <summary>
        /// Gets package size
        /// </summary>
        public long PackageSize
        {
            get { return this.packageSizeThis; }
        }

        /// <summary>
        /// Gets no of bytes downloaded
        /// </summary>
        public long DownloadCompleted
        {
            get { return this.downloadCompletedThis; }
        }
    }
}
