/*
 * Sends the entered text to the server as an ANNOUNCEMENT command and closes with OK. Blank or
 * whitespace-only text sends nothing and keeps the dialog open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LiveSupport.Management
{
    /// <summary>
    /// Sends a notice that the server passes to every connected agent.
    /// </summary>
    public class SendAnnouncementForm : Form
    {
        private TextBox textBox1;
        private Button buttonSend;
        private Button buttonCancel;

        public SendAnnouncementForm()
        {
            InitializeComponent();
            Localizer.Instance.Register(this);
        }

        private void buttonSend_Click(object sender, EventArgs e)
        {
            string text = textBox1.Text.Trim();
            if (text.Length == 0)
                return;
            // The trimmed text is sent, so leading and trailing blank lines are dropped.
            MyApp.AppClient.PushCTSMessage("LSAGENT_COMMAND", null, "ANNOUNCEMENT", text);
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            textBox1 = new TextBox();
            buttonSend = new Button();
            buttonCancel = new Button();
            SuspendLayout();
            // 
            // textBox1
            // 
            textBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            textBox1.Location = new Point(12, 12);
            textBox1.Multiline = true;
            textBox1.Name = "textBox1";
            textBox1.ScrollBars = ScrollBars.Vertical;
            textBox1.Size = new Size(376, 120);
            // 
            // buttonSend
            // 
            buttonSend.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonSend.Location = new Point(232, 140);
            buttonSend.Name = "buttonSend";
            buttonSend.Size = new Size(75, 24);
            buttonSend.Text = "Send";
            buttonSend.Click += new EventHandler(buttonSend_Click);
            // 
            // buttonCancel
            // 
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new Point(313, 140);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(75, 24);
            buttonCancel.Text = "Cancel";
            // 
            // SendAnnouncementForm
            // 
            CancelButton = buttonCancel;
            ClientSize = new Size(400, 176);
            Controls.Add(textBox1);
            Controls.Add(buttonSend);
            Controls.Add(buttonCancel);
            MinimizeBox = false;
            Name = "SendAnnouncementForm";
            ShowInTaskbar = false;
            Text = "Send Announcement";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
