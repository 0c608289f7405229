/*
 * Keeps each kind of canned item as name and value pairs in one private property string, in query
 * string form. Add, Edit and Remove each parse the property with GetItems, change the collection,
 * rebuild the string in Save, send it with SetPrivateProperty and refill the list from the
 * property. SnippetsForm supplies the property key and column texts. Its static helpers read items
 * without a dialog; Choose shows Insert and returns the picked name, while Organize only edits.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using System.Windows.Forms;

namespace LiveSupport
{
    /// <summary>
    /// Canned messages: a name and the message's HTML, kept as the agent's private property
    /// "CannedMessages". A chosen message replaces the editor's text.
    /// </summary>
    public class SnippetsForm : CannedItemsForm
    {
        public const string PropertyName = "CannedMessages";

        public SnippetsForm()
            : base(PropertyName, "Canned Messages", "Name", "Message")
        {
        }

        public static string[] GetSnippetNames()
        {
            return GetItems(PropertyName).AllKeys;
        }

        public static string GetSnippetHtml(string name)
        {
            // An unknown name gives null from the collection.
            return GetItems(PropertyName)[name];
        }

        /// <summary>The organizer with Insert: the HTML of the message chosen, or null.</summary>
        public static string ChooseSnippet(IWin32Window owner)
        {
            string name = Choose(new SnippetsForm(), owner);
            // Choose gives null on Close or Escape, and that null passes straight through instead
            // of being looked up.
            return name == null ? null : GetSnippetHtml(name);
        }

        public static void ShowConfig(IWin32Window owner)
        {
            Organize(new SnippetsForm(), owner);
        }
    }

    /// <summary>
    /// The organizer of one kind of canned item (name and value pairs kept in a private property
    /// of the agent, in query string form): Add, Edit and Remove change it at once; when the
    /// editor asks, Insert (or a double click) gives back the item chosen.
    /// </summary>
    public class CannedItemsForm : Form
    {
        private string _property;
        /// <summary>
        /// False when the subclass passes no value text. The value column is then zero wide, and
        /// AskItem never asks for a value.
        /// </summary>
        private bool _hasValue;
        private string _chosen;
        /// <summary>
        /// Set only by Choose; it switches a double click from Edit to Insert.
        /// </summary>
        private bool _choosing;

        protected CannedItemsForm(string property, string title, string nameText, string valueText)
        {
            InitializeComponent();
            _property = property;
            _hasValue = valueText != null;
            this.Text = title;
            this.nameColumn.Text = nameText;
            this.valueColumn.Text = valueText ?? "";
            this.valueColumn.Width = _hasValue ? 260 : 0;
            Localizer.Instance.Register(this);
            FillList();
        }

        public static NameValueCollection GetItems(string property)
        {
            // A missing property parses as an empty collection. ParseQueryString also URL-decodes
            // what Save encoded.
            return HttpUtility.ParseQueryString(MyApp.AppClient.MyInfo.PrivateProperties[property] ?? "");
        }

        protected static string Choose(CannedItemsForm form, IWin32Window owner)
        {
            // A form shown with ShowDialog is not disposed when it closes, so the using disposes
            // it after the result is read.
            using (form)
            {
                form._choosing = form.insertButton.Visible = true;
                return form.ShowDialog(owner) == DialogResult.OK ? form._chosen : null;
            }
        }

        protected static void Organize(CannedItemsForm form, IWin32Window owner)
        {
            using (form)
            {
                form.ShowDialog(owner);
            }
        }

        private void FillList()
        {
            this.listView1.Items.Clear();
            NameValueCollection items = GetItems(_property);
            foreach (string name in items.AllKeys)
            {
                this.listView1.Items.Add(new ListViewItem(new string[] { name, items[name] }));
            }
        }

        private void Save(NameValueCollection items)
        {
            string value = "";
            foreach (string name in items.AllKeys)
            {
                // Names and values are URL-encoded and joined with &: items a="1 2" and b="x&y"
                // give "a=1+2&b=x%26y".
                value += (value.Length == 0 ? "" : "&") + HttpUtility.UrlEncode(name) + "=" + HttpUtility.UrlEncode(items[name]);
            }
            // An empty list is stored as null rather than as an empty string.
            MyApp.AppClient.SetPrivateProperty(_property, value.Length == 0 ? null : value);
            FillList();
        }

        private string SelectedName
        {
            get { return this.listView1.SelectedItems.Count == 0 ? null : this.listView1.SelectedItems[0].Text; }
        }

        // Asks for the item's name and value; false when cancelled or left empty.
        private bool AskItem(ref string name, ref string value)
        {
            // A null or empty name ends with false before any value is asked for.
            name = MyApp.Prompt(this, this.nameColumn.Text + ":", this.Text, name);
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }
            if (_hasValue)
            {
                value = MyApp.Prompt(this, this.valueColumn.Text + ":", this.Text, value);
            }
            // Without a value column, the value passed in comes back unchanged, which is "" for
            // Add.
            return value != null;
        }

        private void addButton_Click(object sender, EventArgs e)
        {
            string name = "", value = "";
            if (AskItem(ref name, ref value))
            {
                NameValueCollection items = GetItems(_property);
                // Setting an existing name replaces its value, so adding the same name twice keeps
                // one entry.
                items[name] = value;
                Save(items);
            }
        }

        private void editButton_Click(object sender, EventArgs e)
        {
            string old = SelectedName;
            if (old == null)
            {
                return;
            }
            NameValueCollection items = GetItems(_property);
            string name = old, value = items[old];
            if (AskItem(ref name, ref value))
            {
                // Removing first makes a rename drop the old name. The entry is then appended, so
                // an edited item moves to the end of the list: a, b, c becomes b, c, a after
                // editing a.
                items.Remove(old);
                items[name] = value;
                Save(items);
            }
        }

        private void removeButton_Click(object sender, EventArgs e)
        {
            if (SelectedName != null)
            {
                NameValueCollection items = GetItems(_property);
                items.Remove(SelectedName);
                Save(items);
            }
        }

        private void insertButton_Click(object sender, EventArgs e)
        {
            _chosen = SelectedName;
            if (_chosen != null)
            {
                // insertButton has no DialogResult of its own. Setting the form's DialogResult
                // closes the modal dialog with OK; with nothing selected, the dialog stays open.
                this.DialogResult = DialogResult.OK;
            }
        }

        private void listView1_DoubleClick(object sender, EventArgs e)
        {
            if (_choosing)
            {
                insertButton_Click(sender, e);
            }
            else
            {
                editButton_Click(sender, e);
            }
        }

        private void InitializeComponent()
        {
            this.listView1 = new System.Windows.Forms.ListView();
            this.nameColumn = new System.Windows.Forms.ColumnHeader();
            this.valueColumn = new System.Windows.Forms.ColumnHeader();
            this.buttonPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.addButton = new System.Windows.Forms.Button();
            this.editButton = new System.Windows.Forms.Button();
            this.removeButton = new System.Windows.Forms.Button();
            this.insertButton = new System.Windows.Forms.Button();
            this.closeButton = new System.Windows.Forms.Button();
            this.buttonPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.nameColumn, this.valueColumn });
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.FullRowSelect = true;
            this.listView1.HideSelection = false;
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.TabIndex = 0;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.DoubleClick += new System.EventHandler(this.listView1_DoubleClick);
            this.nameColumn.Width = 160;
            // 
            // buttonPanel
            // 
            this.buttonPanel.Controls.Add(this.addButton);
            this.buttonPanel.Controls.Add(this.editButton);
            this.buttonPanel.Controls.Add(this.removeButton);
            this.buttonPanel.Controls.Add(this.insertButton);
            this.buttonPanel.Controls.Add(this.closeButton);
            this.buttonPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.buttonPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.buttonPanel.Name = "buttonPanel";
            this.buttonPanel.Size = new System.Drawing.Size(90, 260);
            this.buttonPanel.TabIndex = 1;
            // 
            // addButton
            // 
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(80, 24);
            this.addButton.Text = "Add";
            this.addButton.Click += new System.EventHandler(this.addButton_Click);
            // 
            // editButton
            // 
            this.editButton.Name = "editButton";
            this.editButton.Size = new System.Drawing.Size(80, 24);
            this.editButton.Text = "Edit";
            this.editButton.Click += new System.EventHandler(this.editButton_Click);
            // 
            // removeButton
            // 
            this.removeButton.Name = "removeButton";
            this.removeButton.Size = new System.Drawing.Size(80, 24);
            this.removeButton.Text = "Remove";
            this.removeButton.Click += new System.EventHandler(this.removeButton_Click);
            // 
            // insertButton
            // 
            this.insertButton.Name = "insertButton";
            this.insertButton.Size = new System.Drawing.Size(80, 24);
            this.insertButton.Text = "Insert";
            this.insertButton.Visible = false;
            this.insertButton.Click += new System.EventHandler(this.insertButton_Click);
            // 
            // closeButton
            // 
            this.closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(80, 24);
            this.closeButton.Text = "Close";
            // 
            // CannedItemsForm
            // 
            this.CancelButton = this.closeButton;
            this.ClientSize = new System.Drawing.Size(540, 260);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.buttonPanel);
            this.MinimizeBox = false;
            this.Name = "CannedItemsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.buttonPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ColumnHeader nameColumn;
        private System.Windows.Forms.ColumnHeader valueColumn;
        private System.Windows.Forms.FlowLayoutPanel buttonPanel;
        private System.Windows.Forms.Button addButton;
        private System.Windows.Forms.Button editButton;
        private System.Windows.Forms.Button removeButton;
        private System.Windows.Forms.Button insertButton;
        private System.Windows.Forms.Button closeButton;
    }
}
