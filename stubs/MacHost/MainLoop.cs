// Stands in for the Cocoa event loop on the main thread and for the user's mouse and keyboard.
// Actions come from standard input, one a line, taken once the program is idle (nothing queued and
// no async handler still running); a line starting with '!' is taken at once. "Name=text" types into
// the Entry Name, "Name" presses the Button Name. Once idle after an action the window is printed.
// The end of input closes the window, which ends the program.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using AppKit;

namespace Xamarin.Forms.Platform.MacOS
{
    sealed class MainLoop : SynchronizationContext
    {
        static readonly object gate = new object();
        static readonly Queue<(SendOrPostCallback callback, object state)> work = new Queue<(SendOrPostCallback, object)>();
        static readonly Queue<string> lines = new Queue<string>();
        static bool endOfInput;
        static int running;
        static Thread input;

        internal static readonly MainLoop Context = new MainLoop();
        internal static Thread MainThread;

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (gate) { work.Enqueue((d, state)); Monitor.PulseAll(gate); }
        }

        /// <summary>
        /// The base SynchronizationContext returns a new, plain context here; returning this one
        /// means any copy still posts to the same queue that Run drains.
        /// </summary>
        public override SynchronizationContext CreateCopy() => this;

        /// <summary>
        /// The base SynchronizationContext does nothing on these calls; this one counts them, and
        /// async void handlers started on this context call it, so running stays above zero while a
        /// button handler is still awaiting and Run holds back unmarked input lines.
        /// </summary>
        public override void OperationStarted()
        {
            lock (gate) running++;
        }

        public override void OperationCompleted()
        {
            lock (gate) { running--; Monitor.PulseAll(gate); }
        }

        // The next input line, for a modal panel or alert; null once the input has ended.
        internal static string ReadAnswer()
        {
            string line = null;
            StartInput();
            lock (gate)
            {
                while (lines.Count == 0 && !endOfInput)
                    Monitor.Wait(gate);
                if (lines.Count > 0)
                    line = lines.Dequeue().TrimStart('!');
            }
            Console.WriteLine("> " + (line ?? "(end of input)"));
            return line;
        }

        static void StartInput()
        {
            lock (gate)
                if (input == null)
                    (input = new Thread(ReadInput) { IsBackground = true }).Start();
        }

        static void ReadInput()
        {
            string line;
            while ((line = Console.ReadLine()) != null)
                lock (gate) { lines.Enqueue(line); Monitor.PulseAll(gate); }
            lock (gate) { endOfInput = true; Monitor.PulseAll(gate); }
        }

        internal static void Run(NSApplication application)
        {
            MainThread = Thread.CurrentThread;
            SetSynchronizationContext(Context);
            StartInput();
            var appDelegate = (FormsApplicationDelegate)application.Delegate;
            appDelegate.DidFinishLaunching(new Foundation.NSNotification());

            bool changed = true;
            while (true)
            {
                (SendOrPostCallback callback, object state) item = default;
                string line = null;
                bool show = false;
                lock (gate)
                {
                    while (true)
                    {
                        if (work.Count > 0) { item = work.Dequeue(); break; }
                        bool idle = running == 0;
                        if (lines.Count > 0 && (idle && !changed || !idle && lines.Peek().StartsWith("!"))) { line = lines.Dequeue(); break; }
                        if (idle && (changed || endOfInput)) { show = changed; break; }
                        Monitor.Wait(gate);
                    }
                }
                if (item.callback != null)
                    item.callback(item.state);
                else if (line != null)
                {
                    if (line.Trim().Length == 0)
                        continue;
                    Act(appDelegate.Application.MainPage, line);
                    changed = true;
                }
                else if (show)
                {
                    Show(appDelegate);
                    changed = false;
                }
                else
                {
                    Console.WriteLine("window closed");
                    return;
                }
            }
        }

        static void Act(Page page, string line)
        {
            Console.WriteLine("> " + line);
            string action = line.TrimStart('!');
            int equals = action.IndexOf('=');
            string name = equals < 0 ? action : action.Substring(0, equals);
            Element control = null;
            foreach (var element in Visible(page))
                if (element.StyleId == name)
                    control = element;
            if (equals >= 0 && control is Entry entry && entry.IsEnabled && !entry.IsReadOnly)
                entry.Text = action.Substring(equals + 1);
            else if (equals < 0 && control is Button button && button.IsEnabled)
                ((IButtonController)button).SendClicked();
            else
                Console.WriteLine($"no visible, enabled {(equals < 0 ? "button" : "entry")} named {name}");
            Console.Out.Flush();
        }

        static void Show(FormsApplicationDelegate appDelegate)
        {
            Console.WriteLine("== window: " + appDelegate.MainWindow.Title);
            foreach (var element in Visible(appDelegate.Application.MainPage))
            {
                string name = element.StyleId == null ? "" : " " + element.StyleId;
                switch (element)
                {
                    case Label label: Console.WriteLine($"Label{name}: {label.Text}"); break;
                    case Entry entry: Console.WriteLine($"Entry{name}{(entry.IsEnabled ? "" : " (disabled)")}: {entry.Text}"); break;
                    case Button button: Console.WriteLine($"Button{name}: {button.Text}"); break;
                    case ProgressBar bar: Console.WriteLine($"ProgressBar{name}: {bar.Progress.ToString("0.###", CultureInfo.InvariantCulture)}"); break;
                }
            }
            Console.WriteLine("==");
            Console.Out.Flush();
        }

        // The elements shown: an invisible element hides all it holds.
        static IEnumerable<Element> Visible(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                yield break;
            yield return element;
            foreach (var child in element.LogicalChildren)
                foreach (var shown in Visible(child))
                    yield return shown;
        }
    }
}
