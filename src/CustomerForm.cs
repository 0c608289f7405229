/*
 * Shows one support conversation with a single customer. LoadForCustomer stores the customer and
 * location, subscribes to customer updates from the shared support client, fills the profile panel
 * and joins the "Support" channel for that location. A customer event with a matching id replaces
 * the stored customer and refreshes the title and the Transfer button. When the customer joins the
 * channel, or is already listed when the connection becomes ready, a welcome message is sent.
 * Invite and Transfer each build a menu of operators whose items call the support client, and
 * while the window is inactive the title counts new channel items.
 */
using System;
using System.Windows.Forms;
using CuteSoft.Chat.WinClient;

namespace LiveSupport
{
    public partial class CustomerForm : Form
    {
        /// <summary>
        /// Null until LoadForCustomer runs; UpdateUI and most handlers read it without a check, so
        /// LoadForCustomer must come before them. OnActivated is the only member that tests it for
        /// null.
        /// </summary>
        private SupportCustomer _customer;
        private int _locationid;

        /// <summary>
        /// Set by WndProc and read by OnClosing; it holds only until the next message arrives.
        /// </summary>
        private bool shouldConfirmClose = false;
        private bool activated = false;
        /// <summary>
        /// Items seen while the window was inactive; OnActivated resets it to zero.
        /// </summary>
        private int newitemcount = 0;

        public CustomerForm()
        {
            InitializeComponent();
        }

        private void CustomerForm_Load(object sender, EventArgs e)
        { 
        }

        // Customer

        public SupportCustomer Customer
        {
            get { return _customer; }
        }

        // LocationId

        public int LocationId
        {
            get { return _locationid; }
        }

        // Loading

        public void LoadForCustomer(SupportCustomer customer, int locationid)
        {
            _customer = customer;
            _locationid = locationid;

            // AttachEventHandler

            MyApp.SupportClient.AttachChatEvent("CUSTOMER", HandleCustomerEvent);
            // Detaching on Disposed stops the shared support client from calling
            // HandleCustomerEvent on a form that is gone.
            this.Disposed += CustomerForm_Disposed;

            // Update UI

            UpdateUI();

            // Customer info

            customerInfo1.SetCustomer(customer);

            // Join

            channelMsg1.CannedUser = _customer.DisplayName;
            channelMsg1.LoadChannel("Support", locationid);

            // Welcome message

            channelMsg1.Client.AttachChatEvent("USER", HandleChatUserEvent);
            // Both event names go to one handler, which tells them apart by name and type.
            channelMsg1.Client.AttachChatEvent("CONNECTION", HandleChatUserEvent);

        }

        private void HandleChatUserEvent(string name, string type, object info1, object info2, object info3)
        {
            if (name == "USER" && type == "JOIN")
            {
                ChatUser user = (ChatUser)info1;
                // The match is made on display name, not on CustomerId.
                if (user.DisplayName == _customer.DisplayName) 
                {
                    string welcomeenable = MyApp.SupportClient.MyInfo.PrivateProperties["WelcomeMessage"];
                    string welcometext = MyApp.SupportClient.MyInfo.PrivateProperties["WelcomeMessageText"];
                    // Text and enable setting both come from the signed-in operator's private
                    // properties.
                    channelMsg1.SendMessage(welcometext, welcomeenable);
                }
            }
            if (name == "CONNECTION" && type == "READY")
            {
                string welcomeenable, welcometext;
                // A customer already in the channel raises no JOIN, so this path sends them the
                // welcome when the connection becomes ready.
                foreach (ChatUser user in channelMsg1.Client.Users)
                {
                    if (user.DisplayName == _customer.DisplayName)
                    {
                        welcomeenable = MyApp.SupportClient.MyInfo.PrivateProperties["WelcomeMessage"];
                        welcometext = MyApp.SupportClient.MyInfo.PrivateProperties["WelcomeMessageText"];
                        channelMsg1.SendMessage(welcometext, welcomeenable);
                    }
                }
            }   
        }

        // Close/Disposing

        void CustomerForm_Disposed(object sender, EventArgs e)
        {
            MyApp.SupportClient.DetachChatEvent("CUSTOMER", HandleCustomerEvent);
        }

        private void HandleCustomerEvent(string name, string type, object info1, object info2, object info3)
        {
            SupportCustomer customer = info1 as SupportCustomer;
            if (customer == null) 
            {
                return;
            }

            // Events for other customers are ignored: an update for id 7 leaves a form showing id
            // 9 unchanged.
            if (_customer.CustomerId != customer.CustomerId) 
            {
                return;
            }

            // The incoming object replaces the stored one, so later reads see its updated operator
            // and name.
            _customer = customer;

            UpdateUI();
        }

        // UpdateUI

        private void UpdateUI()
        {
            this.Text = _customer.DisplayName;
            // Transfer is enabled only when the customer's OperatorId equals the signed-in user's
            // id.
            buttonTransfer.Enabled = (_customer.OperatorId == MyApp.SupportClient.MyInfo.UserId);
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void WndProc(ref Message m)
        {
            shouldConfirmClose = false;
            // Only this one message sets the flag; every other message clears it, so just a close
            // raised through it asks for confirmation.
            if (m.Msg == 0x0010)
            {
                shouldConfirmClose = true;
            }
            base.WndProc(ref m);
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);

            if (shouldConfirmClose) 
            {
                // Declining sets Cancel and keeps the window open; accepting lets the close
                // proceed.
                if (MyApp.Confirm(this, "Are you sure you want to close the conversation with " + _customer.DisplayName + "? ", "Close"))
                {

                }
                else 
                {
                    e.Cancel = true;
                }
            }
        }

        // NewEvent

        private void channelMsg1_NewEvent(object sender, EventArgs e)
        {
            // While the window is active, new items are not counted.
            if (activated) 
            {
                return;
            }

            newitemcount ++;
            // For example, three items while inactive give the title "Name(3)".
            this.Text = _customer.DisplayName + "(" + newitemcount + ")";

        }

        protected override void OnActivated(EventArgs e)
        {
            activated = true;
            // Activation clears the count and restores the bare name.
            newitemcount = 0;

            if (_customer != null) 
            {
                this.Text = _customer.DisplayName;
            }

            base.OnActivated(e);
        }

        protected override void OnDeactivate(EventArgs e)
        {
            activated = false;
            base.OnDeactivate(e);
        }

        // Invite

        private void buttonInvite_Click(object sender, EventArgs e)
        {
            // A new menu is built on each click, so it lists the operators known at that moment.
            ContextMenu contextMenu = new ContextMenu();
            foreach(SupportOperator op in MyApp.SupportClient.Operators) 
            {
                contextMenu.MenuItems.Add(new SupportOperatorMenuItem(op, _customer, _locationid, "Invite"));
            }
            contextMenu.Show(buttonInvite, new System.Drawing.Point(12, 12));
        }

        private class SupportOperatorMenuItem : MenuItem
        {
            private SupportOperator _op;
            private SupportCustomer _customer;
            private int _locationid;
            private string _mode;

            public SupportOperatorMenuItem(SupportOperator op, SupportCustomer customer, int locationid, string mode)
                : base()
            {
                _op = op;
                _customer = customer;
                _locationid = locationid;
                _mode = mode;

                this.Text = _op.DisplayName;
                // The signed-in operator is listed but disabled, so the item cannot target
                // themselves.
                if (_op.UserId == MyApp.SupportClient.MyInfo.UserId)
                {
                    this.Enabled = false;
                }

                this.Click += SupportOperatorMenuItem_Click;
            }

            private void SupportOperatorMenuItem_Click(object sender, EventArgs e)
            {
                // Any mode other than "Invite" or "Transfer" makes the click do nothing.
                if (_mode == "Invite")
                {
                    MyApp.SupportClient.InviteOperator(_op.UserId, _customer.CustomerId, _locationid);
                }
                if (_mode == "Transfer")
                {
                    MyApp.SupportClient.TransferCustomer(_customer.CustomerId, _op.UserId, _locationid);
                    // A transfer makes two client calls with the same ids, in different argument
                    // order.
                    MyApp.SupportClient.TransferOperator(_op.UserId, _customer.CustomerId, _locationid);
                }
            }
        }

        // Transfer

        private void buttonTransfer_Click(object sender, EventArgs e)
        {
            ContextMenu contextMenu = new ContextMenu();
            foreach (SupportOperator op in MyApp.SupportClient.Operators)
            {
                contextMenu.MenuItems.Add(new SupportOperatorMenuItem(op, _customer, _locationid, "Transfer"));
            }
            contextMenu.Show(buttonTransfer, new System.Drawing.Point(12, 12));
        }

        private void buttonSendEmail_Click(object sender, EventArgs e)
        {
            string email = _customer.PublicProperties["Email"];
            // Without an email, or with one lacking '@' after trimming, nothing happens; otherwise
            // a mailto link is opened.
            if (email == null) 
            {
                return;
            }
            email = email.Trim();
            if (email.Contains("@") == false) 
            {
                return;
            }

            System.Diagnostics.Process.Start("mailto:" + email);
        }
    }
}
