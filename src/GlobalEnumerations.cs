namespace NGSolutionGlobals
{
    /// <summary>
    /// Enumerations shared across the solution
    /// </summary>
    public class GlobalEnumerations
    {
        /// <summary>
        /// Release type of a plug-in
        /// </summary>
        public enum NGPluginTypes
        {
            /// <summary>
            /// Beta release
            /// </summary>
            BETA,

            /// <summary>
            /// Custom release
            /// </summary>
            CUSTOM,

            /// <summary>
            /// No release type
            /// </summary>
            NONE,

            /// <summary>
            /// Standard release
            /// </summary>
            STANDARD,

            /// <summary>
            /// Unknown release type
            /// </summary>
            UNKNOWN,

            /// <summary>
            /// Custom beta release
            /// </summary>
            X_CUSTOM_BETA
        }
    }
}
