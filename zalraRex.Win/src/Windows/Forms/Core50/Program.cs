/*
 * Starts the Windows Forms app with Form1 as its main window.
 */
namespace zalraRex.Windows.Forms.Core50
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new Form1());
        }
    }
}
