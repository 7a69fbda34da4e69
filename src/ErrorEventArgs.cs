namespace ElbeLix
{
    using System;

    /// <summary>
    /// class error event argument
    /// </summary>
    public class ErrorEventArgs : EventArgs
    {
        /// <summary>
        /// error message
        /// </summary>
        private string ErrorMessage;
        private int keythis;

        /// <summary>
        /// Initializes a new instance of the ErrorEventArgs class.
        /// </summary>
        /// <param name="key">
        /// Key
        /// </param>
        /// <param name="message">
        /// String
        /// </param>
        internal ErrorEventArgs(int key, string message)
        {
            // Shares its name with System.IO.ErrorEventArgs. DownloadItems imports System.IO but
            // sits inside namespace ElbeLix, so it binds to this type first.
            this.ErrorMessage = message;
            this.keythis = key;
        }

        /// <summary>
        /// Gets or sets errormessage
        /// </summary>
        public string errorMessage
        {
            get
            {
                return this.ErrorMessage;
            }

            // A handler can replace the message, and later handlers given the same args instance
            // see the new text.
            set
            {
                this.ErrorMessage = value;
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
