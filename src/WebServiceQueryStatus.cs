namespace ElbeLix
{
    /// <summary>
    /// Status of a web service query, carried by the query events
    /// </summary>
    public enum WebServiceQueryStatus
    {
        /// <summary>
        /// The query was started
        /// </summary>
        STARTED_QUERY,

        /// <summary>
        /// The query was answered with at least one item
        /// </summary>
        AVAILABLE,

        /// <summary>
        /// The query was answered with no items
        /// </summary>
        NOTAVAILABLE,

        /// <summary>
        /// The query failed
        /// </summary>
        FAILURE
    }
}
