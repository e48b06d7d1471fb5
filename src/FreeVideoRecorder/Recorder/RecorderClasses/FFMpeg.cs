/*
 * Runs ffmpeg.exe from the application's startup folder on the given file and reads the media
 * duration from its console output. Standard output is searched first, then the captured standard
 * error, and a match is stored as milliseconds under the key true. Any exception yields a single
 * false entry mapped to -1.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

namespace FreeVideoRecorder.Recorder.RecorderClasses
{
    public class FFMpeg
    {
        public async Task<Dictionary<bool, double>> getMilliSeconds(string filePath)
        {
            double milliseconds = 0;
            // If neither stream has a line starting with "Duration:", an empty dictionary is
            // returned, so callers see success only through the true key.
            Dictionary<bool, double> result = new Dictionary<bool, double>();

            try
            {

                using (Process p = new Process()
                {
                    StartInfo = new ProcessStartInfo()
                    {
                        FileName = Path.Combine(System.Windows.Forms.Application.StartupPath, "ffmpeg.exe"),
                        Arguments = string.Format(" -i \"{0}\"", filePath),
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        RedirectStandardError = true,
                        CreateNoWindow = true
                    }
                })
                {
                    p.Start();
                    // Standard error is read while standard output is, so that neither pipe fills and
                    // stalls ffmpeg.
                    Task<string> error = p.StandardError.ReadToEndAsync();

                    string read;
                    while ((read = p.StandardOutput.ReadLine()) != null)
                    {
                        if (read.Trim().StartsWith("Duration:"))
                        {
                            // For "Duration: 00:01:02.50, start: 0.000", the text before the first
                            // comma loses its label and leaves 00:01:02.50, which TimeSpan.Parse
                            // reads as 62500 ms.
                            milliseconds = TimeSpan.Parse(read.Trim().Split(',')[0].Replace("Duration: ", "").Trim()).TotalMilliseconds;
                            result.Add(true, milliseconds);
                            break;
                        }
                    }

                    // The error text is awaited only after standard output ends, so both pipes
                    // drain together; the whole error text is then scanned line by line.
                    StringReader errorReader = new StringReader(await error);
                    while ((read = errorReader.ReadLine()) != null)
                    {
                        if (read.Trim().StartsWith("Duration:"))
                        {
                            milliseconds = TimeSpan.Parse(read.Trim().Split(',')[0].Replace("Duration: ", "").Trim()).TotalMilliseconds;
                            result.Add(true, milliseconds);
                            break;
                        }
                    }

                    p.WaitForExit();
                }
            }
            catch (Exception)
            {
                result.Add(false, -1);
            }
            return result;
        }
    }
}
