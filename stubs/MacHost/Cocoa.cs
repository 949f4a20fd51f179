// Stands in for the macOS host's Foundation, CoreGraphics and AppKit (Xamarin.Mac): only the members
// the program's src/Mac calls. There is no screen: the window and open panel are shown as plain text.
using System;

namespace Foundation
{
    public class NSObject { }
    public class NSNotification : NSObject { }

    public class NSUrl : NSObject
    {
        /// <summary>
        /// The string is kept as given and Path returns it whole, whereas Xamarin.Mac parses the
        /// argument as a URL string and Path gives only its path part.
        /// </summary>
        public NSUrl(string path) { Path = path; }
        public string Path { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        public string Name { get; }
    }
}

namespace CoreGraphics
{
    public struct CGRect
    {
        public CGRect(double x, double y, double width, double height) { X = x; Y = y; Width = width; Height = height; }
        public double X, Y, Width, Height;
    }
}

namespace AppKit
{
    using CoreGraphics;
    using Foundation;

    [Flags]
    public enum NSWindowStyle { Borderless = 0, Titled = 1, Closable = 2, Miniaturizable = 4, Resizable = 8 }
    public enum NSBackingStore { Retained, Nonretained, Buffered }
    public enum NSWindowTitleVisibility { Visible, Hidden }

    public class NSApplicationDelegate : NSObject
    {
        public virtual void DidFinishLaunching(NSNotification notification) { }
        public virtual bool ApplicationShouldTerminateAfterLastWindowClosed(NSApplication sender) => false;
    }

    public class NSApplication : NSObject
    {
        public static NSApplication SharedApplication { get; private set; }
        public NSApplicationDelegate Delegate { get; set; }

        public static void Init() => SharedApplication = new NSApplication();

        // Runs the event loop on this (the main) thread until the input ends.
        public static void Main(string[] args) => Xamarin.Forms.Platform.MacOS.MainLoop.Run(SharedApplication);
    }

    public class NSWindow : NSObject
    {
        /// <summary>
        /// All four arguments are ignored and no window is created, unlike AppKit, which makes a
        /// window with this content rectangle and style.
        /// </summary>
        public NSWindow(CGRect contentRect, NSWindowStyle aStyle, NSBackingStore bufferingType, bool deferCreation) { }
        public string Title { get; set; } = "";
        public NSWindowTitleVisibility TitleVisibility { get; set; }
    }

    public class NSViewController : NSObject
    {
        public NSViewController(IntPtr handle) { }
        public virtual void ViewDidLoad() { }
        public virtual NSObject RepresentedObject { get; set; }
    }

    // The folder chooser: prints a prompt and takes the next input line as the chosen folder.
    public class NSOpenPanel : NSObject
    {
        public static NSOpenPanel OpenPanel => new NSOpenPanel();
        public bool CanChooseFiles { get; set; } = true;
        public bool CanChooseDirectories { get; set; }
        public bool CanCreateDirectories { get; set; }
        public string[] AllowedFileTypes { get; set; }
        public NSUrl[] Urls { get; private set; } = new NSUrl[0];

        public int RunModal()
        {
            Console.WriteLine("open panel: choose a " + (CanChooseDirectories ? "folder" : "file") + " (empty line cancels)");
            string answer = Xamarin.Forms.Platform.MacOS.MainLoop.ReadAnswer();
            if (string.IsNullOrEmpty(answer))
                return 0;
            Urls = new[] { new NSUrl(System.IO.Path.GetFullPath(answer)) };
            return 1;
        }

        public void Close() { }
    }
}
