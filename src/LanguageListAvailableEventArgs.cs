namespace ElbeLix
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// handles result of webservice query for list of languages
    /// </summary>
    public class LanguageListAvailableEventArgs : EventArgs
    {
        private WebServiceQueryStatus status;
        /// <summary>
        /// The constructor replaces this dictionary, so LanguageList is exactly what the caller
        /// passed, null included.
        /// </summary>
        private Dictionary<string, string> languageList = new Dictionary<string, string>();
        private int keythis;

        /// <summary>
        /// Initializes a new instance of the LanguageListAvailableEventArgs class.
        /// </summary>
        /// <param name="key">
        /// Key
        /// </param>
        /// <param name="query_status">
        /// QueryStatus
        /// </param>
        /// <param name="languagelist">
        /// LanguageList
        /// </param>
        public LanguageListAvailableEventArgs(int key, WebServiceQueryStatus query_status, Dictionary<string, string> languagelist)
        {
            this.status = query_status;
            // Stored by reference, so later changes to the caller's dictionary show through
            // LanguageList.
            this.languageList = languagelist;
            this.keythis = key;
        }

        /// <summary>
        /// Gets query status for LanguageList
        /// </summary>
        public WebServiceQueryStatus Status
        {
            get { return this.status; }
        }

        /// <summary>
        /// Gets LanguageList
        /// </summary>
        public Dictionary<string, string> LanguageList
        {
            get { return this.languageList; }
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
