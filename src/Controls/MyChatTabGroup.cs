/*
 * Hosts one tab per customer conversation, plus an optional shared agents' channel tab, in a
 * single tab control. On load it registers itself as MyApp.ChatTabGroup and subscribes to the
 * application client's events. Those events open a customer tab when a redirect or an accepted
 * invite is aimed at the current agent. They also show or hide the agents' tab according to the
 * "HideAgentsChat" private property. Each customer tab owns its own ChatClient, counts unread
 * messages while in the background, sends the welcome message and drives the co-browse pane from
 * server commands. Every path in this class that adds or removes a tab calls UpdateCloseButton, so
 * the close button is visible only while a tab exists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace LiveSupport.Controls
{
    public class MyChatTabGroup : UserControl
    {
        public MyChatTabGroup()
        {
            InitializeComponent();
            Localizer.Instance.Register(this);
            // The tab control fills the group; the close button stays hidden until the first tab
            // is added.
            tabControl1.Dock = DockStyle.Fill;
            button1.Visible = false;
        }

        /// <summary>
        /// Shows the close button whenever at least one tab exists, the agents' tab included; with
        /// zero tabs there is nothing to close, so it is hidden.
        /// </summary>
        private void UpdateCloseButton()
        {
            button1.Visible = tabControl1.TabPages.Count > 0;
        }

        private void tabControl1_DrawItem(object sender, DrawItemEventArgs e)
        {
            e.Graphics.DrawString(tabControl1.TabPages[e.Index].Text, e.Font, Brushes.Black, e.Bounds);
        }

        private void MyChatTabGroup_Load(object sender, EventArgs e)
        {
            MyApp.ChatTabGroup = this;
            // The Disposed handler removes a fresh delegate, which works because delegate equality
            // compares target and method, so the subscription ends with the control.
            MyApp.AppClient.AllEvent += new ChatEventHandler(AppClient_AllEvent);
            this.Disposed += (a, b) => { MyApp.AppClient.AllEvent -= new ChatEventHandler(AppClient_AllEvent); };
            // The initial show or hide of the agents' tab runs through AsyncManager rather than
            // inline in Load.
            AsyncManager.AddCallback(new Callback(CheckAgentsChat));
        }

        /// <summary>
        /// The agents' tab is recognised by its Tag holding the same object as MyApp.AppClient
        /// (reference comparison, since Tag is object); customer tabs never carry that tag.
        /// </summary>
        public bool HasAgentsChat()
        {
            foreach (TabPage page in tabControl1.TabPages)
            {
                if (page.Tag == MyApp.AppClient)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Only stores the preference; the tab itself is removed when CheckAgentsChat next runs,
        /// for example on a MYINFO event.
        /// </summary>
        public void CloseAgentsChat()
        {
            MyApp.AppClient.SetPrivateProperty("HideAgentsChat", "1");
        }

        /// <summary>
        /// Clears the preference to null; as with closing, the tab appears only when
        /// CheckAgentsChat next runs.
        /// </summary>
        public void OpenAgentsChat()
        {
            MyApp.AppClient.SetPrivateProperty("HideAgentsChat", null);
        }

        /// <summary>
        /// Exactly "1" hides the agents' tab; any other value shows it.
        /// </summary>
        private void CheckAgentsChat()
        {
            if (MyApp.AppClient.MyInfo.PrivateProperties["HideAgentsChat"] == "1")
            {
                CloseAgentsChatInternal();
                return;
            }

            OpenAgentsChatInternal();
        }

        /// <summary>
        /// Disposing a TabPage also takes it out of its TabControl. Returning right after the first
        /// match avoids continuing an enumeration over a collection that just changed, and
        /// OpenAgentsChatInternal ensures there is at most one such tab.
        /// </summary>
        void CloseAgentsChatInternal()
        {
            foreach (TabPage page in tabControl1.TabPages)
            {
                if (page.Tag == MyApp.AppClient)
                {
                    page.Dispose();
                    UpdateCloseButton();
                    return;
                }
            }
        }

        void OpenAgentsChatInternal()
        {
            // The guard keeps the agents' tab unique, because CheckAgentsChat runs on every MYINFO
            // event.
            if (HasAgentsChat())
                return;
            TabPage page = new TabPage();
            page.Tag = MyApp.AppClient;
            page.Text = "Agents";
            ChannelMsg agentsMsg = new ChannelMsg();
            agentsMsg.Dock = DockStyle.Fill;
            page.Controls.Add(agentsMsg);
            // Inserted at index 0, so the agents' tab is always first, ahead of customer tabs.
            tabControl1.TabPages.Insert(0, page);
            agentsMsg.LoadChannel(MyApp.AppClient, false);
            UpdateCloseButton();
        }

        /// <summary>
        /// Only two event names matter here: raw server messages may open customer tabs, and MYINFO
        /// re-applies the agents' tab preference.
        /// </summary>
        void AppClient_AllEvent(string name, string type, object info1, object info2, object info3)
        {
            if (name == "RAWSTCMSG")
            {
                HandleSTCMsg(type, info1, info2);
            }

            if (name == "MYINFO")
            {
                CheckAgentsChat();
            }
        }

        /// <summary>
        /// Customers are matched by UserId ignoring case. For example, calling again for "ann"
        /// while "Ann" is open does not add a second tab; it reuses the existing one, updates its
        /// appear-offline flag and calls Connect again. Otherwise a new tab is appended at the end.
        /// </summary>
        public void OpenCustomer(ChatCustomer customer, bool focus, bool appearOffline)
        {
            foreach (TabPage page in tabControl1.TabPages)
            {
                SupportTabPage sPage = page as SupportTabPage;
                if (sPage != null && string.Equals(sPage.Customer.UserId, customer.UserId, StringComparison.InvariantCultureIgnoreCase))
                {
                    if (focus)
                    {
                        tabControl1.SelectedTab = sPage;
                        sPage.Focus();
                    }
                    sPage.Client.ConnectAppearOffline = appearOffline;
                    sPage.Client.Connect();
                    return;
                }
            }
            SupportTabPage pane = new SupportTabPage(tabControl1, customer, appearOffline);
            tabControl1.Controls.Add(pane);
            if (focus)
            {
                tabControl1.SelectedTab = pane;
                pane.Focus();
            }
            UpdateCloseButton();
        }

        /// <summary>
        /// Holds one customer conversation, with its own ChatClient session named after the
        /// customer's id. It sends the agent's welcome message when the customer is present, and
        /// keeps an unread counter in the tab title while the tab is in the background. It also
        /// shows or hides the co-browse pane on the right when the server sends co-browse commands.
        /// </summary>
        class SupportTabPage : TabPage
        {
            public ChatCustomer Customer;
            public ChatClient Client;
            public ChannelMsg MsgCtrl;
            public CoBrowseCtrl CoCtrl;
            public Splitter CoSpliter;
            /// <summary>
            /// The owning tab control, used to tell whether this tab is the selected one when a
            /// message arrives.
            /// </summary>
            TabControl tabctrl;
            /// <summary>
            /// Counts the customer's messages that come while another tab is selected. It is reset
            /// only in OnSelected and is shown in the title meanwhile, e.g. "Ann(3)".
            /// </summary>
            int _blurmsgcount;

            /// <summary>
            /// Each tab gets a separate client on the same endpoint and shares the application's
            /// cookie container. Controls are added in the order fill, splitter, co-browse pane.
            /// WinForms docks the last-added control first, so the co-browse pane sits at the right
            /// edge, the splitter next to it, and the message view fills the rest. Changing that
            /// order changes the layout. The splitter and the pane start hidden until a co-browse
            /// start arrives.
            /// </summary>
            public SupportTabPage(TabControl tabc, ChatCustomer cust, bool appearOffline)
            {
                tabctrl = tabc;
                Customer = cust;
                Client = new ChatClient(MyApp.BaseUrl + "ChatAjax.ashx", "SupportSession:" + cust.UserId);
                Client.CookieContainer = MyApp.AppCookie;
                Client.ConnectAppearOffline = appearOffline;
                MySupportPanel panel = new MySupportPanel();
                panel.CoBrowseClick += new EventHandler(pane_CoBrowseClick);
                MsgCtrl = new ChannelMsg();
                panel.SetInfo(Customer, Client, MsgCtrl);
                MsgCtrl.Dock = DockStyle.Fill;
                this.Controls.Add(MsgCtrl);
                MsgCtrl.CannedUser = cust.DisplayName;
                MsgCtrl.LoadChannel(Client, true);
                MsgCtrl.SetCustomer(Customer);
                CoSpliter = new Splitter();
                CoSpliter.Dock = DockStyle.Right;
                CoSpliter.BackColor = System.Drawing.Color.Gray;
                CoSpliter.Visible = false;
                this.Controls.Add(CoSpliter);
                CoCtrl = new CoBrowseCtrl();
                CoCtrl.Dock = DockStyle.Right;
                CoCtrl.Width = 400;
                CoCtrl.Visible = false;
                this.Controls.Add(CoCtrl);
                CoCtrl.Url = Customer.Url;
                CoCtrl.UrlChanged += new EventHandler(CoCtrl_UrlChanged);


                this.Text = cust.DisplayName;
                Client.AllEvent += new ChatEventHandler(Client_AllEvent);
                CoCtrl.CancelCoBrowse += new EventHandler(CoCtrl_CancelCoBrowse);

                MsgCtrl.AddRightPanel(panel);
                ToolStripItem pushItem = panel.GetPushItem();
                // The toolbar button copies the panel's push item's text and image and calls the
                // same toggle handler as the panel's co-browse click.
                ToolStripItem btnCoBrowse = new ToolStripButton(pushItem.Text, pushItem.Image, new EventHandler(pane_CoBrowseClick));
                btnCoBrowse.DisplayStyle = ToolStripItemDisplayStyle.Image;
                MsgCtrl.AddButton(btnCoBrowse);
            }

            /// <summary>
            /// Called when this tab becomes selected; it drops the unread suffix from the title.
            /// </summary>
            public void OnSelected()
            {
                this._blurmsgcount = 0;
                this.Text = Customer.DisplayName;
            }

            void Client_AllEvent(string name, string type, object info1, object info2, object info3)
            {

                // Only messages whose sender is the customer (ordinal, ignoring case) count, and
                // only while another tab is selected. For example, two such messages turn the
                // title into "Ann(2)".
                if (name == "MESSAGE")
                {
                    ChatMessage msg = info1 as ChatMessage;
                    if (msg != null && msg.Sender != null && string.Equals(msg.Sender.UserId, Customer.UserId, StringComparison.OrdinalIgnoreCase))
                    {
                        if (this.tabctrl.SelectedTab != this)
                        {
                            _blurmsgcount++;
                            this.Text = Customer.DisplayName + "(" + _blurmsgcount + ")";
                        }
                    }
                }

                // When the customer joins the channel, the welcome message goes out, unless this
                // session connected while appearing offline.
                if (name == "USER")
                {
                    if (type == "ADDED")
                    {
                        if (Client.MyInfo != null && Client.MyInfo.AppearOffline)
                            return;
                        ChatUser user = (ChatUser)info1;
                        if (user.UserId == Customer.UserId)
                        {
                            string welcomeEnable = MyApp.AppClient.MyInfo.PrivateProperties["WelcomeMessage"];
                            string welcomeText = MyApp.AppClient.MyInfo.PrivateProperties["WelcomeMessageText"];
                            MsgCtrl.SendMessage(welcomeText, welcomeEnable);
                        }
                    }
                }
                if (name == "CONNECTION")
                {
                    // Handles a customer who was already in the channel before the connection
                    // became ready, which the USER ADDED path would not see.
                    if (type == "READY")
                    {
                        if (Client.MyInfo != null && Client.MyInfo.AppearOffline)
                            return;
                        foreach (ChatUser user in MsgCtrl.Client.Users)
                        {
                            if (user.UserId == Customer.UserId)
                            {

                                string welcomeEnable = MyApp.AppClient.MyInfo.PrivateProperties["WelcomeMessage"];
                                string welcomeText = MyApp.AppClient.MyInfo.PrivateProperties["WelcomeMessageText"];
                                MsgCtrl.SendMessage(welcomeText, welcomeEnable);
                            }
                        }
                    }
                    if (type == "ERROR" || type == "NOCONNECTION")
                    {
                        // Reconnects only when the "AutoReconnect" property is exactly "True"
                        // (case-sensitive), and waits one second before calling Connect.
                        if ("True".Equals(MyApp.AppClient.MyInfo.PrivateProperties["AutoReconnect"]))
                        {
                            AsyncManager.SetTimeout(TimeSpan.FromSeconds(1), new Callback(this.Client.Connect));
                            return;
                        }
                    }
                }

                if (name == "RAWSTCMSG")
                {
                    string[] data = (string[])info1;
                    // The pane's visibility changes only here, in response to server messages, not
                    // when the agent clicks.
                    if (type == "COBROWSE_START")
                    {
                        CoSpliter.Visible = CoCtrl.Visible = true;
                        CoCtrl.CoStart();
                    }
                    if (type == "COBROWSE_STOP")
                    {
                        CoSpliter.Visible = CoCtrl.Visible = false;
                        CoCtrl.CoStop();
                    }
                    if (type == "COBROWSE_UPDATE")
                    {
                        // An update that arrives without a prior start still opens and starts the
                        // pane before loading data[1].
                        CoSpliter.Visible = CoCtrl.Visible = true;
                        CoCtrl.CoStart();
                        CoCtrl.CoUpdate(data[1]);
                    }
                }
            }

            /// <summary>
            /// Toggles by asking the server; the current state is read from the splitter's
            /// visibility. Starting also sends the current URL, so the customer side gets a page to
            /// follow right away.
            /// </summary>
            void pane_CoBrowseClick(object sender, EventArgs e)
            {
                if (CoSpliter.Visible)
                {
                    this.Client.PushCTSMessage("LSAGENT_COMMAND", null, "COBROWSE_STOP");
                }
                else
                {
                    this.Client.PushCTSMessage("LSAGENT_COMMAND", null, "COBROWSE_START");
                    this.Client.PushCTSMessage("LSAGENT_COMMAND", null, "COBROWSE_UPDATE", CoCtrl.Url);
                }
            }

            /// <summary>
            /// Every URL change in the co-browse pane is pushed to the customer as an update.
            /// </summary>
            void CoCtrl_UrlChanged(object sender, EventArgs e)
            {
                this.Client.PushCTSMessage("LSAGENT_COMMAND", null, "COBROWSE_UPDATE", CoCtrl.Url);
            }

            void CoCtrl_CancelCoBrowse(object sender, EventArgs e)
            {
                this.Client.PushCTSMessage("LSAGENT_COMMAND", null, "COBROWSE_STOP");
            }

        }
        /// <summary>
        /// Opens customer tabs in response to server commands, but only when the customer's
        /// assigned agent is the current user. A redirect (data[1] is the customer id, data[2] is
        /// "REDIRECT") opens the tab with focus. An accepted invite (data[0] is the customer id)
        /// opens it without focus, so the agent's current tab is not switched.
        /// </summary>
        void HandleSTCMsg(string type, object info1, object info2)
        {
            string[] data = (string[])info1;
            if (type == "LSAGENT_COMMAND")
            {
                switch (data[0])
                {
                    case "ACCEPTCUSTOMER":
                        if (data[2] == "REDIRECT")
                        {
                            ChatCustomer cust = MyApp.AppClient.FindCustomer(data[1]);
                            if (cust != null)
                            {
                                ChatUser agent = MyApp.AppClient.FindUser(cust.AgentUserId);
                                if (agent != null && MyApp.AppClient.IsMyInfo(agent))
                                {
                                    if (data[2] == "REDIRECT")
                                    {
                                        OpenCustomer(cust, true, false);
                                    }
                                }
                            }
                        }
                        break;
                }
            }
            if (type == "LSCUSTOMER_ACCEPTINVITE")
            {
                ChatCustomer cust = MyApp.AppClient.FindCustomer(data[0]);
                if (cust != null)
                {
                    ChatUser agent = MyApp.AppClient.FindUser(cust.AgentUserId);
                    if (agent != null && MyApp.AppClient.IsMyInfo(agent))
                    {
                        OpenCustomer(cust, false, false);
                    }
                }
            }
        }

        public void ChatWith(ChatCustomer customer, bool appearOffline)
        {
            OpenCustomer(customer, true, appearOffline);
        }

        /// <summary>
        /// The count includes the agents' tab when it is open.
        /// </summary>
        public int GetConversationCount()
        {
            return tabControl1.TabPages.Count;
        }

        /// <summary>
        /// Acts on the selected tab, whatever its kind. The tab is removed before it is disposed,
        /// and the close button is then updated for the new tab count.
        /// </summary>
        public void CloseConversation()
        {
            TabPage page = tabControl1.SelectedTab;
            if (page == null)
                return;
            tabControl1.TabPages.Remove(page);
            page.Dispose();
            UpdateCloseButton();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            CloseConversation();
        }

        /// <summary>
        /// Selecting a customer tab clears its unread counter through OnSelected.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateCloseButton();
            SupportTabPage page = tabControl1.SelectedTab as SupportTabPage;
            if (page != null)
            {
                page.OnSelected();
            }
        }

        private void InitializeComponent()
        {
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Location = new System.Drawing.Point(23, 47);
            this.tabControl1.Multiline = true;
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(535, 267);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.tabControl1_DrawItem);
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.FlatAppearance.BorderSize = 0;
            this.button1.BackColor = System.Drawing.Color.Transparent;
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button1.Image = global::LiveSupport.Properties.Resources.close;
            this.button1.Location = new System.Drawing.Point(577, 0);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(22, 20);
            this.button1.TabIndex = 1;
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // MyChatTabGroup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.button1);
            this.Controls.Add(this.tabControl1);
            this.Name = "MyChatTabGroup";
            this.Size = new System.Drawing.Size(600, 335);
            this.Load += new System.EventHandler(this.MyChatTabGroup_Load);
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.Button button1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
