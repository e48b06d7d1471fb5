using FreeVideoRecorder.Properties;
using Screen_Recorder;
using Screen_Recorder.Classes;
using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace FreeVideoRecorder
{
    /// <summary>
    /// Opens the recording overlay where it was last, hands it the actions typed on standard input,
    /// one a line, and prints the statuses it sends. Ends when its last window has closed.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            ProcessStatus.OnNewStatus += Console.WriteLine;
            OpenOverlay().FormClosed += ExitWhenLastClosed;

            SynchronizationContext ui = new WindowsFormsSynchronizationContext();
            new Thread(() => {
                string line;
                while ((line = Console.ReadLine()) != null)
                    ui.Send(delegate { Act(line); }, null);
            }) { IsBackground = true }.Start();
            Application.Run();
        }

        internal static frmRecorder OpenOverlay()
        {
            Point point = Settings.Default.lastSnipPoint;
            Size size = Settings.Default.lastSnipSize;
            frmRecorder overlay = new frmRecorder(point.X, point.Y, size.Width, size.Height);
            overlay.Show();
            return overlay;
        }

        internal static void Act(string action)
        {
            try
            {
                ProcessActions.HandleAction(action);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        private static void ExitWhenLastClosed(object sender, FormClosedEventArgs e)
        {
            Form next = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form != sender);
            if (next == null)
                Application.ExitThread();
            else
                next.FormClosed += ExitWhenLastClosed;
        }
    }
}
