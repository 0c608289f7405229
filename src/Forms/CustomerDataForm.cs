/*
 * Shows the notes of one visitor, set by LoadCustomer, which must be called once before the form
 * is used. LoadCustomer subscribes to AllEvent and asks the server for the data; each matching
 * CUSTOMERDATA answer rebuilds the whole list, and adding a note only sends a command.
 */
using System;
using System.Windows.Forms;

namespace LiveSupport.Forms
{
    /// <summary>
    /// A visitor's notes, and a box to add one. The notes come from the server's CUSTOMERDATA
    /// answer, which every agent gets again after a note is added, so the list reloads itself.
    /// </summary>
    public class CustomerDataForm : Form
    {
        private ListView listNotes;
        private ColumnHeader columnText;
        private ColumnHeader columnBy;
        private ColumnHeader columnTime;
        private Panel panelAdd;
        private TextBox textNote;
        private Button buttonAdd;
        private Button buttonClose;

        private ChatCustomer _customer;

        public CustomerDataForm()
        {
            InitializeComponent();
            Localizer.Instance.Register(this);
        }

        public void LoadCustomer(ChatCustomer customer)
        {
            _customer = customer;
            this.Text += " - " + customer.DisplayName;
            MyApp.AppClient.AllEvent += this.AppClient_AllEvent;
            this.Disposed += delegate { MyApp.AppClient.AllEvent -= this.AppClient_AllEvent; };
            // The answer comes back through AllEvent, so the handler is attached before the
            // request is sent.
            MyApp.AppClient.PushCTSMessage("LSAGENT_COMMAND", null, "LOADCUSTOMERDATA", customer.UserId);
        }

        void AppClient_AllEvent(string name, string type, object info1, object info2, object info3)
        {
            if (name != "RAWSTCMSG" || type != "LSAGENT_COMMAND")
                return;
            string[] args = (string[])info1;
            // Every AllEvent reaches every open notes form, so answers for other visitors are
            // skipped by comparing the user id.
            if (args[0] != "CUSTOMERDATA" || args[1] != _customer.UserId)
                return;
            var data = new CustomerData();
            data.FromXml(args[2]);
            // BeginUpdate defers repainting while the list is cleared and refilled from scratch.
            listNotes.BeginUpdate();
            listNotes.Items.Clear();
            foreach (CustomerData.NoteRow note in data.Note.Rows)
            {
                var item = listNotes.Items.Add(note.NoteText);
                item.SubItems.Add(note.CreatedBy);
                // Stored times are converted to local time and shown with the short date and time
                // pattern "g".
                item.SubItems.Add(note.CreateTime.ToLocalTime().ToString("g"));
            }
            listNotes.EndUpdate();
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            string text = textNote.Text.Trim();
            // Blank or whitespace-only input sends nothing.
            if (text.Length == 0)
                return;
            MyApp.AppClient.PushCTSMessage("LSAGENT_COMMAND", null, "ADDCUSTOMERNOTE", _customer.UserId, text);
            // The list is left as it is until the server's answer arrives.
            textNote.Text = "";
            textNote.Focus();
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void InitializeComponent()
        {
            this.listNotes = new ListView();
            this.columnText = new ColumnHeader();
            this.columnBy = new ColumnHeader();
            this.columnTime = new ColumnHeader();
            this.panelAdd = new Panel();
            this.textNote = new TextBox();
            this.buttonAdd = new Button();
            this.buttonClose = new Button();
            this.panelAdd.SuspendLayout();
            this.SuspendLayout();
            // 
            // listNotes
            // 
            this.listNotes.Columns.AddRange(new ColumnHeader[] { this.columnText, this.columnBy, this.columnTime });
            this.listNotes.Dock = DockStyle.Fill;
            this.listNotes.FullRowSelect = true;
            this.listNotes.Name = "listNotes";
            this.listNotes.View = View.Details;
            this.columnText.Text = "Note";
            this.columnText.Width = 250;
            this.columnBy.Text = "By";
            this.columnBy.Width = 90;
            this.columnTime.Text = "Time";
            this.columnTime.Width = 110;
            // 
            // panelAdd
            // 
            this.panelAdd.Controls.Add(this.textNote);
            this.panelAdd.Controls.Add(this.buttonAdd);
            this.panelAdd.Controls.Add(this.buttonClose);
            this.panelAdd.Dock = DockStyle.Bottom;
            this.panelAdd.Height = 26;
            this.panelAdd.Name = "panelAdd";
            // 
            // textNote
            // 
            this.textNote.Dock = DockStyle.Fill;
            this.textNote.Name = "textNote";
            // 
            // buttonAdd
            // 
            this.buttonAdd.Dock = DockStyle.Right;
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Text = "Add Note";
            this.buttonAdd.Width = 80;
            this.buttonAdd.Click += new EventHandler(this.buttonAdd_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.Dock = DockStyle.Right;
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Text = "Close";
            this.buttonClose.Width = 60;
            this.buttonClose.Click += new EventHandler(this.buttonClose_Click);
            // 
            // CustomerDataForm
            // 
            this.AcceptButton = this.buttonAdd;
            this.CancelButton = this.buttonClose;
            this.ClientSize = new System.Drawing.Size(470, 300);
            this.Controls.Add(this.listNotes);
            this.Controls.Add(this.panelAdd);
            this.MinimizeBox = false;
            this.Name = "CustomerDataForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Notes";
            this.panelAdd.ResumeLayout(false);
            this.panelAdd.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
