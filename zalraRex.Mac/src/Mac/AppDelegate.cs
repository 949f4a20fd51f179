/*
 * Hosts the Xamarin.Forms app in one macOS window. The constructor builds the window and prepares
 * the cached-image renderer, and MainWindow hands that window to Forms. DidFinishLaunching then
 * initializes Forms before loading App, and registers image source handlers after the base launch.
 */
using AppKit;
using CoreGraphics;
using FFImageLoading.Forms.Platform;
using Foundation;
using Xamarin.Forms;
using Xamarin.Forms.Platform.MacOS;

namespace zalraRex.Mac
{
    [Register ("AppDelegate")]
    public class AppDelegate : FormsApplicationDelegate
    {
        
        NSWindow window;

        public AppDelegate()
        {
            var style = NSWindowStyle.Closable | NSWindowStyle.Resizable | NSWindowStyle.Titled;

            var rect = new CGRect(10, 550, 700, 700);

            window = new NSWindow(rect, style, NSBackingStore.Buffered, false);

            window.Title = "ixtetra Downloader";
				window.TitleVisibility = NSWindowTitleVisibility.Hidden;

				CachedImageRenderer.Init();
        }

        public override NSWindow MainWindow => window;

        public override void DidFinishLaunching(NSNotification notification)
        {
            Forms.Init();

            LoadApplication(new App());

            base.DidFinishLaunching(notification);

            CachedImageRenderer.InitImageSourceHandler();           
        }

        /// <summary>
        /// Returning true quits the app when its single window closes, rather than leaving it
        /// running with no window.
        /// </summary>
        public override bool ApplicationShouldTerminateAfterLastWindowClosed(NSApplication sender)
        {
            return true;    
        }
    }
}
