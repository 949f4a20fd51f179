/*
 * Exercises WindmpDownloadFile directly against the local order server, along with Form1's private
 * folder check. Each test instance gets a new temp folder ending in "photos" as baseDirectory, and
 * the constructor records every progress value and every FileSaved flag in the order reported.
 * That lets tests assert both what was reported and that nothing was.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Xunit;
using zalraRex.Win;
using zalraRex.Windows.Forms.Core50;

namespace zalraRex.Win.Tests
{
    /// <summary>WindmpDownloadFile's public calls and the rules that the download jobs rest on.</summary>
    public class DownloaderTests
    {
        /// <summary>
        /// Paths under this URL are served from the server's data/files tree, for example
        /// 100000/1001.jpg.
        /// </summary>
        const string Full = "https://www.photoarchive.example/photos/full/";

        /// <summary>
        /// xUnit builds a new instance for each test, so each test has its own folder; the "photos"
        /// ending makes "../photos2" a sibling whose name shares the folder's prefix.
        /// </summary>
        readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "zalraRex-dl-" + Guid.NewGuid().ToString("N"), "photos")).FullName;
        readonly List<double> progress = new List<double>();
        readonly List<bool> saved = new List<bool>();
        readonly WindmpDownloadFile downloader = new WindmpDownloadFile();

        public DownloaderTests()
        {
            downloader.baseDirectory = folder;
            downloader.OnFileDownloadProgress += (s, e) => progress.Add(e.ProgressPercentage);
            downloader.OnFileDownloaded += (s, e) => saved.Add(e.FileSaved);
        }

        [Fact]
        public async Task PublicCalls_DownloadIntoSubfolderAndNameThePicturesFolder()
        {
            Assert.True(await downloader.DownloadFile(Full + "100000/1001.jpg", Path.Combine("Roll 1", "a.jpg")));
            Assert.True(new FileInfo(Path.Combine(folder, "Roll 1", "a.jpg")).Length > 0);
            // Only the ends of the progress sequence are fixed: it starts at 0 and ends at 100,
            // with any number of steps between.
            Assert.Equal(new[] { 0d, 100d }, new[] { progress[0], progress[progress.Count - 1] });
            Assert.Equal(new[] { true }, saved);

            string pictures = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            // Passing false gives the Pictures folder itself, and true gives its ixtetra
            // subfolder.
            Assert.Equal(pictures, await downloader.GetOSDefaultPicturesAsync(false));
            Assert.Equal(Path.Combine(pictures, "ixtetra"), await downloader.GetOSDefaultPicturesAsync(true));
        }

        [Fact]
        public async Task DownloadFile_NamesOutsideTheFolderAreRefused()
        {
            Assert.False(await downloader.DownloadFile(Full + "100000/1001.jpg", Path.Combine("..", "photos2", "x.jpg")));
            Assert.False(await downloader.DownloadFile(Full + "100000/1001.jpg", Path.Combine("..", "x.jpg")));
            // The refusal comes before any directory is made, and the empty progress list shows no
            // transfer started.
            Assert.False(Directory.Exists(folder + "2"));
            Assert.Empty(progress);
        }

        [Fact]
        public void Form1_IsInsideBaseDirectory_RejectsEscapesSiblingsAndEmptyNames()
        {
            Ui.Run(form =>
            {
                var check = typeof(Form1).GetMethod("IsInsideBaseDirectory", BindingFlags.Instance | BindingFlags.NonPublic);
                ((WindmpDownloadFile)Ui.Field(form, "dmpDownloadFile")).baseDirectory = folder + Path.DirectorySeparatorChar;
                Func<string, bool> inside = name => (bool)check.Invoke(form, new object[] { name });

                Assert.True(inside(Path.Combine("Roll 1", "a.jpg")));
                Assert.False(inside(Path.Combine("..", "photos2", "a.jpg")));
                Assert.False(inside(Path.Combine("..", "a.jpg")));
                // GetTempFileName gives an absolute path to a file outside the folder.
                Assert.False(inside(Path.GetTempFileName()));
                Assert.False(inside(""));
                return Task.CompletedTask;
            });
        }

        [Fact]
        public async Task DownloadFile_ExistingFileCountsAsSavedUntouched()
        {
            File.WriteAllText(Path.Combine(folder, "a.jpg"), "kept");
            Assert.True(await downloader.DownloadFile(Full + "100000/1001.jpg", "a.jpg"));
            Assert.Equal("kept", File.ReadAllText(Path.Combine(folder, "a.jpg")));
            // No saved event fires for a file that is skipped because it already exists.
            Assert.Empty(saved);
        }

        [Fact]
        public async Task DownloadFile_MissingOnServerIsReportedAsFailed()
        {
            Assert.False(await downloader.DownloadFile(Full + "100002/2001.jpg", "gone.jpg"));
            Assert.DoesNotContain(true, saved);
            // Together with the line above, this means the saved event did fire, but only with
            // FileSaved false.
            Assert.NotEmpty(saved);
            Assert.False(File.Exists(Path.Combine(folder, "gone.jpg")));
        }
    }
}
