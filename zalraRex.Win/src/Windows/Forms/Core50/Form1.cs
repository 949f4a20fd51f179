/*
 * Verifies a customer's order against a web API, then downloads the order's photos, videos and
 * snapshots into a local folder while showing progress. btnVerify_Click checks the order, reads
 * the three item counts and fills the photos, videos and snapshots lists. btnDownload_Click later
 * walks those lists in that order through DownloadPhotos, DownloadVideos and DownloadSnapshots.
 * The shared dmpDownloadFile object does each file transfer and raises the per-file progress that
 * dlProgress shows. It also holds the base directory that IsInsideBaseDirectory checks each target
 * path against, and the CancelDownload flag, set by a second press of the download button, is read
 * before each item.
 */
using System.Diagnostics;
using zalraRex.Models;
using zalraRex.Win;
using Newtonsoft.Json;


namespace zalraRex.Windows.Forms.Core50
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Each request URL is this base, then an endpoint path such as "verify/get" or
        /// "photos/GetCount", then a query string.
        /// </summary>
        private const string APIRoute = "https://www.photoarchive.example/api/api/";
        private HttpClient _client;

        /// <summary>
        /// Filled by btnVerify_Click only when the photo count is above zero, and read by
        /// DownloadPhotos; it stays null if no such fetch happened, which the download methods
        /// treat as an empty list.
        /// </summary>
        List<Photo> photos;

        List<Video> videos;

        List<Snapshot> snapshots;

        /// <summary>
        /// Shared by all three download methods; its baseDirectory must track the Folder box,
        /// because IsInsideBaseDirectory resolves every file name against it.
        /// </summary>
        WindmpDownloadFile dmpDownloadFile = new();

        /// <summary>
        /// Set when the user cancels the running download
        /// </summary>
        private bool CancelDownload;

        public Form1()
        {
            // ResetFormLabels runs before the debugger test values are filled in, so it does not
            // clear them.
            this.InitializeComponent();
            this._client = new HttpClient();
            this.ResetFormLabels();

            if (Debugger.IsAttached)
            {
                this.Email.Text = "customer@mail.example";
                this.Zipcode.Text = "12345";
                this.OrderID.Text = "100000";
            }
        }

        /// <summary>
        /// Puts the form into its pre-verification state: folder set to the user's Pictures
        /// directory with dmpDownloadFile kept in step, inputs and labels cleared, and every
        /// progress bar and the download button hidden until a verification finds items.
        /// </summary>
        private void ResetFormLabels()
        {
            string sPictureDir = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);

            this.Folder.Text = sPictureDir;
            dmpDownloadFile.baseDirectory = this.Folder.Text;

            this.Email.Text = string.Empty;
            this.Zipcode.Text = string.Empty;
            this.OrderID.Text = string.Empty;

            this.lblPhotoCount.Text = string.Empty;
            this.lblCurrentFolder.Text = string.Empty;
            this.lblCurrentFileName.Text = string.Empty;
            this.lblVideoCount.Text = string.Empty;
            this.lblSnapshotCount.Text = string.Empty;
            this.pbProgressPhoto.Value = 0;
            this.pbProgressVideo.Value = 0;
            this.pbProgressSnapshots.Value = 0;
            this.btnDownload.Visible = false;
            this.pbProgressPhoto.Visible = false;
            this.pbProgressVideo.Visible = false;
            this.pbProgressSnapshots.Visible = false;
            this.pbFileDownloadProgress.Visible = false;
            // The per-file bar works in percent, matching the ProgressPercentage values that
            // dlProgress writes into it.
            pbFileDownloadProgress.Maximum = 100;
            pbFileDownloadProgress.Minimum = 0;
        }

        /// <summary>
        /// Returns the deserialized verification result, or null after showing the error text when
        /// the request or parsing throws, so the caller can simply return on null without a second
        /// message.
        /// </summary>
        private async Task<VerifyOrder?> VerifyOrderAsync(string sOrderID, string sEmail, string sZip)
        {
            // Only the email is escaped; the order ID and zip code go into the query exactly as
            // typed.
            var sURL = APIRoute + "verify/get" + $"?OrderID={sOrderID}&email={Uri.EscapeDataString(sEmail)}&sZip={sZip}&DeviceType=WindowsPC";

            try
            {
                using (HttpClient client = new HttpClient())
                {
                    string sResponse = await client.GetStringAsync(sURL);
                    return JsonConvert.DeserializeObject<VerifyOrder>(sResponse);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error:  Server says " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Unlike VerifyOrderAsync this has no catch, so a request or parse failure propagates to
        /// the try block in btnVerify_Click; the video and snapshot list methods behave the same.
        /// </summary>
        private async Task<List<Photo>> GetImageListAsync(string sOrderID, string sZip)
        {
            var sURL = APIRoute + "photos/get" + $"?oId={sOrderID}&sZip={sZip}";

            using (HttpClient client = new HttpClient())
            {
                string sResponse = await client.GetStringAsync(sURL);
                return JsonConvert.DeserializeObject<List<Photo>>(sResponse);
            }
        }

        private async Task<List<Video>> GetVideoListAsync(string sOrderID, string sZip)
        {
            var sURL = APIRoute + "videos/get" + $"?oId={sOrderID}&sZip={sZip}";

            using (HttpClient client = new HttpClient())
            {
                string sResponse = await client.GetStringAsync(sURL);
                return JsonConvert.DeserializeObject<List<Video>>(sResponse);
            }
        }

        private async Task<List<Snapshot>> GetSnapshotListAsync(string sOrderID, string sZip)
        {
            var sURL = APIRoute + "snapshots/get" + $"?oId={sOrderID}&sZip={sZip}";

            using (HttpClient client = new HttpClient())
            {
                string sResponse = await client.GetStringAsync(sURL);
                return JsonConvert.DeserializeObject<List<Snapshot>>(sResponse);
            }
        }

        /// <summary>
        /// Runs verification and preparation in sequence: verify the order, lock the input fields,
        /// fetch the three counts, show the download button if anything exists, then set up each
        /// progress bar and fetch each non-empty list.
        /// </summary>
        private async void btnVerify_Click(object sender, EventArgs e)
        {
            if (this.btnVerify.Text.Contains("Reset"))
            {
                this.btnVerify.Text = "Verify Order";
                this.OrderID.Text = "";
                return;
            }

            string? sEmail = this.Email.Text;
            string? sZip = this.Zipcode.Text;
            string? sOrderID = this.OrderID.Text;
            VerifyOrder? order = await this.VerifyOrderAsync(sOrderID, sEmail, sZip);

            // A null result means VerifyOrderAsync already showed the error, so nothing more is
            // shown here.
            if (order == null)
            {
                return;
            }

            if (!order.isValid)
            {
                MessageBox.Show("The information you provided does not match our records.  Please check the details.\r\n" + order.sErrorMessage, "Order Verification Failed", MessageBoxButtons.OK);
                return;
            }

            // The inputs are locked once the order is valid, so the lists fetched below match the
            // order that was verified.
            this.Email.Enabled = false;
            this.Zipcode.Enabled = false;
            this.OrderID.Enabled = false;
            this.btnVerify.Text = "Verified! ";

            string sPhotoCount = "0";
            string sVideoCount = "0";
            string sSnapshotCount = "0";
            // A server error or a lost connection while the counts and lists are fetched is shown
            // like a failed verification, and pressing the button again fetches them anew.
            try
            {
                // One client serves all three count requests, which run one after another rather
                // than in parallel.
                using (HttpClient client = new HttpClient())

                {
                    var sURL = APIRoute + "photos/GetCount" + $"?oid={sOrderID}&sZip={sZip}";
                    sPhotoCount = await client.GetStringAsync(sURL);

                    sURL = APIRoute + "videos/GetCount" + $"?oid={sOrderID}&sZip={sZip}";
                    sVideoCount = await client.GetStringAsync(sURL);

                    sURL = APIRoute + "snapshots/GetCount" + $"?oid={sOrderID}&sZip={sZip}";
                    sSnapshotCount = await client.GetStringAsync(sURL);
                }

                // Each count endpoint must return a bare integer string. Convert.ToInt32 throws on
                // anything else, and the catch below shows it.
                int iPhotoCount = Convert.ToInt32(sPhotoCount);
                int iVideoCount = Convert.ToInt32(sVideoCount);
                int iSnapshotCount = Convert.ToInt32(sSnapshotCount);

                // Example: counts of 0, 3 and 0 sum to 3, so the download button appears and only
                // the video bar and list are prepared below.
                if (iPhotoCount + iVideoCount + iSnapshotCount > 0)
                {
                    this.btnDownload.Visible = true;
                    this.btnDownload.Enabled = true;
                }
                else
                {
                    MessageBox.Show("There are no photos or videos for this order number.  Please make sure you're using the correct order number.");
                    return;
                }

                if (iPhotoCount > 0)
                {
                    this.lblPhotoCount.Text = "Photos: " + iPhotoCount.ToString();

                    pbProgressPhoto.Minimum = 0;
                    // The bar's maximum is the count from the server, and DownloadPhotos advances
                    // it by one per list item.
                    pbProgressPhoto.Maximum = iPhotoCount;
                    pbProgressPhoto.Value = 0;
            

                    this.photos = await GetImageListAsync(sOrderID, sZip);
                }

                if (iVideoCount > 0)
                {
                    this.lblVideoCount.Text = "Videos: " + iVideoCount.ToString();

                    pbProgressVideo.Minimum = 0;
                    pbProgressVideo.Maximum = iVideoCount;
                    pbProgressVideo.Value = 0;
              

                    videos = await GetVideoListAsync(sOrderID, sZip);
                }

                if (iSnapshotCount > 0)
                {
                    this.lblSnapshotCount.Text = "Snapshots: " + iSnapshotCount.ToString();

                    pbProgressSnapshots.Minimum = 0;
                    pbProgressSnapshots.Maximum = iSnapshotCount;
                    pbProgressSnapshots.Value = 0;

                    this.snapshots = await GetSnapshotListAsync(sOrderID, sZip);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error:  Server says " + ex.Message);
            }
        }

        /// <summary>
        /// Handles dmpDownloadFile's progress event for the file in flight; Convert.ToInt32 turns
        /// the percentage into the bar value, and Update repaints the bar at once instead of
        /// waiting for the message loop.
        /// </summary>
        private void dlProgress(object sender, OnFileDownloadProgress e)
        {
            if (e.ProgressPercentage != pbFileDownloadProgress.Value)
            {
                pbFileDownloadProgress.Value = Convert.ToInt32(e.ProgressPercentage);
            }

            pbFileDownloadProgress.Update();
        }

        /// <summary>
        /// The same button starts a run or, when its text reads "Cancel", requests a stop; the
        /// folder check and the per-file bar reset above the text test happen on both presses.
        /// </summary>
        private async void btnDownload_Click(object sender, EventArgs e)
        {
            var sSavePath = this.Folder.Text;

            // A typed folder that does not exist is created first; if that fails the run does not
            // start.
            if (!Directory.Exists(sSavePath))
            {
                try
                {
                    Directory.CreateDirectory(sSavePath);
                }
                catch (Exception ex)
                {
                    MessageBox.Show($"Failed to Create Directory {this.Folder.Text}.  Use Windows Explorer to create your folder then select it.  Windows may not allow this application to write to some protected folders or drives. " + ex.Message, "Alert", MessageBoxButtons.OK);
                    return;
                }
            }

            // The base directory follows the folder shown, whether it was typed, picked or just
            // created.
            dmpDownloadFile.baseDirectory = this.Folder.Text;

            pbFileDownloadProgress.Visible = true;
            pbFileDownloadProgress.Value = 0;

            if (this.btnDownload.Text == "Begin Download")
            {
                CancelDownload = false;
                this.btnDownload.Text = "Cancel";

                // The handler is removed before it is added, so a later run does not call
                // dlProgress more than once per progress event.
                dmpDownloadFile.OnFileDownloadProgress -= dlProgress;
                dmpDownloadFile.OnFileDownloadProgress += dlProgress;

                // Photos, videos and snapshots run one after another. A false result (cancel or a
                // declined retry) ends only that list, and the next list still starts, but the
                // run is then not reported as completed.
                bool bCompleted = await this.DownloadPhotos();
                bCompleted &= await this.DownloadVideos();
                bCompleted &= await this.DownloadSnapshots();

                this.btnDownload.Text = "Begin Download";
                if (bCompleted)
                {
                    MessageBox.Show("Download Completed");
                }
            }
            else
            {
                // Only the flag is set here; the running loop notices it before its next item, so
                // the file already in progress finishes first. Once set, each list still to run
                // stops at its first item and returns false.
                CancelDownload = true;
                this.btnDownload.Text = "Begin Download";
            }
        }

        /// <summary>
        /// Downloads every listed photo that is missing locally and lies inside the base directory,
        /// shows a preview, and advances the counter and bar for every item, including skipped
        /// ones; returns false on cancel or a declined retry.
        /// </summary>
        private async Task<bool> DownloadPhotos()
        {
            // Counting starts at 1 so the label after the first item reads "1 of N".
            int iProgress = 1;
            this.pbProgressPhoto.Visible = true;
            // A null list gives a null count, which Convert.ToInt32 turns into 0.
            int iPhotoCount = Convert.ToInt32(this.photos?.Count);
            if (this.photos != null)
            {
                foreach (Photo photo in photos)
                {
                    if (CancelDownload)
                    {
                        this.lblPhotoCount.Text = "Download Canceled";
                        return false;
                    }

                    var sPhotoFileURL = $"https://www.photoarchive.example/photos/full/{this.OrderID.Text}/{photo.id}.jpg";
                    // The local name swaps ".tif" for ".jpg", since the file fetched from the URL
                    // above is a .jpg.
                    var sFileName = Path.Combine(photo.Folder, photo.Name.Replace(".tif", ".jpg"));

                    this.lblCurrentFolder.Text = "Folder: " + photo.Folder;
                    this.lblCurrentFileName.Text = "File:     " + photo.Name.Replace(".tif", ".jpg");

                    if (!File.Exists(sFileName) && IsInsideBaseDirectory(sFileName))
                    {
                        bool bTryAgain = true;
                        // The loop repeats only when the user answers Yes; No, Cancel or closing
                        // the box returns false and ends the photo list.
                        while (bTryAgain)
                        {
                            bTryAgain = false;
                            if (!await dmpDownloadFile.DownloadFile(sPhotoFileURL, sFileName))
                            {
                                DialogResult dialogResult = MessageBox.Show("Download failed", "Do you want to try again.", MessageBoxButtons.YesNoCancel);
                                if (dialogResult == DialogResult.Yes)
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
                        // The preview uses the "/large/" variant of the same URL; the whole URL is
                        // lowercased before the swap, so the path is requested in lower case.
                        var sMedPhotoUrl = sPhotoFileURL.ToLower().Replace("/full/", "/large/");
                        // LoadAsync returns before the image arrives, and the delay below gives
                        // the UI time to show it.
                        imgDownloaded.LoadAsync(sMedPhotoUrl);
                    }
                    catch (Exception)
                    {
                    }


                    await Task.Delay(200);

                    this.lblPhotoCount.Text = "Photos: " + iProgress.ToString() + " of " + iPhotoCount.ToString();
                    this.pbProgressPhoto.Value = iProgress;
                    iProgress++;
                }
            }

            this.lblPhotoCount.Text = "Photos: " + iPhotoCount.ToString() + " Downloaded";
            return true;
        }

        /// <summary>
        /// Follows the same pattern as DownloadPhotos, except that the server supplies both the URL
        /// and the local file name and the thumbnail is loaded before the download;
        /// lblCurrentFolder is not updated here.
        /// </summary>
        private async Task<bool> DownloadVideos()
        {
            int iProgress = 1;
            this.pbProgressVideo.Visible = true;
            int iVideoCount = Convert.ToInt32(this.videos?.Count);
            if (this.videos != null)
            {
                foreach (Video video in this.videos)
                {
                    if (CancelDownload)
                    {
                        this.lblVideoCount.Text = "Download Canceled";
                        return false;
                    }

                    var sVideoFileURL = video.VideoFileURL;
                    var sFileName = video.VideoFileName;

                    this.lblCurrentFileName.Text = "File:     " + video.VideoFileName;

                    try
                    {
                        // Load is synchronous, so a slow thumbnail holds up the loop, and any
                        // failure is ignored so the video is still downloaded.
                        imgDownloaded.Load(video.VideoThumbnailImageUrl);
                    }
                    catch (Exception)
                    {
                    }

                    await Task.Delay(200);

                    if (!File.Exists(sFileName) && IsInsideBaseDirectory(sFileName))
                    {
                        bool bTryAgain = true;
                        while (bTryAgain)
                        {
                            bTryAgain = false;

                            if (!await dmpDownloadFile.DownloadFile(sVideoFileURL, sFileName))
                            {
                                DialogResult dialogResult = MessageBox.Show("Download failed", "Do you want to try again.", MessageBoxButtons.YesNoCancel);
                                if (dialogResult == DialogResult.Yes)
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

                    this.lblVideoCount.Text = "Videos: " + iProgress.ToString() + " of " + iVideoCount.ToString();
                    this.pbProgressVideo.Value = iProgress;
                    iProgress++;
                }
            }

            this.lblVideoCount.Text = "Videos: " + iVideoCount.ToString() + " Downloaded";

            return true;
        }

        /// <summary>
        /// Follows the same pattern as the other two lists, but the existence and base-directory
        /// check sits inside the retry loop, and the preview is loaded from the snapshot URL itself
        /// after the download.
        /// </summary>
        private async Task<bool> DownloadSnapshots()
        {
            int iProgress = 1;
            this.pbProgressSnapshots.Visible = true;
            int iSnapshotCount = Convert.ToInt32(this.snapshots?.Count);
            if (this.snapshots != null)
            {
                foreach (Snapshot snapshot in this.snapshots)
                {
                    if (CancelDownload)
                    {
                        this.lblSnapshotCount.Text = "Download Canceled";
                        return false;
                    }

                    var sSnapshotFileURL = snapshot.SnapshotUrl;
                    var sFileName = snapshot.SnapshotFileName;

                    this.lblCurrentFileName.Text = "File:     " + snapshot.SnapshotFileName;

                    bool bTryAgain = true;
                    while (bTryAgain)
                    {
                        bTryAgain = false;
                        // Because this test is repeated on each retry, a file that appears between
                        // attempts ends the loop without another download.
                        if (!File.Exists(sFileName) && IsInsideBaseDirectory(sFileName))
                        {
                            if (!await dmpDownloadFile.DownloadFile(sSnapshotFileURL, sFileName))
                            {
                                DialogResult dialogResult = MessageBox.Show("Download failed", "Do you want to try again.", MessageBoxButtons.YesNoCancel);
                                if (dialogResult == DialogResult.Yes)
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
                        imgDownloaded.Load(snapshot.SnapshotUrl);
                    }
                    catch (Exception)
                    {
                    }

                    await Task.Delay(200);

                    this.lblSnapshotCount.Text = "Snapshots: " + iProgress.ToString() + " of " + iSnapshotCount.ToString();
                    this.pbProgressSnapshots.Value = iProgress;
                    iProgress++;
                }
            }

            this.lblSnapshotCount.Text = "Snapshots: " + iSnapshotCount.ToString() + " Downloaded";
            return true;
        }

        /// <summary>
        /// Returns true only when the name, resolved against the base directory, lands inside it.
        /// Example: with base C:\Pics, "Trip\a.jpg" gives C:\Pics\Trip\a.jpg and passes, "..\a.jpg"
        /// gives C:\a.jpg and fails, and a rooted name such as D:\a.jpg replaces the base in
        /// Path.Combine and fails.
        /// </summary>
        private bool IsInsideBaseDirectory(string sFileName)
        {
            if (string.IsNullOrEmpty(sFileName))
            {
                return false;
            }

            try
            {
                string? sBase = dmpDownloadFile.baseDirectory;
                // An empty base directory falls back to the current working directory.
                string sBaseFull = Path.GetFullPath(string.IsNullOrEmpty(sBase) ? "." : sBase);
                string sFull = Path.GetFullPath(Path.Combine(sBaseFull, sFileName));
                // The trailing separator keeps a sibling such as C:\Pics2\a.jpg from matching a
                // base of C:\Pics.
                string sPrefix = (sBaseFull.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal) || sBaseFull.EndsWith(Path.AltDirectorySeparatorChar.ToString(), StringComparison.Ordinal)) ? sBaseFull : sBaseFull + Path.DirectorySeparatorChar;
                // The comparison ignores case, matching Windows path rules.
                return sFull.StartsWith(sPrefix, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                // Paths that GetFullPath rejects count as outside, so that item is skipped rather
                // than ending the run.
                return false;
            }
        }

        private void btnFolder_Click(object sender, EventArgs e)
        {
            // The Folder box and dmpDownloadFile.baseDirectory are both set from the returned
            // path, so the display and the checked base stay equal.
            var sBaseDir = dmpDownloadFile.GetSavePath();
            this.Folder.Text = sBaseDir;
            dmpDownloadFile.baseDirectory = sBaseDir;
        }

    }
}
