using System;
using System.Threading.Tasks;
using System.Net;
using System.ComponentModel;
using AppKit;
using Foundation;
using System.IO;

[assembly: Xamarin.Forms.Dependency(typeof(zalraRex.Mac.MacdmpFileDownload))]

namespace zalraRex.Mac
{
	public class MacdmpFileDownload : IdmpFileDownload
	{
		string _baseDirectory = string.Empty;
		string IdmpFileDownload.baseDirectory { get => _baseDirectory; set => _baseDirectory = value; }
		/// <summary>
		/// Static, so shared by every instance and download; repeated percentages are dropped.
		/// </summary>
		private static double previousProgressValue;

		public MacdmpFileDownload()
		{
		}

		public event EventHandler<DownloadEventArgs> OnFileDownloaded;
		public event EventHandler<OnFileDownloadProgress> OnFileDownloadProgress;
		
		public async Task<bool> DownloadFile(string url, string filename)
		{
			// The folder is asked for once and reused, so later downloads skip the panel.
			if (_baseDirectory == string.Empty) 
			{
				_baseDirectory = GetSavePath();
			}

			// An empty path means the panel was cancelled, and nothing is downloaded or reported.
			if (_baseDirectory == string.Empty) 
			{
				return false;
			}

			string fullpath = System.IO.Path.Combine(_baseDirectory, filename);

			// The filename may hold subfolders, so they are created before the write.
			System.IO.Directory.CreateDirectory(Path.GetDirectoryName(fullpath));

			try 
			{
					OnFileDownloadProgress.Invoke(this, new OnFileDownloadProgress(0));

					// start download; the client is disposed when the try block ends, also on failure
					using var webClient = new WebClient();
					// Handlers attach per WebClient, so each download reports its own progress and
					// completion.
					webClient.DownloadProgressChanged += wc_DownloadProgressChanged;
					webClient.DownloadFileCompleted += Completed;
					// On failure Completed reports it through OnFileDownloaded, and the catch
					// returns false.
					await webClient.DownloadFileTaskAsync(new Uri(url), fullpath);
	
				return true;
			}
			catch (Exception ex) 
			{
				// A failed download may leave an empty file, which a rerun would skip as saved.
				File.Delete(fullpath);
				// A WebException comes from the WebClient, whose Completed handler has already reported it.
				if (OnFileDownloaded != null && !(ex is WebException)) {						
					OnFileDownloaded.Invoke(this, new DownloadEventArgs(false, ex.Message));
				}
			}
			return false;
		}

		public async Task<string> GetOSDefaultPicturesAsync(bool bAddIxtetra)
		{
			//https://docs.microsoft.com/en-us/xamarin/xamarin-forms/app-fundamentals/file-system-helpers/?tabs=macos

			string defaultPicture = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
			if (bAddIxtetra) {
				defaultPicture = Path.Combine(defaultPicture, "ixtetra");
			}
			return defaultPicture;
		}

		public string GetSavePath()
		{
			var imagePanel = NSOpenPanel.OpenPanel;
			imagePanel.CanChooseFiles = false;
			imagePanel.CanChooseDirectories = true;
			imagePanel.CanCreateDirectories = true;

			//optional
			imagePanel.AllowedFileTypes = new string[] { "jpg", "png", "mov", "mp4"};		// filter only for image and mov and mp4

			// A return of 1 means the user pressed Open; any other result yields an empty path.
			if (imagePanel.RunModal() == 1)
			{ // if user click OPEN 			
				NSUrl url = imagePanel.Urls[0];
				if (url != null)
				{
					string path = url.Path;
					imagePanel.Close();
					return path;
				}
			}
			imagePanel.Close();
			return string.Empty;
		}

		void wc_DownloadProgressChanged (object sender, DownloadProgressChangedEventArgs e)
		{
			if (previousProgressValue != e.ProgressPercentage) 
			{
				previousProgressValue = e.ProgressPercentage;
				OnFileDownloadProgress.Invoke(this, new OnFileDownloadProgress(e.ProgressPercentage));
			}
		}

		void Completed (object sender, AsyncCompletedEventArgs e)
		{
			if (e.Error != null) {
				if (OnFileDownloaded != null) {					
					OnFileDownloaded.Invoke(this, new DownloadEventArgs(false, e.Error.Message));
				}
			} else {
				// Forces a final 100 before success is reported.
				OnFileDownloadProgress.Invoke(this, new OnFileDownloadProgress(100));
				if (OnFileDownloaded != null) {
					OnFileDownloaded.Invoke(this, new DownloadEventArgs(true, string.Empty));	// consistent for show error message
				}
			}
		}
	}
}
