using System;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Threading.Tasks;
using System.ComponentModel;


namespace zalraRex.Win
{
    public class WindmpDownloadFile : IdmpFileDownload
    {


        private string _baseDirectory = string.Empty;
        public string baseDirectory
        {
            get { 
                return _baseDirectory;
            }
            set {
                _baseDirectory = value ;
            }
        }

        private string fileSaveDirectory;
        private string DownloadsFolder;
        private string PictureLibrary;

        public event EventHandler<DownloadEventArgs> OnFileDownloaded;

        public WindmpDownloadFile()
        {
        }


        /// <summary>
        /// Will download the file as a stream to be provided to the OnFileDownload event.
        /// </summary>
        public async Task<bool> DownloadFile(string url, string filename)
        {
            bool bRet = false;

            // The folder prompt happens once per instance, because the chosen path is stored in
            // the field and reused by later calls.
            if (string.IsNullOrEmpty(_baseDirectory))
            {
                 _baseDirectory = GetSavePath();
            }

            // GetSavePath returns the Pictures folder when the dialog is cancelled, so this check
            // only returns false when that lookup also yields nothing.
            if (string.IsNullOrEmpty(_baseDirectory)) {
                return false;
            }



            // combine the file name for the full path
            string path = Path.Combine(_baseDirectory, filename);

            // the file must end up inside the base directory.
            string basePath = Path.GetFullPath(_baseDirectory);
            // Adding the trailing separator means a sibling folder such as "photos2" no longer
            // matches a base of "photos" in the prefix test below.
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            // Rejects file names that resolve outside the base directory, for example "..\x.jpg"
            // or a rooted path, which Path.Combine would otherwise let through.
            if (!Path.GetFullPath(path).StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            // check if the file exists..no need to do all the work if it is not needed.

            if (File.Exists(path))
            {

                // An existing file counts as saved, but in this case no OnFileDownloaded event is
                // raised.
                bRet = true;

                // file already exist stop here
                return bRet;
            }


            // split the directory from the file name.
            string folder = Path.GetDirectoryName(path);

            // create the directory - if unable to create, we are done.
            try
            {
                // CreateDirectory succeeds when the folder already exists, so nested names in
                // filename are created as needed.
                Directory.CreateDirectory(folder);
            }
            catch (Exception e)
            {
                MessageBox.Show("Error creating directory.  Windows may not allow this application to create files in your chosen folder. Choose a different location: "  + e.Message);

                // user has selected a downloads folder which windows does not allow this code to write to.  Prompt to change it.
                return false;
            }


            try
            {
                // Resets listeners to 0 before each file. This throws if nobody has subscribed to
                // OnFileDownloadProgress, and the catch below then reports the file as failed.
                OnFileDownloadProgress.Invoke(this, new OnFileDownloadProgress(0));

                // Disposed when the try block ends, also when the await throws.
                using WebClient webClient = new WebClient(); // WebClient class inherits IDisposable

                webClient.DownloadProgressChanged += wc_DownloadProgressChanged;

                webClient.DownloadFileCompleted += Completed;

                // wait for a response from the server
                await webClient.DownloadFileTaskAsync(new Uri(url), path).ConfigureAwait(false);

                bRet = true;
            }
            catch(Exception ex)
            {
                // A failed download may leave an empty file, which a retry would take as saved.
                File.Delete(path);

                // Let the items know that the download failed. A WebException comes from WebClient,
                // whose Completed handler has already reported it.
                if (OnFileDownloaded != null && !(ex is WebException))
                {
                    OnFileDownloaded?.Invoke(this, new DownloadEventArgs(false));
                }

            }

            return bRet;
        }

        // avoid feedback and spamming the UI.
        private static double previousProgressValue = 0;
        public event EventHandler<OnFileDownloadProgress> OnFileDownloadProgress;

        public async Task<string> GetOSDefaultPicturesAsync(bool bAddIxtetra)
        {
            // https://learn.microsoft.com/en-us/dotnet/api/system.environment.specialfolder?view=net-7.0
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
                if (bAddIxtetra)
                {
                    // The subfolder is only added to the returned path and is never created here.
                    folder = Path.Combine(folder, @"ixtetra");
                }
            return folder;

        }



        public string GetSavePath() {

            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {

                    return dialog.SelectedPath;
                }
            }

            return( Environment.GetFolderPath(Environment.SpecialFolder.MyPictures)) ;
        }

        private void wc_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // WebClient reports progress for every chunk it receives. Only a change in the whole
            // percentage is passed on, so at most about 101 updates reach the UI per file.
            if (previousProgressValue != e.ProgressPercentage)
            {
                // stop firing off this event all the time
                previousProgressValue = e.ProgressPercentage;
                OnFileDownloadProgress.Invoke(this, new OnFileDownloadProgress(e.ProgressPercentage));
            }

        }

        /// <summary>
        /// Runs when WebClient finishes, on either success or error. Success always sends 100
        /// before reporting that the file was saved.
        /// </summary>
        private void Completed(object sender, AsyncCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                OnFileDownloadProgress.Invoke(this, new OnFileDownloadProgress(100));
                   if (OnFileDownloaded != null)
                   OnFileDownloaded?.Invoke(this, new DownloadEventArgs(true));

            }
            else
            {
                if (OnFileDownloaded != null)
                {
                    OnFileDownloaded?.Invoke(this, new DownloadEventArgs(false));
                }



            }

        }
    }
}
