using AForge.Video;
using AForge.Video.DirectShow;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FreeVideoRecorder.temp.Forms.Test_Camera_Connection
{
    /// <summary>
    /// Shows the first video input device. The device starts once the control has a window.
    /// </summary>
    public class CameraAForge : UserControl
    {
        private readonly VideoCaptureDevice videoSource;
        private Bitmap frame;

        public CameraAForge()
        {
            Size = new Size(240, 180);
            BackColor = Color.Black;
            DoubleBuffered = true;

            FilterInfoCollection devices = new FilterInfoCollection(FilterCategory.VideoInputDevice);
            if (devices.Count == 0)
                return;
            videoSource = new VideoCaptureDevice(devices[0].MonikerString);
            videoSource.NewFrame += VideoSource_NewFrame;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            videoSource?.Start();
        }

        private void VideoSource_NewFrame(object sender, NewFrameEventArgs eventArgs)
        {
            Bitmap next = (Bitmap)eventArgs.Frame.Clone();
            BeginInvoke(new MethodInvoker(delegate {
                frame?.Dispose();
                frame = next;
                Invalidate();
            }));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (frame != null)
                e.Graphics.DrawImage(frame, ClientRectangle);
        }

        public void CloseCamera()
        {
            if (videoSource == null)
                return;
            videoSource.SignalToStop();
            videoSource.WaitForStop();
        }
    }
}
