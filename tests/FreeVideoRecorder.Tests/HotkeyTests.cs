/*
 * Checks that ctrl+shift+s, sent as real X input, stops a running or paused recording and opens
 * the save form, then does nothing.
 */
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace FreeVideoRecorder.Tests
{
    public class HotkeyTests : Ui
    {
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void The_hotkey_stops_the_recording_or_paused_recording_and_closes_the_overlay_and_then_does_nothing(bool paused)
        {
            Form overlay = Open(100, 80, 300, 200);
            Act("Start Recording:");
            Thread.Sleep(1000);
            if (paused)
                Act("Pause Recording:");
            // The overlay is activated first so that the xdotool key press lands on it.
            Run(() => { overlay.Activate(); return 0; });
            Xdotool("key ctrl+shift+s");

            Until(() => overlay.IsDisposed && OpenForm("SaveUpload_Recording") != null);
            // Open cleared Statuses, so starting and pausing must report nothing here.
            Assert.Equal(new[] { "Disable Menu:", "stop", "Close:" }, Statuses);

            Statuses.Clear();
            Form saveForm = OpenForm("SaveUpload_Recording");
            Run(() => { saveForm.Activate(); return 0; });
            Xdotool("key ctrl+shift+s");
            // No status and a still-open form show that the second press was ignored.
            Assert.Empty(Statuses);
            Assert.False(Run(() => saveForm.IsDisposed));
        }
    }
}
