using System.Drawing;
using System.Windows.Forms;

namespace BrireRa_MKeyBoardEditor
{
    /// <summary>
    /// Lets the user move a control inside its parent by dragging it, and resize it by dragging its
    /// right or bottom edge.
    /// </summary>
    public class ResizeableControl
    {
        private const int EdgeWidth = 8;
        private readonly Control control;
        private Point grab;
        private Size grabSize;
        private bool resizeWidth, resizeHeight;

        public ResizeableControl(Control control)
        {
            this.control = control;
            control.MouseDown += Control_MouseDown;
            control.MouseMove += Control_MouseMove;
        }

        private void Control_MouseDown(object sender, MouseEventArgs e)
        {
            grab = e.Location;
            grabSize = control.Size;
            resizeWidth = e.X >= control.Width - EdgeWidth;
            resizeHeight = e.Y >= control.Height - EdgeWidth;
        }

        private void Control_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                bool right = e.X >= control.Width - EdgeWidth, bottom = e.Y >= control.Height - EdgeWidth;
                control.Cursor = right && bottom ? Cursors.SizeNWSE : right ? Cursors.SizeWE : bottom ? Cursors.SizeNS : Cursors.SizeAll;
                return;
            }
            int dx = e.X - grab.X, dy = e.Y - grab.Y;
            if (resizeWidth || resizeHeight)
                control.Size = new Size(grabSize.Width + (resizeWidth ? dx : 0), grabSize.Height + (resizeHeight ? dy : 0));
            else
                control.Location = new Point(control.Left + dx, control.Top + dy);
        }
    }
}
