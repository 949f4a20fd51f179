using System;

namespace zalraRex
{
    public class DownloadEventArgs:EventArgs
    {
        /// <summary>
        /// True when the file was downloaded, false when the download failed.
        /// </summary>
        public bool FileSaved;


        public DownloadEventArgs(bool fileSaved) 
        {
            FileSaved = fileSaved;
        }
    }

}
