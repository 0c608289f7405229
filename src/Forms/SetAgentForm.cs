/*
 * Asks for one agent's chat limit and, on OK, sends it to the server as a SETAGENTLIMIT command
 * for that agent. SetAgent must be called before the form is shown, because it stores the user id
 * the command carries and fills the label.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LiveSupport.Forms
{
    /// <summary>
    /// Sets the most chats an agent takes at once (0: no limit); OK sends it to the server.
    /// </summary>
    public class SetAgentForm : Form
    {
        private string _userid;
        private Label labelAgent;
        private NumericUpDown numericLimit;
        private Button buttonOK;
        private Button buttonCancel;

        /// <summary>
        /// Public so Localizer can translate it; {0} takes the agent's name.
        /// </summary>
        public string AgentLimitMessage = "Maximum chats for {0} (0 = no limit):";

        public SetAgentForm()
        {
            InitializeComponent();
            Localizer.Instance.Register(this);
        }

        public void SetAgent(string userid, string name)
        {
            _userid = userid;
            labelAgent.Text = String.Format(AgentLimitMessage, name);
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Mono keeps typed text out of Value until the arrows change it: take it as typed.
            decimal typed;
            // Out-of-range text is clamped, so "250" becomes 100 and "-3" becomes 0; text that is
            // not a number leaves Value as it was.
            if (decimal.TryParse(numericLimit.Text, out typed))
                numericLimit.Value = Math.Min(Math.Max(typed, numericLimit.Minimum), numericLimit.Maximum);
            MyApp.AppClient.PushCTSMessage("LSAGENT_COMMAND", null, "SETAGENTLIMIT", _userid, numericLimit.Value.ToString("0"));
        }

        private void InitializeComponent()
        {
            labelAgent = new Label();
            numericLimit = new NumericUpDown();
            buttonOK = new Button();
            buttonCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)numericLimit).BeginInit();
            SuspendLayout();
            // 
            // labelAgent
            // 
            labelAgent.Location = new Point(12, 12);
            labelAgent.Name = "labelAgent";
            labelAgent.Size = new Size(300, 20);
            // 
            // numericLimit
            // 
            numericLimit.Location = new Point(12, 36);
            numericLimit.Maximum = 100;
            numericLimit.Name = "numericLimit";
            numericLimit.Size = new Size(80, 20);
            // 
            // buttonOK
            // 
            buttonOK.DialogResult = DialogResult.OK;
            buttonOK.Location = new Point(156, 70);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new Size(75, 24);
            buttonOK.Text = "OK";
            buttonOK.Click += new EventHandler(buttonOK_Click);
            // 
            // buttonCancel
            // 
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new Point(237, 70);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(75, 24);
            buttonCancel.Text = "Cancel";
            // 
            // SetAgentForm
            // 
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            ClientSize = new Size(324, 106);
            Controls.Add(labelAgent);
            Controls.Add(numericLimit);
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SetAgentForm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Chat Limit";
            ((System.ComponentModel.ISupportInitialize)numericLimit).EndInit();
            ResumeLayout(false);
        }
    }
}
