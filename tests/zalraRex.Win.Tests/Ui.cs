using System;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using zalraRex.Windows.Forms.Core50;

namespace zalraRex.Win.Tests
{
    /// <summary>
    /// Drives Form1 as a user would: Program's form on a UI thread with its own message loop,
    /// controls reached by name, modal dialogs answered by pressing one of their buttons.
    /// </summary>
    static class Ui
    {
        static Control marshal;

        /// <summary>
        /// Shows a new Form1 on the one UI thread that all tests share (Mono's Windows Forms keeps
        /// one), runs the script in its message loop, then closes every window it left open.
        /// </summary>
        public static void Run(Func<Form1, Task> script)
        {
            if (marshal == null)
            {
                var ready = new ManualResetEventSlim();
                var thread = new Thread(() =>
                {
                    marshal = new Control();
                    marshal.CreateControl();
                    ready.Set();
                    Application.Run();
                });
                thread.SetApartmentState(ApartmentState.STA);
                thread.IsBackground = true;
                thread.Start();
                ready.Wait();
            }

            var done = new TaskCompletionSource<Exception>();
            marshal.BeginInvoke(new Action(() =>
            {
                var form = new Form1();
                form.Shown += async (s, e) =>
                {
                    Exception error = null;
                    try { await script(form); }
                    catch (Exception ex) { error = ex; }
                    foreach (var open in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList())
                        open.Close();
                    done.SetResult(error);
                };
                form.Show();
            }));
            if (!done.Task.Wait(TimeSpan.FromSeconds(90)))
                throw new TimeoutException("the script did not end");
            if (done.Task.Result != null)
                ExceptionDispatchInfo.Capture(done.Task.Result).Throw();
        }

        public static T Get<T>(this Form form, string name) where T : Control => (T)form.Controls[name];

        /// <summary>Clicks as a user does: from the message loop, so a modal dialog it opens can be answered.</summary>
        public static void Press(this Form form, string name) =>
            form.BeginInvoke(new Action(() => form.Get<Button>(name).PerformClick()));

        public static object Field(object owner, string name) =>
            owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);

        public static async Task Until(Func<bool> condition, int seconds = 30)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                    throw new TimeoutException("condition not met");
                await Task.Delay(50);
            }
        }

        /// <summary>The visible window other than main (a modal dialog), or null.</summary>
        static Form OpenDialog(Form main) => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != main && f.Visible);

        /// <summary>Waits for a modal dialog and returns it.</summary>
        public static async Task<Form> Dialog(Form main)
        {
            Form dialog = null;
            await Until(() => (dialog = OpenDialog(main)) != null);
            return dialog;
        }

        /// <summary>Waits half a second, then checks that no dialog (such as "Download Completed") has opened.</summary>
        public static async Task NoDialog(Form main)
        {
            await Task.Delay(500);
            if (OpenDialog(main) != null)
                throw new InvalidOperationException("a dialog opened");
        }

        /// <summary>Answers the open folder browser: picks folder and presses OK, or Cancel when folder is null.</summary>
        public static async Task ChooseFolder(Form main, string folder)
        {
            var dialog = (FolderBrowserDialog)Field(await Dialog(main), "owner");
            if (folder != null)
                dialog.SelectedPath = folder;
            ((Button)Field(dialog, folder != null ? "okButton" : "cancelButton")).PerformClick();
        }

        /// <summary>Answers the next message box with the named button; returns "caption|text".</summary>
        public static async Task<string> Answer(Form main, string button)
        {
            var box = await Dialog(main);
            string text = box.Text + "|" + Field(box, "msgbox_text");
            Button pressed = null;
            await Until(() => (pressed = box.Controls.OfType<Button>().FirstOrDefault(b => b.Text == button)) != null);
            pressed.PerformClick();
            await Until(() => !box.Visible);
            return text;
        }
    }
}
