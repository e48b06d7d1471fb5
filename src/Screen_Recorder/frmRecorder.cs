/*
 * A borderless, topmost overlay marks a screen region and records what lies inside it. Commands
 * arrive as "Name:data" strings through ProcessActions.OnNewAction and drive moving, resizing, the
 * camera view, and start, pause, resume and stop of a Screen_Capture recorder that writes to a
 * temp file. A global mouse hook shows or hides the move handle and saves the pointer position.
 * WndProc turns the client area into resize edges and a drag area. The recording and paused flags
 * are shared by the UI thread and the start and stop threads, and they decide whether closing
 * deletes the temp file or stopping passes it to SaveUpload_Recording.
 */
using BrireRa_MKeyBoardEditor;
using FreeVideoRecorder;
using FreeVideoRecorder.Recorder;
using FreeVideoRecorder.Recorder.RecorderClasses;
using FreeVideoRecorder.temp.Forms.Test_Camera_Connection;
using NHotkey;
using NHotkey.WindowsForms;
using Screen_Recorder;
using Screen_Recorder.Classes;
using SharpAvi;
using SharpAvi.Codecs;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace Screen_Recorder
{
    /// <summary>
    /// The form's Magenta background equals its TransparencyKey, so only the painted border, the
    /// corner squares, the move handle, the label and the camera show on screen.
    /// </summary>
    public class frmRecorder : Form
    {
        /// <summary>
        /// Sending WM_NCLBUTTONDOWN with HT_CAPTION right after ReleaseCapture makes Windows treat
        /// the press as a press on a title bar, which starts a native window drag.
        /// </summary>
        public const int WM_NCLBUTTONDOWN = 0xA1;
        public const int HT_CAPTION = 0x2;

        /// <summary>
        /// While recording or paused, WndProc drops this message.
        /// </summary>
        private const int WM_SYSCOMMAND = 0x0112;
        /// <summary>
        /// The HT* values are hit-test results that WndProc returns for WM_NCHITTEST, so the
        /// borderless form can be resized from its edges and dragged from its interior.
        /// </summary>
        private const int WM_NCHITTEST = 0x0084;
        private const int HTCLIENT = 1;
        private const int HTCAPTION = 2;
        private const int HTLEFT = 10;
        private const int HTRIGHT = 11;
        private const int HTTOP = 12;
        private const int HTTOPLEFT = 13;
        private const int HTTOPRIGHT = 14;
        private const int HTBOTTOM = 15;
        private const int HTBOTTOMLEFT = 16;
        private const int HTBOTTOMRIGHT = 17;
        /// <summary>
        /// These are the widths in client pixels of the resize bands. _cornerWidth also sets the
        /// height of the bottom band and the width of the left and right bands.
        /// </summary>
        private const int _captionHeight = 10;
        private const int _cornerWidth = 10;

        /// <summary>
        /// Used together with ReleaseCapture to start a drag, from btnMover and from the "Move"
        /// action.
        /// </summary>
        [DllImportAttribute("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        [DllImportAttribute("user32.dll")]
        public static extern bool ReleaseCapture();

        /// <summary>
        /// These are the pen settings for the animated border in OnPaint. dashLength + dashSpace
        /// (22) is the period at which AnimationTimer_Tick wraps dashOffset.
        /// </summary>
        private Color borderColor = Color.Lime;
        private int borderWidth = 4;
        private DashStyle borderDashStyle = DashStyle.Dash;
        private int dashLength = 15;   // Length of the dash
        private int dashSpace = 7;    // Space between dashes

        /// <summary>
        /// Set in the constructor and removed in FormClosed. Its move events arrive for the whole
        /// screen, not only this form.
        /// </summary>
        private global::Classes.MouseHook mh;

        /// <summary>
        /// pause() moves the state from recording to paused, and resume() moves it back. WndProc,
        /// CloseThis, StopRecording and the hotkey handler read these flags to decide what to do.
        /// </summary>
        bool recording = false;
        bool paused = false;
        Guid guid;
        /// <summary>
        /// Set by StartRecording to a GUID-named .mp4 path in the temp folder. CloseThis deletes
        /// this file, and StopRecording passes it on to be saved.
        /// </summary>
        string recordingfile;
        /// <summary>
        /// FormClosing aborts these threads if they are still alive.
        /// </summary>
        Thread recordingThread;
        Thread stopRecordingThread;

        /// <summary>
        /// The requested screen bounds, stored by the constructor and applied in frmRecorder_Load.
        /// </summary>
        int x, y, w, h;

        /// <summary>
        /// Stays null until a "Camera On" action arrives. closeCamera tolerates the null.
        /// </summary>
        CameraAForge camera = null;
        ResizeableControl rc;
        /// <summary>
        /// Stays null until StartRecording builds it. Only pause and resume guard against the null.
        /// </summary>
        Screen_Capture.Classes.Recorder recorder = null;

        private System.Windows.Forms.Timer animationTimer;
        /// <summary>
        /// The dash phase in OnPaint, advanced by animationTimer.
        /// </summary>
        private float dashOffset = 0;

        private System.ComponentModel.IContainer components;
        private FormDragPanel mainRecordingPanel;
        private System.Windows.Forms.PictureBox btnMover;
        private System.Windows.Forms.Timer frameCaptureTimer;
        private System.Windows.Forms.Label label1;

        /// <summary>
        /// Hooks the mouse and subscribes to actions. FormClosed undoes both. The animation timer
        /// joins the components container so the form's Dispose disposes it, but it only starts on
        /// "Start Recording".
        /// </summary>
        public frmRecorder(int x_, int y_, int w_, int h_)
        {
            InitializeComponent();
            x = x_;
            y = y_;
            w = w_;
            h = h_;

            mh = new global::Classes.MouseHook();
            mh.SetHook();
            mh.MouseMoveEvent += Mh_MouseMoveEvent;
            ProcessActions.OnNewAction += ProcessActions_OnNewAction;

            animationTimer = new System.Windows.Forms.Timer(components);
            animationTimer.Interval = 40; // Adjust for speed of the animation
            animationTimer.Tick += AnimationTimer_Tick;
        }

        /// <summary>
        /// Mouse Move Event - used to check if move button should display
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Mh_MouseMoveEvent(object sender, MouseEventArgs e)
        {
            // The hook reports screen coordinates, so the point is converted to client coordinates
            // before the test. The handle shows only when not recording and the pointer is inside
            // the form.
            if (!recording)
                if (this.ClientRectangle.Contains(this.PointToClient(e.Location)))
                    btnMover.Show();
                else
                    btnMover.Hide();
            else
                btnMover.Hide();

            // The settings are written and saved on every pointer move anywhere on screen.
            // FormClosing later overwrites lastSnipPoint with the form's location.
            FreeVideoRecorder.Properties.Settings.Default.lastSnipPoint = e.Location;
            FreeVideoRecorder.Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Process incoming actions from the main form such as start, stop, move, resize, etc.
        /// Initiates recording thread, or stopping recording thread
        /// </summary>
        /// <param name="action"></param>
        private void ProcessActions_OnNewAction(string action)
        {
            // Every action must contain ':'. An action without it, such as "Move", makes d[1]
            // throw, so senders use forms like "Move:" or "Close:".
            string[] d = action.Split(':');
            action = d[0];
            string data = d[1];

            switch (action)
            {
                case "Move":
                    // The same drag trick as btnMover_MouseDown, driven from the main form.
                    ReleaseCapture();
                    SendMessage(this.Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
                    break;
                case "Close":
                    CloseThis();
                    break;
                case "Start Recording":
                    // StartRecording runs on its own thread and reaches the UI through Invoke, for
                    // the border style and for getRegion.
                    animationTimer.Start();
                    btnMover.Visible = false;
                    recordingThread = new Thread(new ThreadStart(() => StartRecording()));
                    recordingThread.Start();

                    break;
                case "Resume Recording":
                    resume();
                    break;
                case "Pause Recording":
                    pause();
                    break;
                case "Stop Recording":
                    // Stopping runs off the UI thread as well. StopRecording marshals each UI
                    // change, the save form and the final Close.
                    stopRecordingThread = new Thread(new ThreadStart(() => StopRecording()));
                    stopRecordingThread.Start();
                    break;
                case "Resize Full":
                    this.WindowState = FormWindowState.Maximized;
                    break;
                case "Resize Custom":
                    this.WindowState = FormWindowState.Normal;

                    // Restores the size that FormClosing saved the last time the overlay closed.
                    Size = new Size(
                        FreeVideoRecorder.Properties.Settings.Default.lastSnipSize.Width,
                        FreeVideoRecorder.Properties.Settings.Default.lastSnipSize.Height);
                    break;
                case "Camera On":
                    // The camera is placed 10 px in from the form's bottom-right corner, using the
                    // form's size at that moment. With Anchor None it does not follow later
                    // resizes.
                    camera = new CameraAForge();

                    rc = new ResizeableControl(camera);
                    camera.Location = new Point(
                        this.Width - camera.Width-10,
                        this.Height - camera.Height - 10);
                    camera.Show();

                    camera.Anchor = AnchorStyles.None;
                    this.Controls.Add(camera);
                    camera.BringToFront();
                    break;
                case "Camera Off":
                    closeCamera();
                    break;
            }
        }

        /// <summary>
        /// Each step has its own catch, so with no camera, CloseCamera throws on null and the
        /// removal is still attempted. FormClosing calls this method every time.
        /// </summary>
        private void closeCamera()
        {
            try
            {
                // Close the current camera stream.
                camera.CloseCamera();
            }
            catch (Exception) { };

            try {
                this.Controls.Remove(camera);
            }
            catch { };
        }

        /// <summary>
        /// Move overlay with recording region using grey box in top left
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMover_MouseDown(object sender, MouseEventArgs e)
        {
            // Only the left button starts a drag.
            if (e.Button == MouseButtons.Left)
            {
                ReleaseCapture();
                SendMessage(this.Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
            }
        }

        /// <summary>
        /// Check if form can be moved, resized, etc.
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref Message m)
        {
            // While recording or paused, every system command is swallowed, including move, size
            // and close from the system menu.
            if ((recording || paused) && m.Msg == WM_SYSCOMMAND)
                return;

            // Focuses the form when it is clicked while not focused, so a click both activates it
            // and acts on it.
            const Int32 WM_MOUSEACTIVATE = 0x21;
            if (this.CanFocus)
            {
                if ((m.Msg == WM_MOUSEACTIVATE) && (!this.Focused))
                {
                    this.Focus();
                }
            }

            // WM_PARENTNOTIFY arrives when a child control is clicked, so clicking the panel or
            // the handle also activates the form.
            const Int32 WM_PARENTNOTIFY = 0x0210;
            if (!this.Focused)
            {
                if (m.Msg == WM_PARENTNOTIFY)
                {
                    Activate();
                }
            }
            // base computes the hit first, and only HTCLIENT results are remapped. For a 200x100
            // form: (5,5) gives HTTOPLEFT; (100,50) passes y<=90 and 10<x<190, so it gives
            // HTCAPTION and drags; (195,95) gives HTBOTTOMRIGHT.
            if (m.Msg == WM_NCHITTEST)
            {
                base.WndProc(ref m);
                if ((int)m.Result == HTCLIENT)
                {
                    // LParam holds the screen x in its low 16 bits and y in its high 16 bits.
                    // Point(int) splits the value the same way.
                    Point screenPoint = new Point(unchecked((int)m.LParam.ToInt64()));
                    Point clientPoint = this.PointToClient(screenPoint);
                    if (clientPoint.Y <= _captionHeight)
                    {
                        if (clientPoint.X <= _cornerWidth)
                            m.Result = (IntPtr)HTTOPLEFT;
                        else if (clientPoint.X < (Size.Width - _cornerWidth))
                            m.Result = (IntPtr)HTTOP;
                        else
                            m.Result = (IntPtr)HTTOPRIGHT;
                    }
                    else if (clientPoint.Y <= (Size.Height - _cornerWidth))
                    {
                        if (clientPoint.X <= _cornerWidth)
                            m.Result = (IntPtr)HTLEFT;
                        else if (clientPoint.X < (Size.Width - _cornerWidth))
                            m.Result = (IntPtr)HTCAPTION;
                        else
                            m.Result = (IntPtr)HTRIGHT;
                    }
                    else
                    {
                        if (clientPoint.X <= _cornerWidth)
                            m.Result = (IntPtr)HTBOTTOMLEFT;
                        else if (clientPoint.X < (Size.Width - _cornerWidth))
                            m.Result = (IntPtr)HTBOTTOM;
                        else
                            m.Result = (IntPtr)HTBOTTOMRIGHT;
                    }
                }
                // Returning here keeps the remapped result. Falling through would call base a
                // second time and overwrite it.
                return;
            }
            base.WndProc(ref m);
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // Adds one more window style bit to the base style when the handle is created.
                cp.Style = cp.Style | 0x20000;
                return cp;
            }
        }

        private void frmRecorder_ResizeBegin(object sender, EventArgs e)
        {
            // The handle is hidden while the user resizes the form.
            btnMover.Visible = false;
        }

        private void frmRecorder_ResizeEnd(object sender, EventArgs e)
        {
            // The handle comes back only if no recording is running. TopMost is set again so the
            // overlay stays above other windows.
            if (!recording)
                btnMover.Visible = true;
            this.TopMost = true;
        }

        private void frmRecorder_Resize(object sender, EventArgs e)
        {
             // Invalidating the whole form redraws the border and the corners at the new size, not
             // only the newly exposed strip.
             Invalidate();
            mainRecordingPanel.Invalidate();
        }

        private void frmRecorder_Load(object sender, EventArgs e)
        {
            // The constructor's bounds are applied here, once the handle exists.
            this.Location = new Point(x, y);
            this.Size = new Size(w, h);

            try
            {
                // AddOrReplace keeps one registration under "HotkeyRecorder". The key comes from
                // settings, and FormClosing removes it.
                HotkeyManager.Current.AddOrReplace("HotkeyRecorder", (Keys)FreeVideoRecorder.Properties.Settings.Default.hotkey, OnHotkeyPressed);
            }
            catch (Exception ex)
            {
                Console.WriteLine($"HOTKEY ERROR 2: {ex}");
            }
        }

        /// <summary>
        /// Handle Hotkey for ending process -- will end recording and close panel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnHotkeyPressed(object sender, HotkeyEventArgs e)
        {
            // The hotkey stops the recording if one is active, then sends "stop" and "Close:"
            // status and closes the form. Any exception is ignored.
            try
            {
                if (recording || paused)
                    StopRecording();
                ProcessStatus.HandleStatus("stop");
                ProcessStatus.HandleStatus("Close:");
                e.Handled = true;
                this.Close();
            }
            catch (Exception)
            {
            }
        }

        private void frmRecorder_Move(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Shows the handle on entering the panel, but only when not recording.
        /// </summary>
        private void mainRecordingPanel_MouseEnter(object sender, EventArgs e)
        {
            if (!recording)
                btnMover.Show();
        }
        private void mainRecordingPanel_MouseLeave(object sender, EventArgs e)
        {
            btnMover.Hide();
        }

        /// <summary>
        /// ProcessActions.OnNewAction is reached through the type, so this form's handler stays
        /// subscribed after close unless it is removed here.
        /// </summary>
        private void frmRecorder_FormClosed(object sender, FormClosedEventArgs e)
        {
            mh.UnHook();
            ProcessActions.OnNewAction -= ProcessActions_OnNewAction;
        }

        /// <summary>
        /// Closing from a "Close" action throws away the recording: the recorder is disposed and
        /// the temp file deleted without the save form. Close is marshalled when this runs off the
        /// UI thread.
        /// </summary>
        private void CloseThis()
        {
            try
            {
                // When closed while recording or paused, the capture is discarded: the recorder is
                // disposed and its temp file deleted without the save step.
                if (recording || paused)
                {
                    recorder.Dispose();
                    File.Delete(recordingfile);
                }
            }
            catch (Exception)
            {
                // A failure while disposing or deleting only writes an empty console line, and the
                // form still closes.
                Console.WriteLine();
            }

            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate {
                    Close();
                }));
            }
            else
                Close();
        }

        /// <summary>
        /// Main recording process - starts screen record
        /// </summary>
        private void StartRecording()
        {
            // Runs on recordingThread. The border is removed on the UI thread before getRegion
            // reads the panel's screen position.
            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new MethodInvoker(delegate {
                        this.FormBorderStyle = FormBorderStyle.None;
                    }));
                }
                else
                {
                    this.FormBorderStyle = FormBorderStyle.None;
                }

                // recording turns true before the recorder exists, so for a short time the flag is
                // set while recorder is still null.
                recording = true;
                guid = Guid.NewGuid();
                // A fresh GUID gives each recording a separate temp file.
                recordingfile = Path.Combine(Path.GetTempPath(), $"{guid}.mp4");
                recorder = new Screen_Capture.Classes.Recorder(new Screen_Capture.Classes.RecorderParams(recordingfile,
                    10, KnownFourCCs.Codecs.MotionJpeg, 100, getRegion(), 1));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Pause recording
        /// </summary>
        private void pause()
        {
            // The null-conditional call lets a pause that arrives before StartRecording builds the
            // recorder flip the flags without throwing.
            paused = true;
            recording = false;
            recorder?.Pause();
        }

        /// <summary>
        /// Resume recording
        /// </summary>
        private void resume()
        {
            // recording is set true again only if the state was paused. A resume with no pause
            // leaves recording as it was and still calls Resume.
            if (paused)
                recording = true;
            paused = false;
            recorder?.Resume();
        }

        /// <summary>
        /// End recording and clode form.
        /// </summary>
        private void StopRecording()
        {
            // Runs on stopRecordingThread, or on the UI thread from the hotkey. Each UI change
            // checks InvokeRequired.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate {
                    this.FormBorderStyle = FormBorderStyle.None;
                }));
            }
            else
            {
                this.FormBorderStyle = FormBorderStyle.None;
            }

            try
            {
                // The main form's menu is disabled before anything else, even if nothing is being
                // recorded.
                ProcessStatus.HandleStatus("Disable Menu:");
                if (this.InvokeRequired)
                {
                    this.Invoke(new MethodInvoker(delegate {
                        label1.Visible = true;
                        label1.Text = "Preparing....";
                    }));
                }
                else
                {
                    label1.Visible = true;
                    label1.Text = "Preparing....";
                }
                // With no active recording the method returns here: "Preparing...." stays visible,
                // the form stays open and no file is saved.
                if (!recording && !paused)
                    return;
                if (this.InvokeRequired)
                {
                    this.Invoke(new MethodInvoker(delegate {
                        label1.Visible = false;
                        label1.Text = "Preparing....";
                    }));
                }
                else
                {
                    label1.Visible = false;
                    label1.Text = "Preparing....";
                }

                // Disposing the recorder ends the capture of recordingfile.
                recording = false;
                recorder.Dispose();

                // The save form opens on the UI thread only if the file exists, and then the
                // overlay closes.
                if (File.Exists(recordingfile))
                {
                    this.Invoke(new MethodInvoker(delegate {
                        SaveUpload_Recording frm = new SaveUpload_Recording(recordingfile);
                        frm.Show();
                    }));
                }

                if (this.InvokeRequired)
                {
                    this.Invoke(new MethodInvoker(delegate {
                        Close();
                    }));
                }
                else
                    Close();
            } catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// The location and size saved here become lastSnipPoint and the lastSnipSize that "Resize
        /// Custom" uses next time.
        /// </summary>
        private void frmRecorder_FormClosing(object sender, FormClosingEventArgs e)
        {
            FreeVideoRecorder.Properties.Settings.Default.lastSnipPoint = this.Location;
            FreeVideoRecorder.Properties.Settings.Default.lastSnipSize = this.Size;
            FreeVideoRecorder.Properties.Settings.Default.Save();

            // Terminate Camera connection
            closeCamera();

            // A thread that was never created is null here. The empty catch swallows the resulting
            // exception.
            try {
                if (recordingThread.IsAlive == true)
                    recordingThread.Abort();
            } catch {};
            try {
                if (stopRecordingThread.IsAlive == true)
                    stopRecordingThread.Abort();
            } catch { };

            // Unregisters the hotkey that frmRecorder_Load added, so a later overlay can register
            // it again.
            try
            {
                // Unregister
                HotkeyManager.Current.Remove("HotkeyRecorder");
            }
            catch { };
        }

        /// <summary>
        /// Disposes the components container, which holds both timers.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The panel fills the form inside a 4 px padding, and its Magenta matches the
        /// TransparencyKey, so the recorded area is see-through. label1 starts hidden and btnMover
        /// sits at the panel's top-left.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmRecorder));
            this.frameCaptureTimer = new System.Windows.Forms.Timer(this.components);
            this.mainRecordingPanel = new FormDragPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.btnMover = new System.Windows.Forms.PictureBox();
            this.mainRecordingPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnMover)).BeginInit();
            this.SuspendLayout();
            //
            // frameCaptureTimer
            //
            this.frameCaptureTimer.Interval = 1000;
            //
            // mainRecordingPanel
            //
            this.mainRecordingPanel.BackColor = System.Drawing.Color.Magenta;
            this.mainRecordingPanel.Controls.Add(this.label1);
            this.mainRecordingPanel.Controls.Add(this.btnMover);
            this.mainRecordingPanel.Dock = DockStyle.Fill;
            this.mainRecordingPanel.Location = new System.Drawing.Point(4, 4);
            this.mainRecordingPanel.Name = "mainRecordingPanel";
            this.mainRecordingPanel.Size = new System.Drawing.Size(45, 43);
            this.mainRecordingPanel.TabIndex = 3;
            this.mainRecordingPanel.MouseEnter += new System.EventHandler(this.mainRecordingPanel_MouseEnter);
            this.mainRecordingPanel.MouseLeave += new System.EventHandler(this.mainRecordingPanel_MouseLeave);
            //
            // label1
            //
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.label1.Location = new System.Drawing.Point(-82, 52);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(210, 27);
            this.label1.TabIndex = 3;
            this.label1.Text = "....";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.label1.Visible = false;
            //
            // btnMover
            //
            this.btnMover.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnMover.BackColor = System.Drawing.Color.Lime;
            this.btnMover.Cursor = System.Windows.Forms.Cursors.SizeAll;
            this.btnMover.Image = global::FreeVideoRecorder.Properties.Resources._3688465_32_rec;
            this.btnMover.Location = new System.Drawing.Point(6, 5);
            this.btnMover.Name = "btnMover";
            this.btnMover.Size = new System.Drawing.Size(32, 32);
            this.btnMover.SizeMode = PictureBoxSizeMode.AutoSize;
            this.btnMover.TabIndex = 2;
            this.btnMover.TabStop = false;
            this.btnMover.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnMover_MouseDown);
            //
            // frmRecorder
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Magenta;
            this.ClientSize = new System.Drawing.Size(53, 51);
            this.Controls.Add(this.mainRecordingPanel);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmRecorder";
            this.Padding = new System.Windows.Forms.Padding(4);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Record";
            this.TopMost = true;
            this.TransparencyKey = System.Drawing.Color.Magenta;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmRecorder_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmRecorder_FormClosed);
            this.Load += new System.EventHandler(this.frmRecorder_Load);
            this.ResizeBegin += new System.EventHandler(this.frmRecorder_ResizeBegin);
            this.ResizeEnd += new System.EventHandler(this.frmRecorder_ResizeEnd);
            this.Move += new System.EventHandler(this.frmRecorder_Move);
            this.Resize += new System.EventHandler(this.frmRecorder_Resize);
            this.mainRecordingPanel.ResumeLayout(false);
            this.mainRecordingPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnMover)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Get Form Boundary Contained in region
        /// </summary>
        /// <returns></returns>
        private Rectangle getRegion()
        {
            // Usually called from recordingThread, so the Invoke branch runs. Invoke is
            // synchronous, so rect is assigned before it returns.
            Rectangle rect = new Rectangle();
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate {
                    // Sizing Check
                    WriteLog($"Actual wxh: {mainRecordingPanel.Size.Width}x{mainRecordingPanel.Size.Height}");
                    WriteLog($"Bound wxh: {mainRecordingPanel.Bounds.Size.Width}x{mainRecordingPanel.Bounds.Size.Height}");
                    WriteLog($"Form wxh: {this.Size.Width}x{this.Size.Height}");

                    // mainRecordingPanel.Location is in client coordinates and is converted to
                    // screen coordinates for capture. The form's padding of 4 places it inside the
                    // drawn border.
                    rect = new Rectangle(this.PointToScreen(mainRecordingPanel.Location), getRecordingSize());
                }));
            }
            else
            {
                // Sizing Check
                WriteLog($"Actual wxh: {mainRecordingPanel.Size.Width}x{mainRecordingPanel.Size.Height}");
                WriteLog($"Bound wxh: {mainRecordingPanel.Bounds.Size.Width}x{mainRecordingPanel.Bounds.Size.Height}");
                WriteLog($"Form wxh: {this.Size.Width}x{this.Size.Height}");

                rect = new Rectangle(this.PointToScreen(mainRecordingPanel.Location), getRecordingSize());
            }
            return rect;
        }

        /// <summary>
        /// Verify recording size is divisible by 2 -- makes codec recording more efficient
        /// </summary>
        /// <returns></returns>
        private Size getRecordingSize()
        {
            // Each odd dimension is rounded up to the next even one. A 301x201 panel gives
            // 302x202, one pixel wider and taller than the panel.
            return new Size()
            {
                Height = (mainRecordingPanel.Bounds.Size.Height % 2 == 0) ? mainRecordingPanel.Bounds.Size.Height : mainRecordingPanel.Bounds.Size.Height + 1,
                Width = (mainRecordingPanel.Bounds.Size.Width % 2 == 0) ? mainRecordingPanel.Bounds.Size.Width : mainRecordingPanel.Bounds.Size.Width + 1
            };
        }

        private void WriteLog(string line)
        {
            // Diagnostics go only to the console.
            Console.WriteLine(line);
        }

        /// <summary>
        /// Paints four 30x30 solid corner squares, then the dashed border on top of them.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            int lineLength = 30;
            Color lineColor = Color.Lime;

            // Draw Solid Lines at Corners
            // Draw top-left corner
            using (SolidBrush brush = new SolidBrush(lineColor))
            {
                e.Graphics.FillRectangle(brush, 0, 0, lineLength, lineLength);
            }

            // Draw top-right corner
            using (SolidBrush brush = new SolidBrush(lineColor))
            {
                e.Graphics.FillRectangle(brush, this.Width - lineLength, 0, lineLength, lineLength);
            }

            // Draw bottom-left corner
            using (SolidBrush brush = new SolidBrush(lineColor))
            {
                e.Graphics.FillRectangle(brush, 0, this.Height - lineLength, lineLength, lineLength);
            }

            // Draw bottom-right corner
            using (SolidBrush brush = new SolidBrush(lineColor))
            {
                e.Graphics.FillRectangle(brush, this.Width - lineLength, this.Height - lineLength, lineLength, lineLength);
            }

            // Animated Dashed Border
            using (Pen pen = new Pen(borderColor, borderWidth))
            {
                pen.DashStyle = borderDashStyle;
                // GDI+ scales DashPattern by the pen width, so with width 4 each dash is 60 px and
                // each gap 28 px.
                pen.DashPattern = new float[] { dashLength, dashSpace };
                pen.DashOffset = dashOffset;
                // The rectangle is inset by half the pen width so the 4 px stroke stays inside the
                // form. For Width 200 it starts at x=2 and is 196 wide, and the stroke covers 0 to
                // 200.
                e.Graphics.DrawRectangle(pen, borderWidth / 2, borderWidth / 2, this.Width - borderWidth, this.Height - borderWidth);
            }
        }

        /// <summary>
        /// Fires every 40 ms once recording starts. The offset runs 0 through 21 and then wraps to
        /// 0, so one cycle takes 22 ticks, 880 ms. Each tick repaints the whole form.
        /// </summary>
        private void AnimationTimer_Tick(object sender, EventArgs e)
        {
            dashOffset += 1;
            if (dashOffset >= dashLength + dashSpace)
                dashOffset = 0;

            this.Invalidate();
        }
    }
}
