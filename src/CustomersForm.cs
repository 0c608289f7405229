/*
 * Keeps a live list of support customers in step with chat events from MyApp.SupportClient. On
 * load the form attaches handlers for CUSTOMER, ACCEPTWAIT and MYINFO events and detaches them
 * when it is disposed. Customer events insert, remove, update or rebuild list rows, and each row
 * carries its SupportCustomer in Tag. Every customer event ends with a re-sort by status.
 * Selecting a row enables Accept, Invite or Join by status and shows the customer in the info
 * panel. Accept is sent tagged "BYBUTTON", and the matching ACCEPTWAIT reply opens the customer in
 * the main form.
 */
namespace LiveSupport
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Windows.Forms;

    using CuteSoft.Chat.WinClient;


    public partial class CustomersForm : Form
    {
        /// <summary>
        /// Set by OnActivated and cleared by OnDeactivate; while false, newitemcount counts ADD
        /// events for the title, and activation resets it to zero.
        /// </summary>
        bool activated;
        int newitemcount = 0;


        /// <summary>
        /// Ranks rows by status: SERVICE 0, WAIT 1, INVITE 2, NOASK 3, unknown statuses 4, VISIT 5.
        /// Ranks stay within 0..5, so subtracting them cannot overflow. Equal statuses compare as
        /// 0, and ArrayList.Sort is not stable, so rows with the same status may swap places
        /// between sorts.
        /// </summary>
        private class CustomerListItemComparer : IComparer
        {
            static int PointOfStatus(SupportCustomer c)
            {
                switch (c.Status)
                {
                    case "SERVICE":
                        return 0;

                    case "WAIT":
                        return 1;

                    case "INVITE":
                        return 2;

                    case "NOASK":
                        return 3;

                    case "VISIT":
                        return 5;

                    default:
                        return 4;
                }

            }

            public int Compare(object x, object y)
            {
                // Example: a WAIT row (1) against a VISIT row (5) gives -4, so the waiting
                // customer sorts above the visitor. Every item's Tag must be a SupportCustomer, or
                // the casts throw.
                return PointOfStatus((SupportCustomer)((ListViewItem)x).Tag) - PointOfStatus((SupportCustomer)((ListViewItem)y).Tag);
            }
        }

        /// <summary>
        /// 初始化<see cref="CustomersForm"/>类的新实例。
        /// </summary>
        public CustomersForm()
        {
            InitializeComponent();
        }

        private void CustomersForm_Load(object sender, EventArgs e)
        {
           
            // The handlers are attached here, and the Disposed delegate below removes the same
            // three pairs, so no events reach a disposed form.
            MyApp.SupportClient.AttachChatEvent("CUSTOMER", HandleCustomerEvent);

            MyApp.SupportClient.AttachChatEvent("ACCEPTWAIT", HandleChatEvent);
            MyApp.SupportClient.AttachChatEvent("MYINFO", HandleChatEvent);

            this.Disposed += delegate(object c, EventArgs i)
            {
                MyApp.SupportClient.DetachChatEvent("CUSTOMER", HandleCustomerEvent);
                MyApp.SupportClient.DetachChatEvent("ACCEPTWAIT", HandleChatEvent);
                MyApp.SupportClient.DetachChatEvent("MYINFO", HandleChatEvent);
            };

            // Fills the list from the client's current Customers collection, then sorts it; later
            // events keep it current.
            ShowCustomers();
            SortCustomers();

        }


        /// <summary>
        /// info1 is the customer the event concerns; for UPDATE, info2 holds the earlier copy used
        /// to detect a status change.
        /// </summary>
        void HandleCustomerEvent(string name, string type, object info1, object info2, object info3)
        {
            SupportCustomer cust;
            cust = info1 as SupportCustomer;

            switch (type)
            {
                case "ADD":

                    string custname;
                    // The count shows in the title only while the form is inactive, e.g. three
                    // ADDs in the background give "Customers(3)".
                    if(!this.activated){
                        this.newitemcount++;
                        this.Text = "Customers(" + this.newitemcount + ")";
                    }
                    
                    this.InsertCustomer(cust);
                    // The balloon appears only when the customer is already waiting on arrival;
                    // clicking it runs _Notify_NewCustomer.
                    if (cust.Status == "WAIT")
                    {
                         custname = cust.DisplayName + (cust.UserId!=0 ? "" : "(Anonymous)");
                         MyApp.ShowBalloonInfo(custname, "There's a new customer waiting for you ",
                                _Notify_NewCustomer);

                    }
                    break;

                case "REMOVE":

                    this.RemoveCustomer(cust);
                    break;

                case "UPDATE":
                    SupportCustomer oldc;
                    this.UpdateCustomer(cust);

                    oldc = (SupportCustomer)info2;

                    // Notifies only on a change into WAIT, so repeated updates for a customer who
                    // is already waiting raise no further balloons.
                    if (cust.Status != oldc.Status)
                    {
                        if (cust.Status == "WAIT")
                        {
                                if (cust.UserId != 0)
                                {
                                    custname =cust.DisplayName;

                                }
                                else
                                {
                                    custname = cust.DisplayName + "(Anonymous)";
                                }
                                MyApp.ShowBalloonInfo(custname, "There's a new customer waiting for you ",
                                    _Notify_NewCustomer);
                        }

                    }

                    break;

                case "RELIST":

                    // RELIST discards every row and rebuilds from the client's collection.
                    this.ShowCustomers();
                    break;
    
            }

            // Runs after every event type, including unrecognised ones, because a status change
            // can move a row to another rank.
            this.SortCustomers();
        }

        private void _Notify_NewCustomer(object sender, EventArgs args)
        {
            MyUtility.MakeVisible(this);
        }


        protected override void OnActivated(EventArgs e)
        {
            this.activated = true;
            this.newitemcount = 0;
            this.Text = "Customers";
            base.OnActivated(e);
        }

        protected override void OnDeactivate(EventArgs e)
        {
            this.activated = false;

            base.OnDeactivate(e);
        }


        /// <summary>
        /// Sorts a copy of the items, then clears and re-adds the same ListViewItem objects.
        /// Clearing drops the selection, so the saved items are selected again. These changes raise
        /// SelectedIndexChanged, which recomputes the buttons.
        /// </summary>
        private void SortCustomers()
        {

            ArrayList selections = new ArrayList(this.list_Customers.SelectedItems);

            ArrayList array = new ArrayList(this.list_Customers.Items);
            array.Sort(new CustomerListItemComparer());

            this.list_Customers.SuspendLayout();

            this.list_Customers.Items.Clear();
            this.list_Customers.Items.AddRange((ListViewItem[])array.ToArray(typeof(ListViewItem)));
            foreach (ListViewItem i in selections)
            {
                i.Selected = true;
            }
            this.list_Customers.ResumeLayout();
            this.list_Customers.Refresh();
        }

        void ShowCustomers()
        {
            this.list_Customers.Items.Clear();
            foreach (SupportCustomer cust in MyApp.SupportClient.Customers)
            {
                InsertCustomer(cust);
            }

        }

        void InsertCustomer(SupportCustomer cust)
        {
            ListViewItem item = new ListViewItem();

            item.Tag = cust;

            // A new ListViewItem already holds subitem 0 (its Text). Adding one per column gives 9
            // for the designer's 8 columns, so indexes 1..7 used by UpdateCustomer exist.
            for (int i = 0; i < list_Customers.Columns.Count; i++)
                item.SubItems.Add("");

            UpdateCustomer(cust, item);
            this.list_Customers.Items.Add(item);
        }

        void AddCustomer(SupportCustomer cust)
        {
            InsertCustomer(cust);
        }

        void RemoveCustomer(SupportCustomer cust)
        {
            SupportCustomer visitor;
            // Removes only the first row with the same CustomerId and returns at once, so
            // enumeration never continues after the collection changes.
            foreach (ListViewItem item in this.list_Customers.Items)
            {
                visitor = (SupportCustomer)item.Tag;

                if (visitor.CustomerId == cust.CustomerId)
                {
                    this.list_Customers.Items.Remove(item);
                    return;
                }
            }


        }

        void UpdateCustomer(SupportCustomer cust)
        {
            SupportCustomer visitor;
            // Matches on CustomerId rather than reference, since events carry new SupportCustomer
            // objects; every matching row is refreshed.
            foreach (ListViewItem item in this.list_Customers.Items)
            {
                visitor = (SupportCustomer)item.Tag;
                if (visitor.CustomerId == cust.CustomerId)
                {
                    UpdateCustomer(cust, item);
                }
            }
        }

        /// <summary>
        /// Writes each column in designer order: name, status, time, department, operator, culture,
        /// IP, URL. It also replaces Tag with the newest customer object, which the comparer and
        /// buttons read.
        /// </summary>
        void UpdateCustomer(SupportCustomer cust, ListViewItem item)
        {
            string custname = cust.DisplayName;
            if (cust.UserId == 0)
            {
                custname += "(Anonymous)";
            }

            item.Tag = cust;
            item.Text = custname;
            item.SubItems[1].Text = MyUtility.GetCustomerStatusText(cust.Status);

            // Elapsed time is measured against the client's server time. Only Hours, Minutes and
            // Seconds are printed, so days drop out: 26h 5m 9s shows as 02:05:09.
            TimeSpan timespan = MyApp.SupportClient.GetServerTime() - cust.BeginTime;
            
            item.SubItems[2].Text = timespan.Hours.ToString("00")+":"+ timespan.Minutes.ToString("00")+":"+ timespan.Seconds.ToString("00");
            item.SubItems[3].Text = cust.PublicProperties["Department"];
            item.SubItems[4].Text = cust.OperatorName;
            item.SubItems[5].Text = cust.Culture;
            item.SubItems[6].Text = cust.IPAddress;
            item.SubItems[7].Text = cust.PathAndQuery;

            // Waiting customers are shown in bold, and the colour below marks each status, with
            // black for unknown ones.
            if (cust.Status == "WAIT")
                item.Font = new Font(item.Font, FontStyle.Bold);
            else
                item.Font = new Font(item.Font, FontStyle.Regular);

            switch (cust.Status)
            {
                case "WAIT":
                    item.ForeColor = Color.DarkBlue;
                    break;

                case "SERVICE":
                    item.ForeColor = Color.DarkGreen;
                    break;

                case "VISIT":
                    item.ForeColor = Color.Gray;
                    break;

                case "NOASK":
                    item.ForeColor = Color.Silver;
                    break;

                case "INVITE":
                    item.ForeColor = Color.DarkRed;
                    break;

                default:
                    item.ForeColor = Color.Black;
                    break;
            }
        }

        private void ButtonRefresh_Click(object sender, EventArgs e)
        {
            ShowCustomers();
            SortCustomers();
        }

        /// <summary>
        /// All three buttons are reset first, then at most one is enabled for the selected
        /// customer's status. MultiSelect is off, so index 0 is the only selection.
        /// </summary>
        private void list_Customers_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.buttonInvite.Enabled = false;
            this.buttonAccept.Enabled = false;
            this.buttonJoin.Enabled = false;

            if (this.list_Customers.SelectedItems.Count > 0)
            {
                ListViewItem item = this.list_Customers.SelectedItems[0];
                SupportCustomer cust = (SupportCustomer)item.Tag;
                if (cust.Status == "WAIT")
                    this.buttonAccept.Enabled = true;

                if (cust.Status == "VISIT")
                    this.buttonInvite.Enabled = true;

                if (cust.Status == "SERVICE")
                    this.buttonJoin.Enabled = true;

                this.customerInfo1.SetCustomer(cust);
            }
            else
            {
                this.customerInfo1.SetCustomer(null);
            }
        }

        private void buttonAccept_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in this.list_Customers.SelectedItems)
            {
                SupportCustomer cust = (SupportCustomer)item.Tag;

                // The "BYBUTTON" tag comes back in info3 of the ACCEPTWAIT event, so
                // HandleChatEvent reacts only to accepts started here. The button is disabled to
                // stop a second request.
                MyApp.SupportClient.AcceptWait(
                    cust,
                    "BYBUTTON");
                this.buttonAccept.Enabled = false;
                break;
            }
        }

        private void buttonInvite_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in this.list_Customers.SelectedItems)
            {
                SupportCustomer cust = (SupportCustomer)item.Tag;
                MyApp.SupportClient.InviteCustomer(cust.CustomerId);
                this.buttonInvite.Enabled = false;
                break;
            }
        }

        private void buttonJoin_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in this.list_Customers.SelectedItems)
            {
                SupportCustomer cust = (SupportCustomer)item.Tag;
                // Asks the chat web service for the customer's sessions and opens the last one in
                // the returned array; a null or empty result shows an alert instead.
                SupportSession[]  sessions = MyApp.CreateChatWebService().LSGetCustomerSessions(cust.CustomerId);

                if (sessions != null && sessions.Length > 0)
                {
                    SupportSession session = sessions[sessions.Length - 1];

                    MyApp.MainForm.ShowCustomer(cust, session.LocationId);
                }
                else
                {
                    MyApp.Alert(this, "No session found?", "Error");
                }
                this.buttonJoin.Enabled = false;
            }
        }

        /// <summary>
        /// MYINFO events also reach this handler but match no branch. For ACCEPTWAIT with
        /// "BYBUTTON", READY passes the location id in info2, and ERROR passes a reason string in
        /// info2.
        /// </summary>
        void HandleChatEvent(string name, string type, object info1, object info2, object info3)
        {
            if (name == "ACCEPTWAIT")
            {
                if ("BYBUTTON".Equals(info3))
                {
                    SupportCustomer cust = (SupportCustomer)info1;

                    if (type == "READY")
                    {
                        int locationid = (int)info2;
                        MyApp.MainForm.ShowCustomer(cust, locationid);
                    }
                    else if (type == "ERROR")
                    {
                        string reason = (string)info2;
                        MyApp.Alert(
                            this,
                            "Unable to contact the customer " + cust.DisplayName + " , " + reason,
                            "ERROR");

                    }
                }
            }
        }

        private void xpTaskBox1_Load(object sender, EventArgs e)
        {

        }

        
    }
}
