namespace ElbeLix
{
    /// <summary>
    /// Stage of a list download, carried by DownLoadListEvent
    /// </summary>
    public enum DownloadStage
    {
        /// <summary>
        /// The list download started
        /// </summary>
        START,

        /// <summary>
        /// The list download ended
        /// </summary>
        END,

        /// <summary>
        /// The list download was canceled
        /// </summary>
        CANCELED,

        /// <summary>
        /// The list download failed
        /// </summary>
        FAILURE
    }
}
