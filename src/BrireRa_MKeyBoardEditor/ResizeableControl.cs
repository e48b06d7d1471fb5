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
        private Rectangle grabBounds;
        private bool resizeWidth, resizeHeight;

        public ResizeableControl(Control control)
        {
            this.control = control;
            control.MouseDown += Control_MouseDown;
            control.MouseMove += Control_MouseMove;
        }

        private void Control_MouseDown(object sender, MouseEventArgs e)
        {
            grab = Control.MousePosition;
            grabBounds = control.Bounds;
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
            int dx = Control.MousePosition.X - grab.X, dy = Control.MousePosition.Y - grab.Y;
            if (resizeWidth || resizeHeight)
                control.Size = new Size(grabBounds.Width + (resizeWidth ? dx : 0), grabBounds.Height + (resizeHeight ? dy : 0));
            else
                control.Location = new Point(grabBounds.X + dx, grabBounds.Y + dy);
        }
    }
}
