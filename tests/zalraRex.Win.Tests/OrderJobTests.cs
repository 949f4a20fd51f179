/*
 * Runs the Windows program's order jobs on a live Form1 against the local order server. Each test
 * fills text boxes and presses buttons, then checks labels, enabled states, the form's private
 * lists and fields, and the files written. Downloads go to fresh temp folders from NewFolder, so a
 * test finds an existing file only when it writes one on purpose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;
using zalraRex.Windows.Forms.Core50;

namespace zalraRex.Win.Tests
{
    /// <summary>The Windows program's jobs against the order server stand-in (started by stubs/setup.sh).</summary>
    public class OrderJobTests
    {
        /// <summary>
        /// The folder box and the downloader fall back to this folder when the folder dialog is
        /// cancelled.
        /// </summary>
        static readonly string Pictures = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);

        /// <summary>
        /// Builds a unique path from a 32-digit hex Guid without creating the folder; callers
        /// create it when they need it to exist.
        /// </summary>
        static string NewFolder() => Path.Combine(Path.GetTempPath(), "zalraRex-win-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Sets all three boxes before pressing btnVerify, so the verify step reads the new values.
        /// </summary>
        static void Verify(Form1 form, string order, string email, string zip)
        {
            form.Get<TextBox>("OrderID").Text = order;
            form.Get<TextBox>("Email").Text = email;
            form.Get<TextBox>("Zipcode").Text = zip;
            form.Press("btnVerify");
        }

        /// <summary>Verifies order 100000, types an existing folder and waits until all three lists are fetched.</summary>
        static async Task<string> VerifyFullOrder(Form1 form)
        {
            Verify(form, "100000", "customer@mail.example", "12345");
            // A non-null snapshots field is taken as the sign that all three lists have been
            // fetched.
            await Ui.Until(() => Ui.Field(form, "snapshots") != null);
            string folder = Directory.CreateDirectory(NewFolder()).FullName;
            // The folder is typed only after verification, so the download goes into it.
            form.Get<TextBox>("Folder").Text = folder;
            return folder;
        }

        /// <summary>
        /// Keeps every text the control takes from now on, in order, so a test can check
        /// intermediate label values and not just the last one.
        /// </summary>
        static List<string> Record(Control control)
        {
            var seen = new List<string>();
            control.TextChanged += (s, e) => seen.Add(control.Text);
            return seen;
        }

        [Fact]
        public void VerifyOrder_ValidDetails_LocksFieldsAndShowsCounts()
        {
            Ui.Run(async form =>
            {
                Verify(form, "100000", "customer@mail.example", "12345");
                await Ui.Until(() => Ui.Field(form, "snapshots") != null);
                Assert.False(form.Get<TextBox>("Email").Enabled);
                Assert.False(form.Get<TextBox>("OrderID").Enabled);
                Assert.False(form.Get<TextBox>("Zipcode").Enabled);
                Assert.Equal("Verified! ", form.Get<Button>("btnVerify").Text);
                Assert.Equal("Photos: 2", form.Get<Label>("lblPhotoCount").Text);
                Assert.Equal("Videos: 1", form.Get<Label>("lblVideoCount").Text);
                Assert.Equal("Snapshots: 1", form.Get<Label>("lblSnapshotCount").Text);
                Assert.True(form.Get<Button>("btnDownload").Visible);
                // These fields are read by name, so renaming Form1's photos or videos fields
                // breaks this test.
                Assert.Equal(2, ((List<Models.Photo>)Ui.Field(form, "photos")).Count);
                Assert.Single((List<Models.Video>)Ui.Field(form, "videos"));
            });
        }

        [Fact]
        public void VerifyOrder_WrongDetailsEmptyOrderOrNoServer_SaysWhy()
        {
            Ui.Run(async form =>
            {
                Verify(form, "100000", "someone@mail.example", "12345");
                string wrongEmail = await Ui.Answer(form, "OK");
                Assert.StartsWith("Order Verification Failed|", wrongEmail);
                // Reason drops the fixed first line, so "email" must come from the server's own
                // message, such as "wrong email".
                Assert.Contains("email", Reason(wrongEmail), StringComparison.OrdinalIgnoreCase);
                // After a failed verify the fields stay enabled so the details can be corrected
                // and sent again.
                Assert.True(form.Get<TextBox>("Email").Enabled);

                Verify(form, "100000", "customer@mail.example", "99999");
                Assert.Contains("zip", Reason(await Ui.Answer(form, "OK")), StringComparison.OrdinalIgnoreCase);

                // Mono's HttpClient reaches the server through this proxy setting, here a closed port.
                Environment.SetEnvironmentVariable("https_proxy", "http://127.0.0.1:9");
                // The finally block clears the proxy even if the assert fails, so later steps and
                // tests reach the server directly.
                try
                {
                    Verify(form, "100000", "customer@mail.example", "12345");
                    Assert.StartsWith("|Error:  Server says ", await Ui.Answer(form, "OK"));
                }
                finally
                {
                    Environment.SetEnvironmentVariable("https_proxy", null);
                }

                // Order 100004 verifies, but the server fails on its counts.
                Verify(form, "100004", "broken@mail.example", "12345");
                // Order 100004 is stored without item lists, so the server's count request throws
                // and ASP.NET Core answers 500.
                Assert.Matches(@"^\|Error:  Server says .*\b500\b", await Ui.Answer(form, "OK"));

                // An email with a plus sign reaches the server as typed; the order has no items.
                Verify(form, "100003", "first+last@mail.example", "12345");
                // Order 100003 verifies but its item lists are empty, which ends in this message
                // instead of the counts.
                Assert.StartsWith("|There are no photos or videos", await Ui.Answer(form, "OK"));
            });
        }

        /// <summary>The server's reason: what follows the fixed first line of the failure message.</summary>
        static string Reason(string answer) => answer.Substring(answer.IndexOf('\n') + 1);

        [Fact]
        public void FolderButton_ChosenFolderOrPicturesWhenCancelled()
        {
            Ui.Run(async form =>
            {
                string folder = Directory.CreateDirectory(NewFolder()).FullName;
                form.Press("btnFolder");
                await Ui.ChooseFolder(form, folder);
                // This round uses a real folder; the second round is the cancelled case, after
                // which both the box and baseDirectory read Pictures.
                await Ui.Until(() => form.Get<TextBox>("Folder").Text == folder);
                Assert.Equal(folder, ((WindmpDownloadFile)Ui.Field(form, "dmpDownloadFile")).baseDirectory);

                form.Press("btnFolder");
                await Ui.ChooseFolder(form, null);
                await Ui.Until(() => form.Get<TextBox>("Folder").Text == Pictures);
                Assert.Equal(Pictures, ((WindmpDownloadFile)Ui.Field(form, "dmpDownloadFile")).baseDirectory);
            });
        }

        [Fact]
        public void BeginDownload_SavesAllListsThenSkipsExistingFilesOnASecondRun()
        {
            Ui.Run(async form =>
            {
                string folder = await VerifyFullOrder(form);
                var photoLabel = Record(form.Get<Label>("lblPhotoCount"));
                form.Press("btnDownload");
                Assert.Equal("|Download Completed", await Ui.Answer(form, "OK"));

                // The label steps through "1 of 2" and "2 of 2" before "2 Downloaded", with no
                // other text between them.
                Assert.Equal(new[] { "Photos: 1 of 2", "Photos: 2 of 2", "Photos: 2 Downloaded" }, photoLabel);
                Assert.Equal("Videos: 1 Downloaded", form.Get<Label>("lblVideoCount").Text);
                Assert.Equal("Snapshots: 1 Downloaded", form.Get<Label>("lblSnapshotCount").Text);
                // The photo bar counts items, so two photos give 2, while the file bar is in
                // percent and ends at 100.
                Assert.Equal(2, form.Get<ProgressBar>("pbProgressPhoto").Value);
                Assert.Equal(100, form.Get<ProgressBar>("pbFileDownloadProgress").Value);
                Assert.NotNull(form.Get<PictureBox>("imgDownloaded").Image);
                string photo = Path.Combine(folder, "Roll 1", "IMG_0001.jpg");
                Assert.True(new FileInfo(photo).Length > 0);
                Assert.True(File.Exists(Path.Combine(folder, "Roll 2", "IMG_0002.jpg")));
                Assert.True(File.Exists(Path.Combine(folder, "Videos", "clip1.mp4")));
                Assert.True(File.Exists(Path.Combine(folder, "Snapshots", "snap1.jpg")));

                // The button reads "Begin Download" again, and one press starts a second run.
                Assert.Equal("Begin Download", form.Get<Button>("btnDownload").Text);
                // The photo is overwritten with "kept", so any second download of it would show as
                // changed content.
                File.WriteAllText(photo, "kept");
                form.Press("btnDownload");
                await Ui.Answer(form, "OK");
                Assert.Equal("kept", File.ReadAllText(photo));
                // The skipped file still counts, so the label again reaches "2 Downloaded".
                Assert.Equal("Photos: 2 Downloaded", form.Get<Label>("lblPhotoCount").Text);
            });
        }

        [Fact]
        public void BeginDownload_FailedFileAsksToTryAgain_YesRetries()
        {
            Ui.Run(async form =>
            {
                Verify(form, "100002", "missing@mail.example", "54321");
                await Ui.Until(() => Ui.Field(form, "photos") != null);
                // The folder is named but not created, so the download must work into a folder
                // that does not exist yet.
                form.Get<TextBox>("Folder").Text = NewFolder();
                form.Press("btnDownload");
                Assert.Equal("Do you want to try again.|Download failed", await Ui.Answer(form, "Yes"));
                // Yes retries the same file, which fails again; Cancel then ends the photo list.
                Assert.Equal("Do you want to try again.|Download failed", await Ui.Answer(form, "Cancel"));
                await Ui.Until(() => form.Get<Button>("btnDownload").Text == "Begin Download");
                await Ui.NoDialog(form);
                // The count stays at "Photos: 1" without "Downloaded", so the list ended
                // unfinished.
                Assert.Equal("Photos: 1", form.Get<Label>("lblPhotoCount").Text);
            });
        }

        [Fact]
        public void Cancel_StopsEachListAtItsNextItem()
        {
            Ui.Run(async form =>
            {
                string folder = await VerifyFullOrder(form);
                form.Press("btnDownload");
                // While a download runs the same button reads "Cancel", and the second press
                // cancels every list.
                await Ui.Until(() => form.Get<Button>("btnDownload").Text == "Cancel");
                form.Press("btnDownload");
                await Ui.Until(() => form.Get<Label>("lblSnapshotCount").Text == "Download Canceled");
                await Ui.NoDialog(form);
                Assert.Equal("Download Canceled", form.Get<Label>("lblPhotoCount").Text);
                Assert.Equal("Download Canceled", form.Get<Label>("lblVideoCount").Text);
                Assert.Equal("Download Canceled", form.Get<Label>("lblSnapshotCount").Text);
                // The video list is stopped before its only item, so no video file is written.
                Assert.False(File.Exists(Path.Combine(folder, "Videos", "clip1.mp4")));
            });
        }
    }
}
