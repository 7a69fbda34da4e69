namespace MeltaLor
{
    using NGSolutionGlobals;

    /// <summary>
    /// Version information of a plug-in, as received from the plug-in web service
    /// </summary>
    public class ScannerPlugInVersion
    {
        /// <summary>
        /// Gets or sets the name of the plug-in
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the revision of the plug-in
        /// </summary>
        public string Revision { get; set; }

        /// <summary>
        /// Gets or sets the build number of the plug-in
        /// </summary>
        public int Build { get; set; }

        /// <summary>
        /// Gets or sets the release type of the plug-in
        /// </summary>
        public GlobalEnumerations.NGPluginTypes Type { get; set; }

        /// <summary>
        /// Gets or sets the platform family of the plug-in
        /// </summary>
        public string Family { get; set; }

        /// <summary>
        /// Gets or sets the firmware version that the plug-in supports
        /// </summary>
        public string Firmware { get; set; }

        /// <summary>
        /// Gets or sets the size of the plug-in in bytes
        /// </summary>
        public long Size { get; set; }

        /// <summary>
        /// Gets or sets the schema version of the plug-in
        /// </summary>
        public double SchemaVersion { get; set; }

        /// <summary>
        /// Gets or sets the URL the plug-in is downloaded from
        /// </summary>
        public string DownloadURL { get; set; }
    }
}
