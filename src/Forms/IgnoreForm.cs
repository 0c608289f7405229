/*
 * Keeps a process-wide set of ignored visitor ids and offers a confirm dialog that flips a visitor
 * in or out of it. IsIgnore reads the set; ShowIgnoreDialog picks its message from the current
 * state and changes the set only on OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace LiveSupport.Forms
{
    /// <summary>
    /// Asks whether to ignore a visitor, or to stop ignoring one, and keeps the ignored visitors
    /// in memory for this run: the queue and the notices pass over them.
    /// </summary>
    public class IgnoreForm : Form
    {
        /// <summary>
        /// Static, so shared by all callers and lost when the program exits; ids compare ordinally
        /// without case, so "Ab1" and "ab1" are one entry.
        /// </summary>
        static HashSet<string> _ignored = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        private Label labelMessage;
        private Button buttonOK;
        private Button buttonCancel;

        /// <summary>
        /// Format strings whose {0} takes the visitor's display name.
        /// </summary>
        public string IgnoreMessage = "Ignore {0}? You will get no more alerts for this visitor, and it will not be accepted or invited automatically.";
        public string UnignoreMessage = "Stop ignoring {0}?";

        public IgnoreForm()
        {
            InitializeComponent();
            Localizer.Instance.Register(this);
        }

        public static bool IsIgnore(ChatCustomer customer)
        {
            return _ignored.Contains(customer.UserId);
        }

        /// <summary>
        /// Toggles the visitor in the ignore list once the user confirms.
        /// </summary>
        public static void ShowIgnoreDialog(ChatCustomer customer)
        {
            using (IgnoreForm form = new IgnoreForm())
            {
                bool ignored = IsIgnore(customer);
                form.labelMessage.Text = String.Format(ignored ? form.UnignoreMessage : form.IgnoreMessage, customer.DisplayName);
                // Cancel, Escape or closing the window returns something other than OK and leaves
                // the set unchanged.
                if (form.ShowDialog(MyApp.MainForm) != DialogResult.OK)
                    return;
                if (ignored)
                    _ignored.Remove(customer.UserId);
                else
                    _ignored.Add(customer.UserId);
            }
        }

        private void InitializeComponent()
        {
            labelMessage = new Label();
            buttonOK = new Button();
            buttonCancel = new Button();
            SuspendLayout();
            // 
            // labelMessage
            // 
            labelMessage.Location = new Point(12, 12);
            labelMessage.Name = "labelMessage";
            labelMessage.Size = new Size(330, 50);
            // 
            // buttonOK
            // 
            buttonOK.DialogResult = DialogResult.OK;
            buttonOK.Location = new Point(186, 70);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new Size(75, 24);
            buttonOK.Text = "OK";
            // 
            // buttonCancel
            // 
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new Point(267, 70);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(75, 24);
            buttonCancel.Text = "Cancel";
            // 
            // IgnoreForm
            // 
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            ClientSize = new Size(354, 106);
            Controls.Add(labelMessage);
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "IgnoreForm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Ignore Visitor";
            ResumeLayout(false);
        }
    }
}
