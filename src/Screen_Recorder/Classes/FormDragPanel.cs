using System.Drawing;
using System.Windows.Forms;

namespace Screen_Recorder.Classes
{
    /// <summary>
    /// A panel that moves its form while it is dragged with the left button.
    /// </summary>
    public class FormDragPanel : Panel
    {
        private Point grab;

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            grab = e.Location;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button != MouseButtons.Left)
                return;
            Form form = FindForm();
            form.Location = new Point(form.Left + e.X - grab.X, form.Top + e.Y - grab.Y);
        }
    }
}
