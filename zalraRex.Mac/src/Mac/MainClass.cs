/*
 * Initializes AppKit, installs AppDelegate as the application delegate, then runs the event loop
 * until exit.
 */
using AppKit;

namespace zalraRex.Mac
{
    static class MainClass
    {
        static void Main(string[] args)
        {
            NSApplication.Init();
            NSApplication.SharedApplication.Delegate = new AppDelegate();
            NSApplication.Main(args);
        }
    }
}
