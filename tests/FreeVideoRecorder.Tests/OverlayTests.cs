/*
 * Drives the overlay form through Ui: each test opens it at a known place and size with Open,
 * sends named actions with Act and reads its state back on the UI thread with Run. Closing,
 * resizing, hover, dragging and the recording border are checked against the settings, real
 * xdotool input and screen pixels.
 */
using FreeVideoRecorder.Properties;
using FreeVideoRecorder.temp.Forms.Test_Camera_Connection;
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace FreeVideoRecorder.Tests
{
    public class OverlayTests : Ui
    {
        [Fact]
        public void Opens_at_the_saved_place_and_size()
        {
            // Open itself fails unless the bounds reach the saved rectangle, so no further assert
            // is needed.
            Open(120, 90, 400, 300);
        }

        [Fact]
        public void Close_closes_the_overlay_and_saves_its_place_and_size()
        {
            Form overlay = Open(150, 100, 300, 200);
            // Zeroed so the asserts below can only pass if Close writes the bounds back.
            Settings.Default.lastSnipPoint = Point.Empty;
            Settings.Default.lastSnipSize = Size.Empty;

            Act("Close:");

            Assert.True(Run(() => overlay.IsDisposed));
            Assert.Equal(new Point(150, 100), Settings.Default.lastSnipPoint);
            Assert.Equal(new Size(300, 200), Settings.Default.lastSnipSize);
        }

        [Fact]
        public void An_action_without_its_colon_is_reported_and_the_next_one_is_taken()
        {
            Form overlay = Open(150, 100, 300, 200);
            // Without the colon the action closes nothing, and the following Close: still works.
            Act("Close");
            Assert.False(Run(() => overlay.IsDisposed));
            Act("Close:");
            Assert.True(Run(() => overlay.IsDisposed));
        }

        [Fact]
        public void A_closed_overlay_takes_no_more_actions()
        {
            Form closed = Open(150, 100, 300, 200);
            Act("Close:");
            Open(150, 100, 300, 200);
            // This is sent after a second overlay has opened, so the closed first one must gain no
            // camera control.
            Act("Camera On:");
            Assert.Empty(Run(() => closed.Controls.OfType<CameraAForge>().ToList()));
        }

        [Fact]
        public void Resize_custom_restores_the_saved_size()
        {
            Form overlay = Open(150, 100, 300, 200);
            Settings.Default.lastSnipSize = new Size(420, 260);
            Act("Resize Custom:");
            Assert.Equal(new Size(420, 260), Run(() => overlay.Size));
        }

        [Fact]
        public void Resize_full_fills_the_screen()
        {
            Form overlay = Open(150, 100, 300, 200);
            Act("Resize Full:");
            // Polled until the client area, in screen coordinates, covers the whole primary
            // screen.
            Until(() => overlay.RectangleToScreen(overlay.ClientRectangle) == Screen.PrimaryScreen.Bounds);
        }

        [Fact]
        public void Move_button_shows_while_the_mouse_is_over_the_overlay()
        {
            // The pointer is parked at 700,700, outside the 150..450 by 100..300 overlay, before
            // the overlay opens.
            Xdotool("mousemove 700 700");
            Form overlay = Open(150, 100, 300, 200);
            Control mover = Find(overlay, "btnMover");

            Xdotool("mousemove 300 200");
            Until(() => mover.Visible);
            Xdotool("mousemove 700 700");
            Until(() => !mover.Visible);
        }

        [Fact]
        public void Dragging_the_recorded_panel_moves_the_overlay()
        {
            Form overlay = Open(150, 100, 300, 200);
            // The button is pressed at 300,250 inside the panel and released at 350,290, a drag of
            // 50,40, so the overlay moves from 150,100 to 200,140.
            Xdotool("mousemove 300 250 mousedown 1 sleep 0.2 mousemove 350 290 sleep 0.2 mouseup 1");
            Until(() => overlay.Location == new Point(200, 140));
        }

        [Fact]
        public void The_border_runs_while_recording()
        {
            Form overlay = Open(150, 100, 300, 200);
            Point top = Run(() => overlay.PointToScreen(new Point(40, 1)));
            // Samples 30 screen pixels along client row 1 from x 40 as one ARGB string, so any
            // change shows the border being redrawn.
            Func<string> border = () => string.Join(",", Enumerable.Range(0, 30).Select(i => ScreenPixel(new Point(top.X + i, top.Y)).ToArgb()));

            Act("Start Recording:");
            string before = border();
            Until(() => border() != before);
            Act("Close:");
        }
    }
}
