/*
 * Records short clips of the overlay region and checks the files with ffmpeg: the length comes
 * from FFMpeg.getMilliSeconds and the first frame is read as raw RGB. The tests also check what
 * stop, pause, resume, close and save do to the temporary recording. The save form's private
 * recordingFile field is read by reflection to find that file. The last test checks FFMpeg itself
 * on a generated video, an empty file and a missing ffmpeg.exe.
 */
using FreeVideoRecorder.Recorder;
using FreeVideoRecorder.Recorder.RecorderClasses;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace FreeVideoRecorder.Tests
{
    public class RecordingTests : Ui
    {
        /// <summary>
        /// getMilliSeconds keys its result true when it found a length, and the true entry holds
        /// the milliseconds.
        /// </summary>
        private static double LengthOf(string file) => new FFMpeg().getMilliSeconds(file).Result[true];

        /// <summary>
        /// Recordings appear in the temp folder as mp4 files, so new ones are found by comparing
        /// two listings.
        /// </summary>
        private static string[] TempRecordings() => Directory.GetFiles(Path.GetTempPath(), "*.mp4");

        /// <summary>The first frame of a video, decoded by ffmpeg, as RGB bytes.</summary>
        private static byte[] FirstFrame(string file)
        {
            Process ffmpeg = Process.Start(new ProcessStartInfo("ffmpeg", $"-v error -i \"{file}\" -vframes 1 -f rawvideo -pix_fmt rgb24 -")
                { UseShellExecute = false, RedirectStandardOutput = true });
            MemoryStream frame = new MemoryStream();
            // Standard output is drained before WaitForExit, because otherwise ffmpeg could block
            // on a full pipe.
            ffmpeg.StandardOutput.BaseStream.CopyTo(frame);
            ffmpeg.WaitForExit();
            return frame.ToArray();
        }

        private static string RecordingOf(Form saveForm) => Run(() => (string)typeof(SaveUpload_Recording)
            .GetField("recordingFile", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(saveForm));

        [Fact]
        public void Start_then_stop_records_the_region_and_offers_the_recording_for_saving()
        {
            Form overlay = Open(100, 80, 300, 200);
            // The panel size is taken before recording, because the decoded frame must be exactly
            // this size.
            System.Drawing.Size region = Find(overlay, "mainRecordingPanel").Size;
            Act("Start Recording:");
            Thread.Sleep(1500);
            Act("Stop Recording:");

            Until(() => OpenForm("SaveUpload_Recording") != null && overlay.IsDisposed);
            Form saveForm = OpenForm("SaveUpload_Recording");
            Assert.Contains("Disable Menu:", Statuses);
            // About 1.5 s were recorded, so the length label must show one whole second.
            Until(() => Find(saveForm, "lblLength").Text.StartsWith("Length: 00:00:01."));

            // Under Xvfb the frame's magenta fill is not see-through: every pixel of the region is magenta.
            byte[] frame = FirstFrame(RecordingOf(saveForm));
            int width = region.Width, height = region.Height;
            // rgb24 stores three bytes per pixel, so a 280 by 180 region would give 151200 bytes.
            Assert.Equal(width * height * 3, frame.Length);
            // The checked pixels are the first, the last of the top row, the centre and the last.
            // Byte pixel*3 is red, +1 is green and +2 is blue, and magenta means high red and blue
            // with almost no green.
            foreach (int pixel in new[] { 0, width - 1, width * height / 2 + width / 2, width * height - 1 })
                Assert.True(frame[pixel * 3] > 230 && frame[pixel * 3 + 1] < 25 && frame[pixel * 3 + 2] > 230, $"pixel {pixel}");
        }

        [Fact]
        public void Pause_and_resume_leave_the_paused_time_out_and_the_recording_is_saved()
        {
            Open(100, 80, 300, 200);
            Act("Start Recording:");
            Thread.Sleep(1000);
            Act("Pause Recording:");
            Thread.Sleep(2000);
            Act("Resume Recording:");
            Thread.Sleep(1000);
            Act("Stop Recording:");

            Until(() => OpenForm("SaveUpload_Recording") != null);
            Form saveForm = OpenForm("SaveUpload_Recording");
            string recording = RecordingOf(saveForm), saved = Path.Combine(Path.GetTempPath(), "saved recording.avi");
            // Two seconds were recorded and two were paused, so the range allows for timing but
            // excludes a length that kept the paused span, near 4000.
            Assert.InRange(LengthOf(recording), 1500, 3000);

            Run(() => { ((SaveUpload_Recording)saveForm).SaveTo(saved); return 0; });
            // SaveTo must leave the saved file, remove the temporary recording and close the form.
            Assert.True(File.Exists(saved) && !File.Exists(recording) && saveForm.IsDisposed);
            File.Delete(saved);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Close_while_recording_or_paused_deletes_the_recording(bool paused)
        {
            string[] before = TempRecordings();
            Form overlay = Open(100, 80, 300, 200);
            Act("Start Recording:");
            Until(() => TempRecordings().Length > before.Length);
            // Exactly one new mp4 must appear, and Single fails on none or on several.
            string recording = TempRecordings().Except(before).Single();
            // Close is sent only after ffmpeg has written data, so deletion is tested on a real
            // file.
            Until(() => new FileInfo(recording).Length > 0);
            if (paused)
                Act("Pause Recording:");

            Act("Close:");

            Assert.True(Run(() => overlay.IsDisposed));
            Assert.False(File.Exists(recording));
        }

        [Fact]
        public void Stop_with_nothing_recording_leaves_the_overlay_open()
        {
            Form overlay = Open(100, 80, 300, 200);
            Act("Stop Recording:");
            // label1 becoming visible marks that the stop was handled.
            Until(() => Find(overlay, "label1").Visible);
            // This leaves extra time for a late close or a save form to show up.
            Thread.Sleep(500);
            Assert.False(Run(() => overlay.IsDisposed));
            Assert.Null(OpenForm("SaveUpload_Recording"));
        }

        [Fact]
        public void FFMpeg_gives_a_videos_length_nothing_for_other_files_and_false_without_ffmpeg()
        {
            string video = Path.Combine(Path.GetTempPath(), "two seconds.avi"), text = Path.GetTempFileName();
            // A 2 s test pattern at 10 frames per second, so the expected length is exactly 2000
            // ms.
            Process.Start(new ProcessStartInfo("ffmpeg", $"-y -v error -f lavfi -i testsrc=rate=10 -t 2 \"{video}\"") { UseShellExecute = false }).WaitForExit();
            // ffmpeg prints this one's long description to standard error, more than a pipe holds.
            string described = Path.Combine(Path.GetTempPath(), "described.mkv"), description = string.Join("\n", Enumerable.Repeat("a line of the description", 2000));
            Process.Start(new ProcessStartInfo("ffmpeg", $"-y -v error -f lavfi -i testsrc=rate=10 -t 2 -metadata comment=\"{description}\" \"{described}\"") { UseShellExecute = false }).WaitForExit();
            string ffmpeg = Path.Combine(Application.StartupPath, "ffmpeg.exe");

            Assert.Equal(new Dictionary<bool, double> { [true] = 2000 }, new FFMpeg().getMilliSeconds(video).Result);
            // Runs on a task with a 10 s limit so that a hang on the long output fails instead of
            // blocking.
            Task<Dictionary<bool, double>> describedLength = Task.Run(() => new FFMpeg().getMilliSeconds(described));
            Assert.True(describedLength.Wait(10000));
            Assert.Equal(new Dictionary<bool, double> { [true] = 2000 }, describedLength.Result);
            // An empty temp file gives an empty dictionary.
            Assert.Empty(new FFMpeg().getMilliSeconds(text).Result);
            // With ffmpeg.exe hidden the result is false mapped to -1, and the finally block puts
            // the file back for later tests.
            File.Move(ffmpeg, ffmpeg + ".away");
            try
            {
                Assert.Equal(new Dictionary<bool, double> { [false] = -1 }, new FFMpeg().getMilliSeconds(video).Result);
            }
            finally
            {
                File.Move(ffmpeg + ".away", ffmpeg);
            }
        }
    }
}
