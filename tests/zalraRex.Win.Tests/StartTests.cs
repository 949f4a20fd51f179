/*
 * Checks that Form1 opens with its title, a transparent icon centre, the Pictures folder, empty
 * order fields and a hidden download button.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace zalraRex.Win.Tests
{
    public class StartTests
    {
        [Fact]
        public void Form1_OpensInItsResetState()
        {
            Ui.Run(form =>
            {
                Assert.Equal("ixtetra Downloader", form.Text);
                // Alpha 0 at pixel (8, 8) means the icon's centre is fully transparent.
                Assert.Equal(0, form.Icon.ToBitmap().GetPixel(8, 8).A);
                Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), form.Get<TextBox>("Folder").Text);
                Assert.Equal("", form.Get<TextBox>("Email").Text);
                Assert.Equal("", form.Get<TextBox>("OrderID").Text);
                Assert.Equal("", form.Get<TextBox>("Zipcode").Text);
                Assert.False(form.Get<Button>("btnDownload").Visible);
                // The checks run synchronously, so an already completed task is returned.
                return Task.CompletedTask;
            });
        }
    }
}
