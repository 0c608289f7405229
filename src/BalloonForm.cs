/*
 * Shows a borderless-looking toast that stays on top at the bottom-right of the primary screen.
 * Each ShowInfo call resets its title, text, click handler and button, then restarts the close
 * timer. SetButton only takes effect when it is called after ShowInfo, because ShowInfo hides the
 * button again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LiveSupport
{
    /// <summary>
    /// The toast MyApp.ShowBalloonInfo shows at the bottom-right of the screen: a title, a text,
    /// and once SetButton is called a button. Clicking the text calls the click handler; the toast
    /// closes on any click and by itself after eight seconds.
    /// </summary>
    public class BalloonForm : Form
    {
        private System.ComponentModel.IContainer components;
        private Label labelTitle;
        private Label labelText;
        private Button button1;
        private Timer timer1;
        private EventHandler _onClick;
        private EventHandler _onButton;

        public BalloonForm()
        {
            InitializeComponent();
            Localizer.Instance.Register(this);
        }

        /// <summary>
        /// Showing the toast does not take focus from the window the user is working in.
        /// </summary>
        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        public void ShowInfo(string title, string text, EventHandler onClick)
        {
            labelTitle.Text = title;
            labelText.Text = text;
            _onClick = onClick;
            // Clears the button left by an earlier call, so every toast starts without one.
            _onButton = null;
            button1.Visible = false;
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            // Places the form 8 pixels in from the right and bottom edges of the working area,
            // which leaves out the taskbar.
            Location = new Point(area.Right - Width - 8, area.Bottom - Height - 8);
            // Stopping before starting restarts the 8000 ms countdown when a toast is shown again.
            timer1.Stop();
            timer1.Start();
            Show();
        }

        public void SetButton(string text, EventHandler onClick)
        {
            button1.Text = text;
            _onButton = onClick;
            button1.Visible = true;
        }

        /// <summary>
        /// Clicks on both the title and the text come here; the toast closes before the caller's
        /// handler runs.
        /// </summary>
        private void labelText_Click(object sender, EventArgs e)
        {
            Close();
            if (_onClick != null)
                _onClick(this, e);
        }

        private void button1_Click(object sender, EventArgs e)
        {
            Close();
            _onButton(this, e);
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.labelTitle = new System.Windows.Forms.Label();
            this.labelText = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // labelTitle
            // 
            this.labelTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(280, 22);
            this.labelTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelTitle.Click += new System.EventHandler(this.labelText_Click);
            // 
            // labelText
            // 
            this.labelText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelText.Name = "labelText";
            this.labelText.Click += new System.EventHandler(this.labelText_Click);
            // 
            // button1
            // 
            this.button1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(280, 24);
            this.button1.Visible = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // timer1
            // 
            this.timer1.Interval = 8000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // BalloonForm
            // 
            this.BackColor = System.Drawing.SystemColors.Info;
            this.ClientSize = new System.Drawing.Size(280, 100);
            this.Controls.Add(this.labelText);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.labelTitle);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "BalloonForm";
            this.Padding = new System.Windows.Forms.Padding(8, 4, 8, 8);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
