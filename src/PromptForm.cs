/*
 * Asks for one line of text. Message and Value pass straight through to the label and the text
 * box. OK or Cancel, also reached by Enter and Escape through AcceptButton and CancelButton,
 * closes the dialog with that button's DialogResult.
 */
using System;
using System.Windows.Forms;

namespace LiveSupport
{
    /// <summary>
    /// The input dialog of MyApp.Prompt: a message, a text box, OK and Cancel.
    /// </summary>
    public class PromptForm : Form
    {
        private Label labelMessage;
        private TextBox textValue;
        private Button buttonOK;
        private Button buttonCancel;

        public PromptForm()
        {
            InitializeComponent();
            Localizer.Instance.Register(this);
        }

        public string Message
        {
            get { return labelMessage.Text; }
            set { labelMessage.Text = value; }
        }

        public string Value
        {
            get { return textValue.Text; }
            set { textValue.Text = value; }
        }

        private void InitializeComponent()
        {
            this.labelMessage = new System.Windows.Forms.Label();
            this.textValue = new System.Windows.Forms.TextBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelMessage
            // 
            this.labelMessage.Location = new System.Drawing.Point(12, 9);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new System.Drawing.Size(320, 32);
            // 
            // textValue
            // 
            this.textValue.Location = new System.Drawing.Point(12, 44);
            this.textValue.Name = "textValue";
            this.textValue.Size = new System.Drawing.Size(320, 20);
            this.textValue.TabIndex = 0;
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(176, 76);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "OK";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(257, 76);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            // 
            // PromptForm
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(344, 111);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.textValue);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PromptForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
