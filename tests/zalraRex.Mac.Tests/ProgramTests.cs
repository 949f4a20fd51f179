/*
 * Runs the macOS program end to end: each test gives MacApp.Run a script of lines in MainLoop's
 * input form, where Name=text types into an entry, Name presses a button and a bare word or path
 * answers an alert or panel. It then checks the whole printed output or MacApp.Last of it, which
 * the asserts treat as the final window printout. Downloads go to fresh folders from
 * MacApp.TempDir, so tests never see each other's files. Expected text ends in \n where a prefix
 * must not match; for example, "Photos: 2\n" rules out "Photos: 2 Downloaded".
 */
using System;
using System.IO;
using Xunit;

// The macOS program's jobs, run as the user would; all but Start need the order server stand-in.
public class ProgramTests
{
    [Fact]
    public void Start_ShowsResetWindow()
    {
        // With no input lines the loop prints the window once and then closes it, so the last
        // printout is the starting state.
        string window = MacApp.Last(MacApp.Run());
        Assert.StartsWith("== window: ixtetra Downloader", window);
        Assert.Contains("Entry Folder: " + Environment.GetFolderPath(Environment.SpecialFolder.MyPictures) + "\n", window);
        Assert.Contains("Entry Email: \n", window);
        // Show lists only visible elements, so the download button's absence means it is hidden
        // until an order is verified.
        Assert.DoesNotContain("btnDownload", window);
    }

    [Fact]
    public void Verify_ValidOrder_ShowsCountsAndDownload()
    {
        string window = MacApp.Last(MacApp.Run(MacApp.Order, MacApp.Email, MacApp.Zip, "btnVerify"));
        Assert.Contains("Button btnVerify: Verified! ", window);
        Assert.Contains("Label lblPhotoCount: Photos: 2\n", window);
        Assert.Contains("Label lblVideoCount: Videos: 1\n", window);
        Assert.Contains("Label lblSnapshotCount: Snapshots: 1\n", window);
        Assert.Contains("Button btnDownload: Begin Download", window);
        // Disabled entries are still printed with "(disabled)", so a missing Email entry means it
        // has been hidden, not just locked.
        Assert.DoesNotContain("Entry Email", window);

        // Order 100003's email holds a plus sign, which reaches the server as typed.
        string output = MacApp.Run("OrderID=100003", "Email=first+last@mail.example", MacApp.Zip, "btnVerify");
        // Any alert here would mean verification failed, for example if the plus sign had been
        // turned into a space on the way.
        Assert.DoesNotContain("alert title", output);
        Assert.Contains("Button btnVerify: Verified! ", MacApp.Last(output));
    }

    [Fact]
    public void Verify_WrongZip_AlertsAndKeepsFieldsEditable()
    {
        // The trailing "Cancel" is the line ShowAlert reads as the pressed button, which lets the
        // script run on past the failure alert.
        string output = MacApp.Run(MacApp.Order, MacApp.Email, "Zipcode=99999", "btnVerify", "Cancel");
        Assert.Contains("alert title: Order Verification Failed\n", output);
        Assert.Contains("alert text: wrong zip\n", output);
        // The entry is still printed with the typed zip, so after the failure it stayed visible
        // and kept its value.
        Assert.Contains("Entry Zipcode: 99999\n", MacApp.Last(output));
    }

    [Fact]
    public void Verify_NoConnectionOrServerError_AlertsAndKeepsRunning()
    {
        // The trailing "OK" dismisses the error alert so that the script can reach its end and the
        // window can close.
        Assert.Contains("alert text: Error:  Server says ", MacApp.RunOffline(MacApp.Order, MacApp.Email, MacApp.Zip, "btnVerify", "OK"));

        // Order 100004 verifies, but the server fails on its counts.
        string output = MacApp.Run("OrderID=100004", "Email=broken@mail.example", MacApp.Zip, "btnVerify", "OK");
        Assert.Matches(@"alert text: Error:  Server says .*\b500\b", output);
        Assert.Contains("Button btnVerify: Verified! ", MacApp.Last(output));
    }

    [Fact]
    public void FolderButton_TakesChosenFolderAndEmptyWhenCancelled()
    {
        string folder = MacApp.TempDir();
        // Each cmdFolder press is answered by the next line: first a real folder path, then an
        // empty line, which cancels the panel and leaves the box empty.
        string output = MacApp.Run("cmdFolder", folder, "cmdFolder", "");
        Assert.Contains("Entry Folder: " + folder + "\n", output);
        Assert.Contains("Entry Folder: \n", MacApp.Last(output));
    }

    [Fact]
    public void Download_SavesEveryListUnderTheChosenFolder()
    {
        string folder = MacApp.TempDir();
        string window = MacApp.Last(MacApp.Download(folder));
        foreach (string file in new[] { "Roll 1/IMG_0001.jpg", "Roll 2/IMG_0002.jpg", "Videos/clip1.mp4", "Snapshots/snap1.jpg" })
            Assert.True(new FileInfo(Path.Combine(folder, file)).Length > 0, file);
        Assert.Contains("Label lblPhotoCount: Photos: 2 Downloaded", window);
        Assert.Contains("Label lblVideoCount: Videos: 1 Downloaded", window);
        Assert.Contains("Label lblSnapshotCount: Snapshots: 1 Downloaded", window);
        // Progress is printed with the format "0.###", so a finished bar prints as 1.
        Assert.Contains("ProgressBar pbProgressPhoto: 1\n", window);
        Assert.Contains("ProgressBar pbFileDownloadProgress: 1\n", window);
    }

    [Fact]
    public void Cancel_StopsEachListAtItsNextItem()
    {
        string folder = MacApp.TempDir();
        // The leading '!' lets this press be taken while the download handler is still running,
        // instead of waiting for the program to be idle.
        string window = MacApp.Last(MacApp.Download(folder, more: "!btnDownload"));
        Assert.Contains("Label lblPhotoCount: Download Canceled", window);
        Assert.Contains("Label lblVideoCount: Download Canceled", window);
        Assert.Contains("Label lblSnapshotCount: Download Canceled", window);
        Assert.True(File.Exists(Path.Combine(folder, "Roll 1/IMG_0001.jpg")));
        // Roll 2's photo is the second item of the photo list, so its absence shows the list
        // stopped before reaching it.
        Assert.False(File.Exists(Path.Combine(folder, "Roll 2/IMG_0002.jpg")));
    }

    // Rules beneath the jobs.

    [Fact]
    public void TypedFolder_GetsTheFiles_ExistingFileIsNotDownloadedAgain()
    {
        string folder = MacApp.TempDir(), kept = Path.Combine(folder, "Roll 1/IMG_0001.jpg");
        Directory.CreateDirectory(Path.GetDirectoryName(kept));
        File.WriteAllText(kept, "kept");
        MacApp.Run("Folder=" + folder, MacApp.Order, MacApp.Email, MacApp.Zip, "btnVerify", "btnDownload");
        Assert.Equal("kept", File.ReadAllText(kept));
        Assert.True(File.Exists(Path.Combine(folder, "Roll 2/IMG_0002.jpg")));
    }

    [Fact]
    public void FailedFile_YesRetriesAndCancelEndsTheList()
    {
        string folder = MacApp.TempDir();
        string output = MacApp.Download(folder, "OrderID=100002", "Email=missing@mail.example", "Zipcode=54321", "Yes", "Cancel");
        // Splitting on the alert title gives one more piece than there are alerts, so 3 pieces
        // means 2 alerts: the first answered Yes, the retry answered Cancel.
        Assert.Equal(2, output.Split(new[] { "alert title: Download failed" }, StringSplitOptions.None).Length - 1);
        // The label shows no "Downloaded", so the list ended without completing its only photo.
        Assert.Contains("Label lblPhotoCount: Photos: 1\n", MacApp.Last(output));
        Assert.False(File.Exists(Path.Combine(folder, "Roll 1/IMG_0404.jpg")));
    }
}
