/*
 * Keeps a tree of support operators, each with child nodes for the customers assigned to it, in
 * step with MyApp.SupportClient, and exposes a customer context menu. On load it loads a channel
 * into the message control, subscribes HandleChatEvent to three client event names (unsubscribing
 * when the form is disposed), then builds the tree with ShowOperators. Chat events are routed to
 * the add, remove and update helpers, which find operator nodes by the UserId in their Tag and
 * customer nodes by CustomerId. Menu handlers act on tree_Operators.SelectedNode, which the
 * right-button MouseDown handler sets first. While the form is inactive, new channel events are
 * counted in the title bar.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Linq;
using System.Windows.Forms;

using CuteSoft.Chat.WinClient;


namespace LiveSupport
{
    public partial class OperatorsForm : Form
    {
        public OperatorsForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// True while the form is the active window; set by OnActivated and OnDeactivate and read
        /// by channelMsg1_NewEvent.
        /// </summary>
        bool activated = false;
        protected override void OnActivated(EventArgs e)
        {
            // Activation resets the unread counter and the title, so "Operators(3)" goes back to
            // "Operators".
            activated = true;
            this.newitemcount = 0;
            this.Text = "Operators";
            base.OnActivated(e);
        }
        protected override void OnDeactivate(EventArgs e)
        {
            activated = false;
            base.OnDeactivate(e);
        }

        /// <summary>
        /// Number of NewEvent notifications received while inactive; only OnActivated resets it.
        /// </summary>
        int newitemcount = 0;
        void channelMsg1_NewEvent(object sender, EventArgs e)
        {
            // Events arriving while the form is active leave the counter and title unchanged.
            if (activated)
                return;

            newitemcount++;

            // For example, the third event while inactive gives the title "Operators(3)".
            this.Text = "Operators(" + newitemcount + ")";
        }


        private void OperatorsForm_Load(object sender, EventArgs e)
        {
            this.channelMsg1.LoadChannel("Operator", 0);
            
            this.channelMsg1.NewEvent += new EventHandler(channelMsg1_NewEvent);

            // One handler serves all three event names; HandleChatEvent tells them apart by name,
            // and NOTE matches neither branch, so it changes nothing in the tree.
            MyApp.SupportClient.AttachChatEvent("OPERATOR", HandleChatEvent);
            MyApp.SupportClient.AttachChatEvent("CUSTOMER", HandleChatEvent);
            MyApp.SupportClient.AttachChatEvent("NOTE", HandleChatEvent);

            // Detaching the same method on Disposed stops the client from calling into the form
            // after it is gone.
            this.Disposed += delegate(object c, EventArgs i)
            {
                MyApp.SupportClient.DetachChatEvent("OPERATOR", HandleChatEvent);
                MyApp.SupportClient.DetachChatEvent("CUSTOMER", HandleChatEvent);
                MyApp.SupportClient.DetachChatEvent("NOTE", HandleChatEvent);
            };

            ShowOperators();
        }

        /// <summary>
        /// name picks the event family, type the change and info1 the operator or customer; for a
        /// CUSTOMER UPDATE, info2 holds the customer's previous state. info3 is not read.
        /// </summary>
        private void HandleChatEvent(string name, string type, object info1, object info2, object info3)
        {
            
            if (name == "OPERATOR")
            {
                // The as cast yields null when info1 is not a SupportOperator; the RELIST case
                // does not use it.
                SupportOperator oper = info1 as SupportOperator;

                switch (type)
                {
                    case "JOIN":
                        // AddOperator ignores the current user, whose node ShowOperators already
                        // inserted.
                        this.AddOperator(oper);
                        break;
                    case "DROP":
                    case "LEAVE":
                        this.RemoveOperator(oper);
                        break;
                    case "UPDATE":
                        this.UpdateOperator(oper);
                        break;
                    case "RELIST":
                        this.ShowOperators();
                        break;
                }
            }

            if (name == "CUSTOMER")
            {
                SupportCustomer cust = info1 as SupportCustomer;

                switch (type)
                {
                    case "RELIST":
                        // A customer relist refreshes every operator node so each set of customer
                        // children matches the new customer list.
                        foreach (SupportOperator oper in MyApp.SupportClient.Operators)
                        {
                            this.UpdateOperator(oper);
                        }
                        return;
                    case "ADD":
                    case "REMOVE":
                        // A customer with OperatorId 0 belongs to no operator node, so there is
                        // nothing to refresh.
                        if (cust.OperatorId == 0)
                            return;

                        foreach (SupportOperator oper in MyApp.SupportClient.Operators)
                        {
                            if (oper.UserId == cust.OperatorId)
                                this.UpdateOperator(oper);
                        }
                        break;
                    case "UPDATE":
                        // The customer's new operator, the customer node and then the previous
                        // operator are refreshed, so a customer moved from operator 5 to operator
                        // 7 gains a child under node 7 and loses it under node 5.
                        if (cust.OperatorId != 0)
                        {
                            foreach (SupportOperator oper in MyApp.SupportClient.Operators)
                            {
                                if (oper.UserId == cust.OperatorId)
                                    this.UpdateOperator(oper);
                            }
                        }

                        this.UpdateCustomer(cust);

                        SupportCustomer oldcust = info2 as SupportCustomer;

                        if (oldcust.OperatorId != 0)
                        {
                            foreach (SupportOperator oper in MyApp.SupportClient.Operators)
                            {
                                if (oper.UserId == oldcust.OperatorId)
                                    this.UpdateOperator(oper);
                            }
                        }
                        break;
                }
            }
        }

        private void ShowOperators()
        {
            // The tree is rebuilt from scratch, with the current user's node inserted first so it
            // sits at the top.
            this.tree_Operators.Nodes.Clear();

            SupportMyInfo myinfo = MyApp.SupportClient.MyInfo;
            this.InsertOperator(myinfo);

            foreach (SupportOperator oper in MyApp.SupportClient.Operators)
            {
                // Skipping the current user's UserId keeps that operator from getting a second
                // node.
                if (oper.UserId != myinfo.UserId)
                {
                    this.InsertOperator(oper);
                }
            }
        }

        private void InsertOperator(SupportOperator oper)
        {
            TreeNode node = new TreeNode();
            node.Tag = oper;
            // Expanded before it is added, so customer children show when the node appears.
            node.Expand();
            UpdateOperator(oper, node);

            this.tree_Operators.Nodes.Add(node);
        }

        private void AddOperator(SupportOperator oper)
        {
            // The current user's node is never added or removed by join or leave events; only a
            // relist rebuild recreates it.
            if (oper.UserId == MyApp.SupportClient.MyInfo.UserId)
                return;

            InsertOperator(oper);
        }

        private void RemoveOperator(SupportOperator oper)
        {
            if (oper.UserId == MyApp.SupportClient.MyInfo.UserId)
                return;

            // Only top-level operator nodes are searched; the loop breaks right after Remove, so
            // enumeration does not go on over the changed collection.
            foreach (TreeNode node in this.tree_Operators.Nodes)
            {
                SupportOperator myoper = (SupportOperator)node.Tag;
                if (myoper.UserId == oper.UserId)
                {
                    this.tree_Operators.Nodes.Remove(node);
                    break;
                }
            }
        }

        private void UpdateOperator(SupportOperator oper)
        {
            // For the current user, the MyInfo object is used so the node's Tag keeps the same
            // object ShowOperators put there.
            if (oper.UserId == MyApp.SupportClient.MyInfo.UserId)
                oper = MyApp.SupportClient.MyInfo;

            foreach (TreeNode node in this.tree_Operators.Nodes)
            {
                    SupportOperator myoper = (SupportOperator)node.Tag;
                    if (myoper.UserId == oper.UserId)
                        UpdateOperator(oper, node);
            }
        }

        /// <summary>
        /// Labels a ListViewItem with the same rule as tree nodes and writes the assigned
        /// customers' names, comma-joined such as "A,B", into the second column, which must already
        /// exist.
        /// </summary>
        private void UpdateOperator(SupportOperator oper, ListViewItem item)
        {
            item.Tag = oper;

            item.Text = (oper.IsReady ? "(R)" : "") + oper.DisplayName;

            StringBuilder sb = new StringBuilder();
            foreach (SupportCustomer cust in MyApp.SupportClient.Customers)
            {
                if (cust.OperatorId == oper.UserId)
                {
                    if (sb.Length != 0)
                        sb.Append(",");

                    sb.Append(cust.DisplayName);
                }
            }
            item.SubItems[1].Text = sb.ToString();
        }

        private void UpdateOperator(SupportOperator oper, TreeNode node)
        {
            node.Tag = oper;
            // Ready operators get a "(R)" prefix, so DisplayName "Op1" shows as "(R)Op1".
            node.Text = (oper.IsReady ? "(R)" : "") + oper.DisplayName;
            node.SelectedImageKey = node.ImageKey = "contact.gif";

            // Customers currently assigned to this operator, keyed by CustomerId so a repeated id
            // is kept once.
            Dictionary<Guid, SupportCustomer> custs = new Dictionary<Guid, SupportCustomer>();
            foreach (SupportCustomer cust in MyApp.SupportClient.Customers)
            {
                if (cust.OperatorId == oper.UserId)
                    custs[cust.CustomerId] = cust;
            }

            List<Guid> ids = new List<Guid>();
            // Iterating over an ArrayList copy lets children be removed from node.Nodes inside the
            // loop.
            foreach (TreeNode cnode in new System.Collections.ArrayList(node.Nodes))
            {
                SupportCustomer cust = (SupportCustomer)cnode.Tag;

                // Children whose customer is no longer assigned here are removed; kept ones are
                // recorded but not relabelled here.
                if (!custs.ContainsKey(cust.CustomerId))
                    node.Nodes.Remove(cnode);
                else
                    ids.Add(cust.CustomerId);
            }

            // Only assigned customers without an existing child get a new node, so children are
            // never duplicated.
            foreach (SupportCustomer cust in custs.Values)
            {
                if (!ids.Contains(cust.CustomerId))
                {
                    TreeNode cnode = new TreeNode();
                    cnode.Tag = cust;
                    UpdateCustomer(cust, cnode);
                    node.Nodes.Add(cnode);
                }
            }
        }

        private void UpdateCustomer(SupportCustomer cust)
        {
            // Searches the children of every operator node and stops at the first matching
            // customer.
            foreach (TreeNode node in this.tree_Operators.Nodes)
            {
                foreach (TreeNode cnode in node.Nodes)
                {
                    SupportCustomer mycust = (SupportCustomer)cnode.Tag;
                    if (mycust.CustomerId == cust.CustomerId)
                    {
                        UpdateCustomer(cust, cnode);
                        return;
                    }
                }
            }
        }

        private void UpdateCustomer(SupportCustomer cust, TreeNode node)
        {
            node.Tag = cust;
            // For example, a customer in status S shows as its DisplayName followed by the status
            // text from MyUtility.GetCustomerStatusText in parentheses.
            node.Text = cust.DisplayName + " (" + MyUtility.GetCustomerStatusText(cust.Status) + ")";
            node.SelectedImageKey = node.ImageKey = "invite.gif";

            // The menu is attached only to customer nodes, so right-clicking an operator node
            // shows no menu.
            node.ContextMenuStrip = this.customerMenu;
        }
        
        #region customer menu
        /// <summary>
        /// Status enables at most one action, VISIT for Invite, WAIT for Accept and SERVICE for
        /// Join; Transfer is enabled only for the current user's own customers. Details is not
        /// changed here.
        /// </summary>
        private void customerMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Relies on tree_Operators_MouseDown having selected the node that was right-clicked.
            TreeNode node = this.tree_Operators.SelectedNode;
            SupportCustomer cust = (SupportCustomer)node.Tag;

            inviteToolStripMenuItem.Enabled = false;
            acceptToolStripMenuItem.Enabled = false;
            joinToolStripMenuItem.Enabled = false;
            transferToolStripMenuItem.Enabled = false;

            if (cust.Status == "VISIT")
            {
                inviteToolStripMenuItem.Enabled = true;
            }
            if (cust.Status == "WAIT")
            {
                acceptToolStripMenuItem.Enabled = true;
            }
            if (cust.Status == "SERVICE")
            {
                joinToolStripMenuItem.Enabled = true;
            }

            if (cust.OperatorId == MyApp.SupportClient.MyInfo.UserId)
            {
                transferToolStripMenuItem.Enabled = true;
            }
        }

        private void inviteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode node = this.tree_Operators.SelectedNode;
            SupportCustomer cust = (SupportCustomer)node.Tag;

            MyApp.SupportClient.InviteCustomer(cust.CustomerId);
        }

        private void acceptToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode node = this.tree_Operators.SelectedNode;
            SupportCustomer cust = (SupportCustomer)node.Tag;

            // The customer object itself is passed to AcceptWait along with the "BYBUTTON" string.
            MyApp.SupportClient.AcceptWait(cust, "BYBUTTON");
        }

        private void joinToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode node = this.tree_Operators.SelectedNode;
            SupportCustomer cust = (SupportCustomer)node.Tag;

            // The last session in the returned array is taken as the one to open, and its
            // LocationId is passed to the main form.
            SupportSession[] sessions = MyApp.CreateChatWebService().LSGetCustomerSessions(cust.CustomerId);
            if (sessions != null && sessions.Length > 0)
            {
                SupportSession recent = sessions[sessions.Length - 1];
                MyApp.MainForm.ShowCustomer(cust, recent.LocationId);
            }
            else
            {
                // A null or empty session list shows an alert instead of opening anything.
                MyApp.Alert(this,"No session found?","Error");
            }
        }

        private void detailsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode node = this.tree_Operators.SelectedNode;
            SupportCustomer cust = (SupportCustomer)node.Tag;

            // The using block disposes the modal dialog once it closes.
            using (CustomerDetailsForm dlg = new CustomerDetailsForm(cust))
            {
                dlg.ShowDialog(this);
            }
        }

        private void transferToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            TreeNode node = this.tree_Operators.SelectedNode;
            SupportCustomer customer = (SupportCustomer)node.Tag;

            //remove old items
            while (this.transferToolStripMenuItem.DropDownItems.Count > 1)
            {
                // Index 0 is the "No Operator.." placeholder, which is kept; all operator entries
                // after it are rebuilt each time the submenu opens.
                this.transferToolStripMenuItem.DropDownItems.RemoveAt(1);
            }

            foreach (SupportOperator curr in MyApp.SupportClient.Operators)
            {
                // The current user is left out, so a customer cannot be transferred to its own
                // operator.
                if (curr.UserId == MyApp.SupportClient.MyInfo.UserId)
                    continue;

                ToolStripMenuItem item = new ToolStripMenuItem();
                item.Text = curr.DisplayName;
                item.Click += delegate(object c, EventArgs i)
                {
                    // Transfers the customer captured when the submenu was built to this item's
                    // operator, passing 0 as the third argument.
                    MyApp.SupportClient.TransferCustomer(customer.CustomerId, curr.UserId, 0);
                    return;
                };

                this.transferToolStripMenuItem.DropDownItems.Add(item);
            }

            this.noOperatorToolStripMenuItem.Enabled = false;
            // The disabled placeholder is visible only when the loop added no operators, that is
            // when the count is exactly 1.
            this.noOperatorToolStripMenuItem.Visible = this.transferToolStripMenuItem.DropDownItems.Count == 1; // dont show it if we have other items
        }

        #endregion


        /// <summary>
        /// select the tree node when right mouse clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tree_Operators_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // GetNodeAt returns null over empty space, which clears the selection; selecting
                // before the menu opens makes SelectedNode the right-clicked customer.
                this.tree_Operators.SelectedNode = this.tree_Operators.GetNodeAt(e.Location);
            }
        }
    }
}
