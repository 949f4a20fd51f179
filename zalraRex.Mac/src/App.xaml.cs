using Xamarin.Forms;

namespace zalraRex
{
    /// <summary>
    /// The Forms application: its resources hold the colours the page's styles read, and its page is
    /// the download page.
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            MainPage = new MainPage();
        }
    }
}
