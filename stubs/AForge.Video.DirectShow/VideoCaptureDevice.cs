// Stand-in for the AForge.Video and AForge.Video.DirectShow packages, which NuGet does not serve here;
// this machine has no camera either. It holds only the members that CameraAForge calls: it lists one
// video input device which, once started, raises NewFrame with plain generated frames until stopped.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Threading;

namespace AForge.Video
{
    public class NewFrameEventArgs : EventArgs
    {
        public NewFrameEventArgs(Bitmap frame)
        {
            Frame = frame;
        }

        /// <summary>The frame; it is disposed once the handlers have run.</summary>
        public Bitmap Frame { get; }
    }

    public delegate void NewFrameEventHandler(object sender, NewFrameEventArgs eventArgs);
}

namespace AForge.Video.DirectShow
{
    public static class FilterCategory
    {
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11d0-BD3B-00A0C911CE86");
    }

    public class FilterInfo
    {
        public FilterInfo(string monikerString)
        {
            MonikerString = monikerString;
        }

        public string MonikerString { get; }
    }

    public class FilterInfoCollection : ReadOnlyCollection<FilterInfo>
    {
        public FilterInfoCollection(Guid category)
            : base(category == FilterCategory.VideoInputDevice ? new[] { new FilterInfo("stand-in camera") } : new FilterInfo[0])
        {
        }
    }

    public class VideoCaptureDevice
    {
        private Thread thread;
        private volatile bool stopping;

        public VideoCaptureDevice(string deviceMoniker)
        {
        }

        public event NewFrameEventHandler NewFrame;

        public void Start()
        {
            stopping = false;
            thread = new Thread(WorkerThread) { IsBackground = true };
            thread.Start();
        }

        public void SignalToStop()
        {
            stopping = true;
        }

        public void WaitForStop()
        {
            thread?.Join();
        }

        /// <summary>Grey frames, 25 a second, with a white bar that crosses them.</summary>
        private void WorkerThread()
        {
            for (int n = 0; !stopping; n++)
            {
                using (Bitmap frame = new Bitmap(320, 240))
                {
                    using (Graphics g = Graphics.FromImage(frame))
                    {
                        g.Clear(Color.DimGray);
                        g.FillRectangle(Brushes.White, n * 8 % 320, 0, 16, 240);
                    }
                    NewFrame?.Invoke(this, new NewFrameEventArgs(frame));
                }
                Thread.Sleep(40);
            }
        }
    }
}
