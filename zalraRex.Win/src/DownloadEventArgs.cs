using System;

namespace zalraRex
{
    public class DownloadEventArgs:EventArgs
    {
        /// <summary>
        /// True when the file was downloaded, false when the download failed.
        /// </summary>
        public bool FileSaved;

        /// <summary>
        /// Why the download failed; empty when it succeeded.
        /// </summary>
        public string ErrorMessage;


        public DownloadEventArgs(bool fileSaved) 
        {
            FileSaved = fileSaved;
        }

        public DownloadEventArgs(bool fileSaved, string errorMessage) : this(fileSaved)
        {
            ErrorMessage = errorMessage;
        }
    }

}
