/*
 * Calls page and downloader code directly in the test process, not through an input script. One
 * test reaches MainPage's private inside-folder check by reflection; the other drives
 * MacdmpFileDownload's folder choice, progress event and saved event.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Platform.MacOS;
using Xunit;
using zalraRex;
using zalraRex.Mac;

// The page's inside-folder rule and the macOS downloader's own calls, in this process.
public class RuleTests
{
    [Fact]
    public void InsideFolderCheck_AcceptsOnlyNamesUnderTheFolder()
    {
        // Device.PlatformServices and the resource provider must be registered before App and its
        // page are built.
        Forms.Init();
        var page = (MainPage)new App().MainPage;
        string folder = MacApp.TempDir();
        DependencyService.Get<IdmpFileDownload>().baseDirectory = folder;
        var check = typeof(MainPage).GetMethod("IsInsideDownloadFolder", BindingFlags.NonPublic | BindingFlags.Instance);
        bool Inside(string name) => (bool)check.Invoke(page, new object[] { name });
        Assert.True(Inside("Roll 1/IMG_0001.jpg"));
        Assert.False(Inside("../IMG_0001.jpg"));
        // folder + "2" is a sibling whose path starts with the folder's path, so a plain
        // text-prefix check would wrongly accept it.
        Assert.False(Inside(folder + "2/IMG_0001.jpg"));
        Assert.False(Inside(""));
    }

    [Fact]
    public async Task MacDownloader_AsksForAFolderThenSavesInIt()
    {
        IdmpFileDownload downloader = new MacdmpFileDownload();
        string pictures = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
        Assert.Equal(Path.Combine(pictures, "ixtetra"), await downloader.GetOSDefaultPicturesAsync(true));
        double progress = -1;
        bool? saved = null;
        downloader.OnFileDownloadProgress += (s, e) => progress = e.ProgressPercentage;
        downloader.OnFileDownloaded += (s, e) => saved = e.FileSaved;
        const string url = "https://www.scanservice.example/snapshots/100000/snap1.jpg";

        // baseDirectory is still unset here, so DownloadFile asks for a folder, and its one empty
        // input line is the answer.
        Console.SetIn(new StringReader("\n"));   // the open panel is cancelled
        Assert.False(await downloader.DownloadFile(url, "Snapshots/snap1.jpg"));

        downloader.baseDirectory = MacApp.TempDir();
        Assert.True(await downloader.DownloadFile(url, "Snapshots/snap1.jpg"));
        Assert.True(File.Exists(Path.Combine(downloader.baseDirectory, "Snapshots/snap1.jpg")));
        // The last reported progress is 100 for a completed file.
        Assert.Equal(100, progress);
        Assert.True(saved);
    }
}
