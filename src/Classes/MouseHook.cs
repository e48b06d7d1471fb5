using System.Drawing;
using System.Windows.Forms;

namespace Classes
{
    /// <summary>
    /// Reports every move of the mouse anywhere on the screen, in screen coordinates. It watches the
    /// pointer from the UI thread with the Windows Forms API, so it needs no user32 hook.
    /// </summary>
    public class MouseHook
    {
        private readonly Timer timer = new Timer { Interval = 20 };
        private Point last;

        public MouseHook()
        {
            timer.Tick += Timer_Tick;
        }

        public event MouseEventHandler MouseMoveEvent;

        public void SetHook()
        {
            last = Control.MousePosition;
            timer.Start();
        }

        public void UnHook()
        {
            timer.Dispose();
        }

        private void Timer_Tick(object sender, System.EventArgs e)
        {
            Point position = Control.MousePosition;
            if (position == last)
                return;
            last = position;
            MouseMoveEvent?.Invoke(this, new MouseEventArgs(Control.MouseButtons, 0, position.X, position.Y, 0));
        }
    }
}
