using FreeVideoRecorder;
using FreeVideoRecorder.Properties;
using Screen_Recorder.Classes;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FreeVideoRecorder.Tests
{
    /// <summary>
    /// One UI thread for all tests, joined to the overlay as Program joins it. Each test closes its windows.
    /// </summary>
    public abstract class Ui : IDisposable
    {
        private static readonly SynchronizationContext context = StartUiThread();
        protected static readonly List<string> Statuses = new List<string>();

        static Ui()
        {
            // FFMpeg runs ffmpeg.exe from Application.StartupPath, which under the test host is the host's folder.
            string ffmpeg = Path.Combine(Application.StartupPath, "ffmpeg.exe");
            if (!File.Exists(ffmpeg))
                Process.Start("ln", $"-s /usr/bin/ffmpeg \"{ffmpeg}\"").WaitForExit();
            ProcessStatus.OnNewStatus += status => { lock (Statuses) Statuses.Add(status); };
        }

        private static SynchronizationContext StartUiThread()
        {
            SynchronizationContext ui = null;
            ManualResetEventSlim ready = new ManualResetEventSlim();
            Thread thread = new Thread(() => {
                ui = new WindowsFormsSynchronizationContext();
                SynchronizationContext.SetSynchronizationContext(ui);
                ready.Set();
                Application.Run();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.Wait();
            return ui;
        }

        protected static T Run<T>(Func<T> function)
        {
            T result = default(T);
            context.Send(delegate { result = function(); }, null);
            return result;
        }

        protected static void Act(string action) => Run(() => { Program.Act(action); return 0; });

        /// <summary>
        /// Opens the overlay at the saved place and size, as the start does, once the window manager has placed it.
        /// Mono now and then keeps the place a new window had before the window manager framed it, (0, 0), though
        /// the window stands where it should: such an overlay is opened again.
        /// </summary>
        protected static Form Open(int x, int y, int width, int height)
        {
            lock (Statuses) Statuses.Clear();
            for (int attempt = 1; ; attempt++)
            {
                Form overlay = Run(() => {
                    Settings.Default.lastSnipPoint = new Point(x, y);
                    Settings.Default.lastSnipSize = new Size(width, height);
                    return (Form)Program.OpenOverlay();
                });
                Stopwatch watch = Stopwatch.StartNew();
                while (Run(() => overlay.Bounds) != new Rectangle(x, y, width, height) && watch.Elapsed.TotalSeconds < 2)
                    Thread.Sleep(50);
                Thread.Sleep(200);
                if (Run(() => overlay.Bounds) == new Rectangle(x, y, width, height))
                    return overlay;
                Assert.True(attempt < 3, "the overlay did not open at its place");
                Run(() => { overlay.Close(); return 0; });
            }
        }

        protected static Control Find(Control parent, string name) => Run(() => parent.Controls.Find(name, true)[0]);

        protected static Form OpenForm(string name) => Run(() => Application.OpenForms[name]);

        protected static void Until(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!Run(condition))
            {
                Assert.True(watch.Elapsed.TotalSeconds < 10, "timed out");
                Thread.Sleep(50);
            }
        }

        protected static Color ScreenPixel(Point point)
        {
            using (Bitmap pixel = new Bitmap(1, 1))
            {
                using (Graphics graphics = Graphics.FromImage(pixel))
                    graphics.CopyFromScreen(point, Point.Empty, new Size(1, 1));
                return pixel.GetPixel(0, 0);
            }
        }

        /// <summary>Real mouse and keyboard input, through the X server.</summary>
        protected static void Xdotool(string arguments)
        {
            Process.Start(new ProcessStartInfo("xdotool", arguments) { UseShellExecute = false }).WaitForExit();
            Thread.Sleep(300);
        }

        public void Dispose()
        {
            Run(() => {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                    form.Close();
                return 0;
            });
        }
    }
}
