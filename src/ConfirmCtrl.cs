/*
 * A message label with OK and Cancel buttons. Each button raises its own event. The control never
 * hides or closes itself, so the owner must handle both events to remove it.
 */
using System;
using System.Windows.Forms;

namespace LiveSupport
{
    /// <summary>
    /// A question with OK and Cancel, shown by MyNotifyList in place of its list.
    /// </summary>
    public class ConfirmCtrl : UserControl
    {
        private Label labelMessage;
        private Panel panelButtons;
        private Button buttonOK;
        private Button buttonCancel;

        public event EventHandler ClickedOK;
        public event EventHandler ClickedCancel;

        public ConfirmCtrl()
        {
            InitializeComponent();
            Localizer.Instance.Register(this);
        }

        public string Message
        {
            get { return labelMessage.Text; }
            // Sets the label text directly; the label fills the space above the button row.
            set { labelMessage.Text = value; }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Passes on the button's own click arguments; nothing happens when no handler is
            // attached.
            if (ClickedOK != null)
                ClickedOK(this, e);
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            if (ClickedCancel != null)
                ClickedCancel(this, e);
        }

        private void InitializeComponent()
        {
            this.labelMessage = new System.Windows.Forms.Label();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelMessage
            // 
            this.labelMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Padding = new System.Windows.Forms.Padding(8);
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.buttonOK);
            this.panelButtons.Controls.Add(this.buttonCancel);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(400, 34);
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(8, 4);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 24);
            this.buttonOK.TabIndex = 0;
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(89, 4);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 24);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // ConfirmCtrl
            // 
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.panelButtons);
            this.Name = "ConfirmCtrl";
            this.Size = new System.Drawing.Size(400, 150);
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
