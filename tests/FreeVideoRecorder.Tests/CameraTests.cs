using FreeVideoRecorder.temp.Forms.Test_Camera_Connection;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace FreeVideoRecorder.Tests
{
    public class CameraTests : Ui
    {
        private static Control CameraIn(Form overlay) => Run(() => overlay.Controls.OfType<CameraAForge>().SingleOrDefault());

        [Fact]
        public void Camera_on_shows_the_devices_frames_at_the_bottom_right_and_camera_off_removes_them()
        {
            Form overlay = Open(100, 80, 500, 400);
            Act("Camera Off:");
            Act("Camera On:");

            Control camera = CameraIn(overlay);
            Assert.InRange(Run(() => overlay.ClientSize.Width - camera.Right), 0, 20);
            Assert.InRange(Run(() => overlay.ClientSize.Height - camera.Bottom), 0, 20);
            // The stand-in device sends grey frames with a white bar; the view is black until a frame comes.
            Point middle = Run(() => camera.PointToScreen(new Point(camera.Width / 2, camera.Height / 2)));
            Until(() => ScreenPixel(middle).R > 60 && ScreenPixel(middle).R == ScreenPixel(middle).G);

            Act("Camera Off:");
            Assert.Null(CameraIn(overlay));
        }

        [Fact]
        public void Dragging_the_camera_view_moves_it_and_dragging_its_edge_resizes_it()
        {
            Form overlay = Open(100, 80, 500, 400);
            Act("Camera On:");
            Control camera = CameraIn(overlay);
            Rectangle start = Run(() => camera.Bounds);

            Point inside = Run(() => camera.PointToScreen(new Point(50, 50)));
            Xdotool($"mousemove {inside.X} {inside.Y} mousedown 1 sleep 0.2 mousemove {inside.X - 30} {inside.Y - 20} sleep 0.2 mouseup 1");
            // Mono's layout of a control anchored to no side shifts it by up to 2 px after each move.
            Until(() => System.Math.Abs(camera.Left - (start.X - 30)) <= 2 && System.Math.Abs(camera.Top - (start.Y - 20)) <= 2);

            Point corner = Run(() => camera.PointToScreen(new Point(camera.Width - 3, camera.Height - 3)));
            Xdotool($"mousemove {corner.X} {corner.Y} mousedown 1 sleep 0.2 mousemove {corner.X + 20} {corner.Y + 10} sleep 0.2 mouseup 1");
            Until(() => camera.Size == new Size(start.Width + 20, start.Height + 10));
        }
    }
}
