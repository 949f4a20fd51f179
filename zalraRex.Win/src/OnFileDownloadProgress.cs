using System;

namespace zalraRex
{
    // Event args for the percentage progress of a download
    public class OnFileDownloadProgress : EventArgs
    {

        /// <summary>
        /// Percentage from 0 to 100. It is 0 at the start of a download and 100 when it completes.
        /// </summary>
        public double ProgressPercentage;

        public OnFileDownloadProgress(double progressPercentage)
        {
            ProgressPercentage = progressPercentage;
        }
    }
}
