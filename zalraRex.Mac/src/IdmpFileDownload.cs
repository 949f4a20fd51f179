using zalraRex.Models;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace zalraRex
{
    /// <summary>
    /// Download contract whose results arrive both as a returned bool and through events.
    /// </summary>
    public interface IdmpFileDownload
    {

        Task<bool> DownloadFile(string url, string folder);

        event EventHandler<DownloadEventArgs> OnFileDownloaded;

        event EventHandler<OnFileDownloadProgress> OnFileDownloadProgress;

        string GetSavePath();

        string baseDirectory { get; set; }

        /// <summary>
        /// bAddIxtetra is passed through unchanged; its effect lies with the implementer.
        /// </summary>
        Task<string> GetOSDefaultPicturesAsync(bool bAddIxtetra);

    }
}
