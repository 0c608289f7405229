/*
 * Holds the co-browsing address box and a state label, and turns Go and Stop presses into events.
 * The Go button and Enter in the box raise UrlChanged. Stop raises CancelCoBrowse. Neither changes
 * the display itself: the label and the Stop button change only when the owner calls CoStart,
 * CoStop or CoUpdate.
 */
using System;
using System.Windows.Forms;

namespace LiveSupport
{
    /// <summary>
    /// The co-browsing pane of a conversation: the page the visitor is shown. Go raises
    /// UrlChanged with the new Url and Stop raises CancelCoBrowse; the tab sends both to the
    /// session and calls CoStart, CoStop and CoUpdate when the server echoes them.
    /// </summary>
    public class CoBrowseCtrl : UserControl
    {
        private TextBox textUrl;
        private Button buttonGo;
        private Button buttonStop;
        private Panel panelTop;
        private Label labelState;

        public event EventHandler UrlChanged;
        public event EventHandler CancelCoBrowse;

        /// <summary>
        /// These public texts are read each time the label is set, so a change shows on the next
        /// state update.
        /// </summary>
        public string StateStopped = "Co-browsing is stopped.";
        public string StateBrowsing = "The visitor is shown:";

        public CoBrowseCtrl()
        {
            InitializeComponent();
            Localizer.Instance.Register(this);
            labelState.Text = StateStopped;
        }

        public string Url
        {
            get { return textUrl.Text; }
            set { textUrl.Text = value; }
        }

        public void CoStart()
        {
            // Stop is enabled only while co-browsing runs; it starts disabled.
            buttonStop.Enabled = true;
            // Shows whatever is in the address box now, on a second line after the state text.
            labelState.Text = StateBrowsing + "\r\n" + Url;
        }

        public void CoStop()
        {
            buttonStop.Enabled = false;
            labelState.Text = StateStopped;
        }

        public void CoUpdate(string url)
        {
            // Overwrites whatever the user typed with the URL that was echoed back.
            Url = url;
            labelState.Text = StateBrowsing + "\r\n" + url;
        }

        private void buttonGo_Click(object sender, EventArgs e)
        {
            if (UrlChanged != null) UrlChanged(this, EventArgs.Empty);
        }

        private void buttonStop_Click(object sender, EventArgs e)
        {
            if (CancelCoBrowse != null) CancelCoBrowse(this, EventArgs.Empty);
        }

        private void textUrl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Marks the Enter key as handled, so the text box does not also process it as a
                // key press.
                e.SuppressKeyPress = true;
                buttonGo_Click(sender, e);
            }
        }

        private void InitializeComponent()
        {
            this.panelTop = new Panel();
            this.textUrl = new TextBox();
            this.buttonGo = new Button();
            this.buttonStop = new Button();
            this.labelState = new Label();
            this.panelTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelTop
            // 
            this.panelTop.Controls.Add(this.textUrl);
            this.panelTop.Controls.Add(this.buttonGo);
            this.panelTop.Controls.Add(this.buttonStop);
            this.panelTop.Dock = DockStyle.Top;
            this.panelTop.Height = 26;
            this.panelTop.Name = "panelTop";
            // 
            // textUrl
            // 
            this.textUrl.Dock = DockStyle.Fill;
            this.textUrl.Name = "textUrl";
            this.textUrl.KeyDown += new KeyEventHandler(this.textUrl_KeyDown);
            // 
            // buttonGo
            // 
            this.buttonGo.Dock = DockStyle.Right;
            this.buttonGo.Name = "buttonGo";
            this.buttonGo.Text = "Go";
            this.buttonGo.Width = 50;
            this.buttonGo.Click += new EventHandler(this.buttonGo_Click);
            // 
            // buttonStop
            // 
            this.buttonStop.Dock = DockStyle.Right;
            this.buttonStop.Enabled = false;
            this.buttonStop.Name = "buttonStop";
            this.buttonStop.Text = "Stop";
            this.buttonStop.Width = 50;
            this.buttonStop.Click += new EventHandler(this.buttonStop_Click);
            // 
            // labelState
            // 
            this.labelState.Dock = DockStyle.Fill;
            this.labelState.Name = "labelState";
            this.labelState.Padding = new Padding(4);
            // 
            // CoBrowseCtrl
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.labelState);
            this.Controls.Add(this.panelTop);
            this.Name = "CoBrowseCtrl";
            this.Size = new System.Drawing.Size(400, 300);
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
