/*
 * Shows a live table of the client's customers, one row per user id. On load it fills the rows
 * from the current customer list, then subscribes to CUSTOMER events. Each event either removes a
 * row or adds or refreshes one through UpdateCustomer. Each row's Tag holds its ChatCustomer,
 * which both row lookup and the details dialog opened by double-click depend on.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LiveSupport.Forms
{
    /// <summary>
    /// Every visitor the server knows, with status, department, agent and page, kept up to date
    /// from the client's CUSTOMER events.
    /// </summary>
    public class VisitorsForm : Form
    {
        private ListView listView1;
        private ColumnHeader columnName;
        private ColumnHeader columnStatus;
        private ColumnHeader columnDepartment;
        private ColumnHeader columnAgent;
        private ColumnHeader columnUrl;

        public VisitorsForm()
        {
            InitializeComponent();
            Localizer.Instance.Register(this);
        }

        private void VisitorsForm_Load(object sender, EventArgs e)
        {
            foreach (ChatCustomer cust in MyApp.AppClient.Customers)
                UpdateCustomer(cust);
            // Existing customers are added first; later events then refresh or remove those rows.
            MyApp.AppClient.AttachChatEvent("CUSTOMER", AppClient_Event_Customer);
            // The client outlives the form, so the handler goes with it.
            Disposed += (s, args) => MyApp.AppClient.DetachChatEvent("CUSTOMER", AppClient_Event_Customer);
        }

        /// <summary>
        /// Events whose first argument is not a ChatCustomer are ignored, and any type other than
        /// REMOVED adds or updates the row.
        /// </summary>
        private void AppClient_Event_Customer(string name, string type, object info1, object info2, object info3)
        {
            ChatCustomer cust = info1 as ChatCustomer;
            if (cust == null)
                return;
            if (type == "REMOVED")
            {
                ListViewItem item = FindItem(cust.UserId);
                if (item != null)
                    listView1.Items.Remove(item);
                return;
            }
            UpdateCustomer(cust);
        }

        /// <summary>
        /// Linear search that matches user ids without regard to case, so "Abc" and "abc" share one
        /// row; returns null when none matches.
        /// </summary>
        private ListViewItem FindItem(string userid)
        {
            foreach (ListViewItem item in listView1.Items)
            {
                if (String.Equals(((ChatCustomer)item.Tag).UserId, userid, StringComparison.OrdinalIgnoreCase))
                    return item;
            }
            return null;
        }

        private void UpdateCustomer(ChatCustomer cust)
        {
            ListViewItem item = FindItem(cust.UserId);
            if (item == null)
            {
                // Five empty cells make SubItems[1] to [4] exist for the assignments below.
                item = new ListViewItem(new string[5]);
                listView1.Items.Add(item);
            }
            // Tag is replaced with the latest object so the details dialog shows current data.
            item.Tag = cust;
            item.Text = cust.DisplayName;
            item.SubItems[1].Text = MyUtility.GetCustomerStatusText(cust.Status);
            item.SubItems[2].Text = cust.Department;
            item.SubItems[3].Text = cust.AgentUserName;
            item.SubItems[4].Text = cust.Url;
        }

        private void listView1_DoubleClick(object sender, EventArgs e)
        {
            // MultiSelect is off, so this opens at most one modal dialog.
            foreach (ListViewItem item in listView1.SelectedItems)
            {
                using (CustomerDetailsForm form = new CustomerDetailsForm((ChatCustomer)item.Tag))
                {
                    form.ShowDialog(this);
                }
            }
        }

        private void InitializeComponent()
        {
            listView1 = new ListView();
            columnName = new ColumnHeader();
            columnStatus = new ColumnHeader();
            columnDepartment = new ColumnHeader();
            columnAgent = new ColumnHeader();
            columnUrl = new ColumnHeader();
            SuspendLayout();
            // 
            // listView1
            // 
            listView1.Columns.AddRange(new ColumnHeader[] {
                columnName,
                columnStatus,
                columnDepartment,
                columnAgent,
                columnUrl});
            listView1.Dock = DockStyle.Fill;
            listView1.FullRowSelect = true;
            listView1.MultiSelect = false;
            listView1.Name = "listView1";
            listView1.View = View.Details;
            listView1.DoubleClick += new EventHandler(listView1_DoubleClick);
            columnName.Text = "Name";
            columnName.Width = 130;
            columnStatus.Text = "Status";
            columnStatus.Width = 80;
            columnDepartment.Text = "Department";
            columnDepartment.Width = 90;
            columnAgent.Text = "Agent";
            columnAgent.Width = 90;
            columnUrl.Text = "Page";
            columnUrl.Width = 250;
            // 
            // VisitorsForm
            // 
            ClientSize = new Size(660, 360);
            Controls.Add(listView1);
            Name = "VisitorsForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Visitors";
            Load += new EventHandler(VisitorsForm_Load);
            ResumeLayout(false);
        }
    }
}
