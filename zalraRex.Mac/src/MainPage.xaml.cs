/*
 * Verifies an order against a web API using the email, zip and order number typed into the form,
 * then downloads the order's photos, videos and snapshots through a platform download service into
 * a chosen folder. OnVerifyButtonClicked checks the order, reads the three counts and fills the
 * photos, videos and snapshots lists. OnDownloadClicked then runs DownloadPhotos, DownloadVideos
 * and DownloadSnapshots one after another, and each of them reads those lists. The page and the
 * download service share dmpDownloadFile.baseDirectory, which the page keeps equal to the Folder
 * text. The CancelDownload flag lets a second click stop a run between items.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;
using zalraRex.Models;
using Xamarin.Forms.Xaml;

namespace zalraRex
{
    public partial class MainPage : ContentPage
    {
        HttpClient _client;
        /// <summary>
        /// These lists are filled by OnVerifyButtonClicked only for kinds whose count is above
        /// zero. A list that stays null makes its download method skip the loop and report zero
        /// items.
        /// </summary>
        List < Photo > photos;
        List<Video> videos;
        List<Snapshot> snapshots;
        /// <summary>
        /// A second click on the download button sets this flag. Each download loop reads it before
        /// starting the next item, so a file already being fetched finishes first.
        /// </summary>
        bool CancelDownload;
        /// <summary>
        /// The download service is resolved through DependencyService when the page is created.
        /// Relative file names are saved under its baseDirectory and checked against it.
        /// </summary>
        IdmpFileDownload dmpDownloadFile = DependencyService.Get<IdmpFileDownload>();

        public MainPage()
        {
            InitializeComponent();
            _client = new HttpClient();
            
            // The form is reset before the debugger block fills in test values, so those values
            // survive the reset.
            ResetFormLabels();
            if (System.Diagnostics.Debugger.IsAttached)
            {

                //// testing order 818452 photo and video
                Email.Text = "test.customer@example.com";
                Zipcode.Text = "46507";
                OrderID.Text = "818452";
            }
        }

        /// <summary>
        /// Returns the page to its state before verification. The folder is set to the user's
        /// Pictures folder, every field and label is cleared, and all progress panels and the
        /// download button are hidden, so only the order form shows.
        /// </summary>
        private void ResetFormLabels()
        {
            string sFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures);


            Folder.Text = sFolder;
            // The download service's base directory starts equal to the displayed folder, the
            // Pictures folder.
            dmpDownloadFile.baseDirectory = Folder.Text;
            Email.Text = string.Empty;
            Zipcode.Text = string.Empty;
            OrderID.Text = string.Empty;

            lblPhotoCount.Text = string.Empty;
            lblCurrentFolder.Text = string.Empty;
            lblCurrentFileName.Text = string.Empty;

            lblVideoCount.Text = string.Empty;
            lblCurrentVideoName.Text = string.Empty;

            lblSnapshotCount.Text = string.Empty;
            lblCurrentSnapshotName.Text = string.Empty;

            // The bars start at 0.01 rather than zero.
            this.pbProgressPhoto.Progress = 0.01;
            this.pbProgressVideo.Progress = 0.01;
            this.pbProgressSnapshots.Progress = 0.01;

            this.pnlProgress.IsVisible = false;

            this.slSnapProgress.IsVisible = false;
            this.slVideoProgress.IsVisible = false;
            this.slPhotoProgress.IsVisible = false;
            this.btnDownload.IsVisible = false;
            this.OrderDetails.IsVisible = true;
            this.pbProgressPhoto.IsVisible = false;
            this.pbProgressVideo.IsVisible = false;
            this.pbProgressSnapshots.IsVisible= false;
            this.pbFileDownloadProgress.IsVisible = false;



        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

        }

        /// <summary>
        /// With a debugger attached, the test values are written again each time the page appears,
        /// and they replace whatever was typed.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (System.Diagnostics.Debugger.IsAttached)
            {
                ////testing order 818452 photo and video
                Email.Text = "test.customer@example.com";
                Zipcode.Text = "46507";
                OrderID.Text = "818452";
            }
        }


        /// <summary>
        /// Fetches the photo list as JSON. The order ID and zip go into the query unencoded. A
        /// non-success status makes GetStringAsync throw, and the exception reaches the catch in
        /// OnVerifyButtonClicked.
        /// </summary>
        async Task<List<Photo>> GetImageListAsync(string sOrderID, string sZip)
        {
            string sUrl = $"https://www.scanservice.example/api/api/photos/get?oId={sOrderID}&sZip={sZip}";
            using (var client = new HttpClient())
            {
                string sJson = await client.GetStringAsync(sUrl);

                return JsonConvert.DeserializeObject<List<Photo>>(sJson);



            }
        }

        /// <summary>
        /// Same request and error path as the photo list, against the video endpoint.
        /// </summary>
        async Task<List<Video>> GetVideoListAsync(string sOrderID, string sZip)
        {
            string sUrl = $"https://www.scanservice.example/api/api/videos/get?oId={sOrderID}&sZip={sZip}";
            using (var client = new HttpClient())
            {
                string sJson = await client.GetStringAsync(sUrl);
                return JsonConvert.DeserializeObject<List<Video>>(sJson);
            }
        }
        /// <summary>
        /// Same request and error path as the photo list, against the snapshot endpoint.
        /// </summary>
        async Task<List<Snapshot>> GetSnapshotListAsync(string sOrderID, string sZip)
        {
            string sUrl = $"https://www.scanservice.example/api/api/snapshots/get?oId={sOrderID}&sZip={sZip}";
            using (var client = new HttpClient())
            {
                string sJson = await client.GetStringAsync(sUrl);
                return JsonConvert.DeserializeObject<List<Snapshot>>(sJson);
            }
        }

        /// <summary>
        /// Sends the order fields together with the device's type, idiom, maker, model, name,
        /// platform and version. The reply is deserialized into a VerifyOrder, and a JSON null
        /// reply gives null.
        /// </summary>
        async Task<VerifyOrder> VerifyOrderAsync(string sOrderID, string sEmail, string sZip)
        {

            // The email and the device details are URL-encoded because they can contain spaces or
            // symbols such as '+' and '&'. The order number and zip are inserted as entered.
            string url = $"https://www.scanservice.example/api/api/verify/get?OrderID={sOrderID}&email={WebUtility.UrlEncode(sEmail)}&sZip={sZip}&DeviceType={WebUtility.UrlEncode(DeviceInfo.DeviceType.ToString())}&Idiom={WebUtility.UrlEncode(DeviceInfo.Idiom.ToString())}&Manufacturer={WebUtility.UrlEncode(DeviceInfo.Manufacturer)}&Model={WebUtility.UrlEncode(DeviceInfo.Model)}&Name={WebUtility.UrlEncode(DeviceInfo.Name)}&Platform={WebUtility.UrlEncode(DeviceInfo.Platform.ToString())}&Version={WebUtility.UrlEncode(DeviceInfo.VersionString)}";
            using (var client = new HttpClient())
            {
                string sJson = await client.GetStringAsync(url);
                return JsonConvert.DeserializeObject<VerifyOrder>(sJson);
            }
        }

        /// <summary>
        /// Downloads each photo in list order and updates the preview, the labels and the bar. It
        /// returns false on cancel or when the user declines a retry, and true otherwise. A null
        /// list counts as zero photos.
        /// </summary>
        async Task<bool> DownloadPhotos()
        {
            uint iProgress = 1;
            pbProgressPhoto.IsVisible = true;
            // photos?.Count is a nullable int, so the object overload of Convert is used, and it
            // turns null into 0.
            uint iPhotoCount = Convert.ToUInt32(photos?.Count);
            if (photos != null)
            {
                foreach (Photo p in photos)
                {
                    if (CancelDownload)
                    {
                        lblPhotoCount.Text = "Download Canceled";
                        return false;
                    }
                    string sPhotoFileURL = $"https://www.scanservice.example/photos/full/{OrderID.Text}/{p.id}.jpg";
                    // The saved name is the photo's folder joined with its name, with every ".tif"
                    // changed to ".jpg". For example, folder "Roll1" and name "A01.tif" give
                    // "Roll1/A01.jpg", with the platform's separator. The replace is
                    // case-sensitive.
                    string sFileName = Path.Combine(p.Folder, p.Name.Replace(".tif", ".jpg"));
                    lblCurrentFolder.Text = $"Folder: {p.Folder}";
                    lblCurrentFileName.Text = $"File:     {p.Name.Replace(".tif", ".jpg")}";

                    // A file is skipped when its path would leave the base folder or when it
                    // already exists there. A rerun therefore fetches only the files that are
                    // still missing.
                    if (IsInsideDownloadFolder(sFileName) && !File.Exists(Path.Combine(dmpDownloadFile.baseDirectory, sFileName)))
                    {
                        bool bTryAgain = true;
                        // The same file is retried for as long as the user answers Yes. Cancel
                        // ends the whole photo run with false.
                        while (bTryAgain)
                        {
                            bTryAgain = false;
                            if (!await dmpDownloadFile.DownloadFile(sPhotoFileURL, sFileName))
                            {
                                if (await DisplayAlert("Download failed", "Do you want to try again.", "Yes", "Cancel"))
                                {
                                    bTryAgain = true;
                                }
                                else
                                {
                                    return false;
                                }

                            }
                        }
                    }

					string sUrl;
					//// Set Image Display
					try
					{
						// The whole URL is lowercased before "/full/" becomes "/large/". So
						// ".../photos/full/818/AB.jpg" turns into ".../photos/large/818/ab.jpg".
						sUrl = sPhotoFileURL.ToLower().Replace("/full/", "/large/");
						this.imgDownloaded.Source = sUrl;
					}
                    catch (Exception)
                    {
                    }

                    await Task.Delay(200);
                    lblPhotoCount.Text = $"Photos: {iProgress} of {iPhotoCount}";
                    // iProgress++ uses the current value before it is incremented. With 3 photos
                    // the bar goes to 1/3, 2/3 and 3/3, and skipped files count as done.
                    await pbProgressPhoto.ProgressTo(iProgress++ / Convert.ToDouble(iPhotoCount), 10, Easing.Linear);

                }
            }
            // The total shown is the list count, including files that were skipped because they
            // already existed.
            lblPhotoCount.Text = $"Photos: {iPhotoCount} Downloaded";
            return true;
        }
        /// <summary>
        /// Works like DownloadPhotos, but the URL and file name come straight from each video
        /// record. The thumbnail preview is set before the file is fetched, not after.
        /// </summary>
        async Task<bool> DownloadVideos()
        {
            uint iProgress = 1;
            pbProgressVideo.IsVisible = true;
            uint iVideoCount = Convert.ToUInt32(videos?.Count);
            if (videos != null)
            {
                foreach (Video p in videos)
                {
                    if (CancelDownload)
                    {
                        lblVideoCount.Text = "Download Canceled";
                        return false;
                    }

                    string sVideoFileURL = p.VideoFileURL;
                    string sFileName = p.VideoFileName;
                    lblCurrentVideoName.Text = $"File:     {p.VideoFileName}";

                    try
                    {
                        this.imgDownloaded.Source = p.VideoThumbnailImageUrl;
                    }
                    catch (Exception)
                    {
                    }

                    await Task.Delay(200);

                    if (IsInsideDownloadFolder(sFileName) && !File.Exists(Path.Combine(dmpDownloadFile.baseDirectory, sFileName)))
                    {
                        bool bTryAgain = true;
                        while (bTryAgain)
                        {
                            bTryAgain = false;
                            if (!await dmpDownloadFile.DownloadFile(sVideoFileURL, sFileName))
                            {
                                if (await DisplayAlert("Download failed", "Do you want to try again.", "Yes", "Cancel"))
                                {
                                    bTryAgain = true;
                                }
                                else
                                {
                                    return false;
                                }

                            }
                        }
                    }
                    lblVideoCount.Text = $"Videos: {iProgress} of {iVideoCount}";
                    await pbProgressVideo.ProgressTo(iProgress++ / Convert.ToDouble(iVideoCount), 10, Easing.Linear);

                }
            }
            lblVideoCount.Text = $"Videos: {iVideoCount} Downloaded";
            return true;
        }
        /// <summary>
        /// Works like DownloadPhotos, but the folder and existence check sits inside the retry loop
        /// and is run again on each attempt. The preview is shown after the file is handled.
        /// </summary>
        async Task<bool> DownloadSnapshots()
        {
            uint iProgress = 1;
            pbProgressSnapshots.IsVisible = true;
            uint iSnapshotCount = Convert.ToUInt32(snapshots?.Count);
            if (snapshots != null)
            {
                foreach (Snapshot p in snapshots)
                {
                    if (CancelDownload)
                    {
                        lblSnapshotCount.Text = "Download Canceled";
                        return false;
                    }
                    string sSnapshotFileURL = p.SnapshotUrl;
                    string sFileName = p.SnapshotFileName;
                    lblCurrentSnapshotName.Text = $"File:     {p.SnapshotFileName}";

                    bool bTryAgain = true;
                    while (bTryAgain)
                    {
                        bTryAgain = false;
                        if (IsInsideDownloadFolder(sFileName) && !File.Exists(Path.Combine(dmpDownloadFile.baseDirectory, sFileName)))
                        {
                            if (!await dmpDownloadFile.DownloadFile(sSnapshotFileURL, sFileName))
                            {
                                if (await DisplayAlert("Download failed", "Do you want to try again.", "Yes", "Cancel"))
                                {
                                    bTryAgain = true;
                                }
                                else
                                {
                                    return false;
                                }

                            }
                        }
                    }
                    try
                    {
                        this.imgDownloaded.Source = p.SnapshotUrl;
                    }
                    catch (Exception)
                    {
                    }

                    await Task.Delay(200);
                    lblSnapshotCount.Text = $"Snapshots: {iProgress} of {iSnapshotCount}";
                    await pbProgressSnapshots.ProgressTo(iProgress++ / Convert.ToDouble(iSnapshotCount), 10, Easing.Linear);

                }
            }
            lblSnapshotCount.Text = $"Snapshots: {iSnapshotCount} Downloaded";
            return true;
        }
        
        /// <summary>
        /// The button text selects the mode. "Begin Download" starts a run, and any other text
        /// cancels one. The folder is created first if it is missing.
        /// </summary>
        async void OnDownloadClicked(object sender, EventArgs e)
        {
            string sDirectory = Folder.Text;
            if (!Directory.Exists(sDirectory))
            {
                try
                {

                    Directory.CreateDirectory(sDirectory);
                }
                catch (Exception exc)
                {
                    await DisplayAlert("Alert", "Failed to Create Directory " + Folder.Text + ".  Use the Operating System (OS) to create your folder then select it.  Your OS may not allow this application to write to some protected folders or drives. " + exc.Message, "OK");
                    // If the folder cannot be created, the handler stops before the base directory
                    // or the progress panels change.
                    return;
                }
            }
            // The base directory follows the Folder text, whether it was typed, picked or just
            // created.
            dmpDownloadFile.baseDirectory = Folder.Text;


            this.pbFileDownloadProgress.IsVisible = true;
            this.pbFileDownloadProgress.Progress = 0;
            this.pnlProgress.IsVisible = true;

            if (btnDownload.Text == "Begin Download")
            {
                CancelDownload = false;
                btnDownload.Text = "Cancel";
                // The handler feeds the per-file bar from the download service's progress events.
                // It is removed before it is added, so a later run does not add it twice.
                dmpDownloadFile.OnFileDownloadProgress -= DlProgress;
                dmpDownloadFile.OnFileDownloadProgress += DlProgress;
                 // The three kinds run in sequence, and their results are ignored. After a cancel,
                 // the later methods see the flag at their first item and return at once. When the
                 // user declines a retry, only that kind stops and the next kind still runs.
                 await DownloadPhotos();
                 await DownloadVideos();
                 await DownloadSnapshots();
                 btnDownload.Text = "Begin Download";


            }
            else
            {
                // This only raises the flag. The run started by the earlier click keeps going
                // until its loop next checks the flag.
                CancelDownload = true;
                btnDownload.Text = "Begin Download";
            }

        }
        /// <summary>
        /// Accepts a relative name only if it resolves inside the base folder. An empty base means
        /// the current directory. The root gets exactly one trailing separator, so "/Pics2/x" does
        /// not pass for root "/Pics/". With base "/Pics", "R1/a.jpg" resolves to "/Pics/R1/a.jpg"
        /// and passes, while "../a.jpg" resolves to "/a.jpg" and fails. A rooted name replaces the
        /// base in Path.Combine and so must itself lie inside. Invalid paths throw and return
        /// false. The comparison ignores case.
        /// </summary>
        private bool IsInsideDownloadFolder(string sFileName)
        {
            if (string.IsNullOrEmpty(sFileName))
                return false;
            try
            {
                string sBase = string.IsNullOrEmpty(dmpDownloadFile.baseDirectory) ? "." : dmpDownloadFile.baseDirectory;
                string sRoot = Path.GetFullPath(sBase).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string sFull = Path.GetFullPath(Path.Combine(sRoot, sFileName));
                return sFull.StartsWith(sRoot, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void DlProgress(object sender, OnFileDownloadProgress e)
        {
            // The service reports 0 to 100, and the bar takes 0 to 1, so 45 becomes 0.45. The bar
            // is written only when the value changes.
            double dFraction = (e.ProgressPercentage / 100d);
            double old = pbFileDownloadProgress.Progress;
            if (dFraction != old)
            {
                pbFileDownloadProgress.Progress = dFraction;

            }
        }

        /// <summary>
        /// The path comes from the download service's folder picker, and both the displayed folder
        /// and the base directory take it.
        /// </summary>
        void OncmdFolderClicked(object sender, EventArgs e)
        {
            string sFolder = dmpDownloadFile.GetSavePath();
            Folder.Text = sFolder;
            dmpDownloadFile.baseDirectory = sFolder;
        }

        private async void OnVerifyButtonClicked(object sender, EventArgs e)
        {
            // The Reset mode only clears the order number and hides the video panel, and it makes
            // no server call.
            if (btnVerify.Text.Contains("Reset"))
            {
                btnVerify.Text = "Verify Order";
                OrderID.Text = "";
                slVideoProgress.IsVisible = false;
              
                return;
            }

            string sEmail = Email.Text;
            string sZip = Zipcode.Text;
            string sOrderID = OrderID.Text;
            // Verification, counts and lists all come from the server. A lost connection, an error
            // status or an answer that is not an order is shown, and the app keeps running.
            try
            {
                VerifyOrder verify = await VerifyOrderAsync(sOrderID, sEmail, sZip);
                // On a failed match the fields stay editable, so the customer can correct them and
                // verify again. An empty answer gives no order and counts as a failed match.
                if (verify == null || !verify.isValid)
                {
                    await DisplayAlert("Order Verification Failed", "The information you provided does not match our records.  Please check the details.\r\n" + verify?.sErrorMessage, "Cancel");
                    return;
                }
                // Locking the fields ties the lists fetched next to the order that was just
                // verified.
                Email.IsEnabled = false;
                Zipcode.IsEnabled = false;
                OrderID.IsEnabled = false;
                btnVerify.Text = "Verified! ";

                string sPhotoCount = "0";
                string sVideoCount = "0";
                string sSnapCount = "0";
                // Each count endpoint is expected to return a plain number as its body. The three
                // requests run one after another on one client.
                using (var client = new HttpClient())
                {
                    string url = $"https://www.scanservice.example/api/api/photos/GetCount?oid={sOrderID}&sZip={sZip}";
                    sPhotoCount = await client.GetStringAsync(url);

                    url = $"https://www.scanservice.example/api/api/videos/GetCount?oid={sOrderID}&sZip={sZip}";
                    sVideoCount = await client.GetStringAsync(url);

                    url = $"https://www.scanservice.example/api/api/snapshots/GetCount?oid={sOrderID}&sZip={sZip}";
                    sSnapCount = await client.GetStringAsync(url);
                }
                // Text that is not a number throws FormatException, and a negative number throws
                // OverflowException. Both land in the catch below. For example, "12" becomes 12.
                uint iPhotoCount = Convert.ToUInt32(sPhotoCount);
                uint iVideoCount = Convert.ToUInt32(sVideoCount);
                uint iSnapshotCount = Convert.ToUInt32(sSnapCount);
                // The form is swapped for the progress panel only when the order has at least one
                // item of any kind.
                if (iPhotoCount + iVideoCount + iSnapshotCount > 0)
                {
                    pnlProgress.IsVisible = true;
                    OrderDetails.IsVisible = false;
                    this.btnDownload.IsVisible = true;
                    this.btnDownload.IsEnabled = true;
                }
                if (iPhotoCount > 0)
                {
                    slPhotoProgress.IsVisible = true;
                    lblPhotoCount.Text = $"Photos: {iPhotoCount}";
                    // The second argument is the animation length in milliseconds, so the bar
                    // slides to zero over a time equal to the count. For example, 250 photos take
                    // 250 ms.
                    await pbProgressPhoto.ProgressTo(0.00, iPhotoCount, Easing.Linear);
                    photos = await GetImageListAsync(sOrderID, sZip);
                }
                if (iVideoCount > 0)
                {
                    slVideoProgress.IsVisible = true;
                    lblVideoCount.Text = $"Videos: {iVideoCount}";
                    await pbProgressVideo.ProgressTo(0.00, iVideoCount, Easing.Linear);
                    videos = await GetVideoListAsync(sOrderID, sZip);
                }
                if (iSnapshotCount > 0)
                {
                    slSnapProgress.IsVisible = true;
                    lblSnapshotCount.Text = $"Snapshots: {iSnapshotCount}";
                    await pbProgressSnapshots.ProgressTo(0.00, iSnapshotCount, Easing.Linear);
                    snapshots = await GetSnapshotListAsync(sOrderID, sZip);
                }
            }
            catch (Exception ex)
            {
                // Any failure from verification, the counts or the lists ends up here, with its
                // message shown. Lists fetched before the failure stay set.
                await DisplayAlert("Alert", "Error:  Server says " + ex.Message, "OK");
            }

        }
    }
}
