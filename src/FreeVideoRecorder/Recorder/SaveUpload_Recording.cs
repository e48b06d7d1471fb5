using FreeVideoRecorder.Recorder.RecorderClasses;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace FreeVideoRecorder.Recorder
{
    /// <summary>
    /// Shown with a finished recording: shows its length and saves it where the user chooses.
    /// Closed without saving, the recording stays where it is.
    /// </summary>
    public class SaveUpload_Recording : Form
    {
        private readonly string recordingFile;
        private Label lblLength;
        private Button btnSave;

        public SaveUpload_Recording(string path)
        {
            recordingFile = path;
            InitializeComponent();
        }

        private async void SaveUpload_Recording_Load(object sender, EventArgs e)
        {
            Dictionary<bool, double> length = await new FFMpeg().getMilliSeconds(recordingFile);
            lblLength.Text = length.TryGetValue(true, out double milliseconds)
                ? $"Length: {TimeSpan.FromMilliseconds(milliseconds):hh\\:mm\\:ss\\.ff}"
                : "Length: unknown";
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.FileName = Path.GetFileName(recordingFile);
                dialog.Filter = $"Video|*{Path.GetExtension(recordingFile)}";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    SaveTo(dialog.FileName);
            }
        }

        internal void SaveTo(string fileName)
        {
            File.Delete(fileName);
            File.Move(recordingFile, fileName);
            Close();
        }

        private void InitializeComponent()
        {
            this.lblLength = new System.Windows.Forms.Label();
            this.btnSave = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // lblLength
            //
            this.lblLength.Location = new System.Drawing.Point(12, 15);
            this.lblLength.Name = "lblLength";
            this.lblLength.Size = new System.Drawing.Size(200, 23);
            this.lblLength.Text = "Length: ...";
            //
            // btnSave
            //
            this.btnSave.Location = new System.Drawing.Point(218, 10);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(90, 30);
            this.btnSave.Text = "Save...";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            //
            // SaveUpload_Recording
            //
            this.ClientSize = new System.Drawing.Size(320, 52);
            this.Controls.Add(this.lblLength);
            this.Controls.Add(this.btnSave);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "SaveUpload_Recording";
            this.Text = "Recording";
            this.Load += new System.EventHandler(this.SaveUpload_Recording_Load);
            this.ResumeLayout(false);
        }
    }
}
