// Stands in for Xamarin.Forms' macOS platform (Xamarin.Forms.Platform.MacOS): Forms.Init sets up the
// platform services Forms needs, and FormsApplicationDelegate loads the application into the window.
// Nothing is rendered; MainLoop shows the page as text and answers its alerts.
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using AppKit;
using Foundation;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.MacOS
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        public static void Init()
        {
            Device.PlatformServices = new MacPlatformServices();
            Device.SetIdiom(TargetIdiom.Desktop);
            DependencyService.Register<ISystemResourcesProvider, MacSystemResources>();
            IsInitialized = true;
        }
    }

    public abstract class FormsApplicationDelegate : NSApplicationDelegate
    {
        internal Application Application { get; private set; }

        public abstract NSWindow MainWindow { get; }

        protected void LoadApplication(Application application)
        {
            Application = application;
            application.MainPage.IsPlatformEnabled = true;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) => ShowAlert(alert));
        }

        public override void DidFinishLaunching(NSNotification notification)
        {
            // Only raises Appearing on the main page in this stub; the Xamarin.Forms macOS
            // delegate also shows the main window and builds the page's native renderers at this
            // point.
            Application.MainPage.SendAppearing();
        }

        // As an NSAlert: shows the title, text and buttons; the next input line is the button pressed.
        static void ShowAlert(AlertArguments alert)
        {
            Console.WriteLine("alert title: " + alert.Title);
            foreach (string line in alert.Message.Replace("\r", "").Split('\n'))
                Console.WriteLine("alert text: " + line);
            Console.WriteLine("alert buttons: " + string.Join(" | ", new[] { alert.Accept, alert.Cancel }.Where(b => b != null)));
            string answer = MainLoop.ReadAnswer();
            alert.SetResult(answer != null && answer == alert.Accept);
        }
    }

    // The per-user store Forms keeps its image cache in.
    class MacStorage : IIsolatedStorageFile
    {
        readonly IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly();
        public Task CreateDirectoryAsync(string path) { store.CreateDirectory(path); return Task.CompletedTask; }
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(store.DirectoryExists(path));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(store.FileExists(path));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(store.GetLastWriteTime(path));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) =>
            Task.FromResult<Stream>(store.OpenFile(path, mode, access));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
            Task.FromResult<Stream>(store.OpenFile(path, mode, access, share));
    }

    class MacSystemResources : ISystemResourcesProvider
    {
        /// <summary>
        /// Returns an empty dictionary in this stub, while Xamarin.Forms on macOS fills it with its
        /// system text styles, such as the title and body styles.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    // Drives Forms animations: while enabled it signals the animations on the main thread every 16 ms.
    class MacTicker : Ticker
    {
        Timer timer;
        protected override void EnableTimer() =>
            timer = new Timer(_ => Device.BeginInvokeOnMainThread(() => SendSignals(-1)), null, 0, 16);
        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    class MacPlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => Thread.CurrentThread != MainLoop.MainThread;
        public string RuntimePlatform => Device.macOS;
        /// <summary>
        /// Always Light in this stub; Xamarin.Forms on macOS reports the system's light or dark
        /// appearance.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => MainLoop.Context.Post(_ => action(), null);
        public Ticker CreateTicker() => new MacTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        // System font sizes in points, as AppKit's small and regular control sizes.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 9;
                case NamedSize.Small: return 11;
                case NamedSize.Large: return 16;
                default: return 13;
            }
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback) => Task.Run(async () =>
        {
            do await Task.Delay(interval);
            while (await Device.InvokeOnMainThreadAsync(callback));
        });

        public string GetHash(string input) => throw new NotSupportedException();
        public string GetMD5Hash(string input) => throw new NotSupportedException();
        public Color GetNamedColor(string name) => throw new NotSupportedException();
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotSupportedException();
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
        public IIsolatedStorageFile GetUserStoreForApplication() => new MacStorage();
        /// <summary>
        /// Opening a link and quitting throw in this stub; Xamarin.Forms on macOS opens the link
        /// with the system and terminates the application.
        /// </summary>
        public void OpenUriAction(Uri uri) => throw new NotSupportedException();
        public void QuitApplication() => throw new NotSupportedException();
    }
}
