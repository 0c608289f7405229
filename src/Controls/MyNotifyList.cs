/*
 * Keeps a timestamped log of system notices and doubles as a queue of yes/no confirmations for the
 * application. Notices are not added to the list directly: AppendMessage schedules a
 * "SYSMSG"/"INFO" chat event, and the shared event handler turns that event into a row, so every
 * notice goes through the client's event stream. The same handler turns connection, customer,
 * user, session, feedback and server-command events into notices, and asks the user to answer
 * incoming transfer or invite requests. Confirm requests are queued and shown one at a time in a
 * ConfirmCtrl that covers the list while a request is pending. Clicking OK or Cancel runs the
 * stored handler and then moves to the next queued request.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace LiveSupport.Controls
{
    public partial class MyNotifyList : UserControl, IConfirmProvider
    {
        /// <summary>
        /// Placeholder row that stays last in the list; new rows go in just above it, and it is
        /// added only in the Load handler.
        /// </summary>
        private ListViewItem _emptyItem = new ListViewItem();
        /// <summary>
        /// Confirmation panel docked over the whole control; only one of it and listView1 is
        /// visible at a time.
        /// </summary>
        private ConfirmCtrl _ctrl;
        /// <summary>
        /// Confirm requests waiting to be shown, in arrival order.
        /// </summary>
        private Queue<ConfirmItem> _items = new Queue<ConfirmItem>();
        /// <summary>
        /// Request shown right now, or null when none is shown; NextDialog treats non-null as busy.
        /// </summary>
        private ConfirmItem _currentConfirm;

        /// <summary>
        /// Notice templates passed to String.Format; the arguments for each {n} are supplied where
        /// the template is used below.
        /// </summary>
        public string ConsoleConnected = "Console Connected.";
        public string ConsoleDisconnected = "Console Disconnected.";
        public string CustomerStartWaiting = "{0} is waiting for service.";
        public string AgentOnline = "Agent {0} is online now.";
        public string AgentOffline = "Agent {0} is offline now.";
        public string AgentTransfer = "{0} is transfering {1} to you.";
        public string AgentInvite = "{0} is inviting you to help {1}.";
        public string FeedbackCreated = "{0} sent an offline message : {1}.";
        public string AgentAcceptCustomer = "{0} has accepted the customer {1}.";
        public string CustomerRedirected = "{0} has joined the chat.";
        public string InviteCustomerExpired = "Unable to invite {0}, the customer has left.";
        public string InviteCustomerFailed = "Unable to invite {0}, invalid status.";
        public string AgentInviteCustomer = "{0} has invited the customer {1}.";
        public string AgentTransferTo = "{0} is transfering {1} to {2}.";
        public string AgentInviteFor = "{0} is inviting {1} for {2}.";
        public string CustomerAcceptInvite = "{0}  has accepted the invitation of {1}.";
        public string CustomerRejectInvite = "{0}  has rejected the invitation of {1}.";
        public string RetryConnectionMessage = "You are disconnected from server. Click OK to retry. \r\n";

        public MyNotifyList()
        {
            InitializeComponent();

            // The panel starts hidden, so the list is what shows until a confirm request arrives.
            _ctrl = new ConfirmCtrl();
            _ctrl.Visible = false;
            _ctrl.Dock = DockStyle.Fill;
            this.Controls.Add(_ctrl);
            _ctrl.ClickedOK += (a, b) => OnConfirmClicked(true);
            _ctrl.ClickedCancel += (a, b) => OnConfirmClicked(false);

            Localizer.Instance.Register(this);
        }

        private void MyNotifyList_Load(object sender, EventArgs e)
        {
            MyApp.AppClient.AllEvent += new ChatEventHandler(AppClient_AllEvent);
            // A new delegate for the same method and target compares equal, so this removal undoes
            // the subscription above.
            this.Disposed += (a, b) => MyApp.AppClient.AllEvent -= new ChatEventHandler(AppClient_AllEvent);
            listView1.Items.Add(_emptyItem);
        }

        /// <summary>
        /// The notice is shown only when the raised event comes back through AppClient_AllEvent, so
        /// other AllEvent listeners also receive it.
        /// </summary>
        private void AppendMessage(string message)
        {
            AsyncManager.AddCallback(delegate()
            {
                MyApp.AppClient._InvokeChatEvent("SYSMSG", "INFO", message, null);
            });
        }

        /// <summary>
        /// Handles every client event; the name selects a branch, and most branches only format a
        /// notice and pass it to AppendMessage.
        /// </summary>
        private void AppClient_AllEvent(string name, string type, object info1, object info2, object info3)
        {
            if (name == "SYSMSG" && type == "INFO")
            {
                // Each notice becomes a (Time, Message) row inserted above _emptyItem, which stays
                // last so scrolling to it shows the newest notice in full.
                ListViewItem item = new ListViewItem(DateTime.Now.ToString("HH:mm:ss"));
                item.SubItems.Add(Convert.ToString(info1));
                listView1.Items.Insert(listView1.Items.IndexOf(_emptyItem), item);
                // Scrolling to the placeholder keeps the newest notice in view.
                _emptyItem.EnsureVisible();
            }

            if (name == "MYINFO")
            {
                // set ConnectAppearOffline to MyInfo.AppearOffline
                MyApp.AppClient.ConnectAppearOffline = MyApp.AppClient.MyInfo.AppearOffline;
            }

            if (name == "CONNECTION")
            {
                // "CONNECTING" produces no notice; every other type except "READY" counts as a
                // disconnect.
                if (type == "READY")
                {
                    AppendMessage(ConsoleConnected);
                }
                else if (type == "CONNECTING")
                {
                    return;
                }
                else
                {
                    AppendMessage(ConsoleDisconnected);
                    // A plain "DISCONNECT" only logs the notice; other types also start the
                    // reconnect path, e.g. type "ERROR" with info1 "timeout" passes
                    // "ERROR-timeout".
                    if (type != "DISCONNECT")
                    {
                        ConfirmConnectAgain(type + "-" + info1);
                    }
                }
            }

            if (name == "CUSTOMER")
            {
                // Events for customers that are not ChatCustomer objects or are on the ignore list
                // produce nothing.
                var customer = info1 as ChatCustomer;
                if (customer == null) return;
                if (LiveSupport.Forms.IgnoreForm.IsIgnore(customer)) return;
                var oldCustomer = info2 as ChatCustomer;
                if (customer.Status == "WAIT")
                {
                    if (type != "REMOVED")
                    {
                        // Announces only the change into WAIT: an old state of CHAT and a new one
                        // of WAIT announces, while WAIT to WAIT stays silent, as does a removed
                        // waiting customer.
                        if (oldCustomer == null || oldCustomer.Status != "WAIT")
                        {
                            AppendMessage(String.Format(CustomerStartWaiting, customer.DisplayName));
                        }
                    }
                }
            }

            if (name == "USER")
            {
                var user = info1 as ChatUser;
                if (user != null)
                {
                    if (type == "ADDED")
                    {
                        AppendMessage(String.Format(AgentOnline, user.DisplayName));
                    }
                    if (type == "REMOVED")
                    {
                        AppendMessage(String.Format(AgentOffline, user.DisplayName));
                    }
                }
            }

            if (name == "ITEM" && type == "ADDED")
            {
                // Args layout read here: [1] session id sent back with the answer, [2] customer
                // id, [3] customer name, [4] target user id, [5] target user name, [6] "1" for
                // transfer, [7] sender name.
                var item = (ChatItem)info1;
                if (item.Type == "GOSESSION")
                {
                    string guid = item.Args[1];
                    string desId = item.Args[2];
                    string customerName = item.Args[3];
                    string destUserId = item.Args[4];
                    string destUserName = item.Args[5];
                    bool isTransfer = item.Args[6] == "1";
                    string srcUserName = item.Args[7];
                    ChatCustomer desCustomer = MyApp.AppClient.FindCustomer(desId);
                    // The request is offered only when the customer is known locally and the
                    // target user is the current agent.
                    if (desCustomer != null && MyApp.AppClient.IsMyInfo(destUserId))
                    {
                        if (isTransfer)
                        {
                            // The two branches differ only in the question text; both send the
                            // answer with the session id and open the customer's tab when
                            // accepted.
                            MyApp.AsyncConfirm(
                                String.Format(AgentTransfer, srcUserName, customerName),
                                (bool accept) =>
                                {
                                    MyApp.AppClient.AnswerGoSession(guid, accept);
                                    if (accept)
                                    {
                                        MyApp.ChatTabGroup.OpenCustomer(desCustomer, true, false);
                                    }
                                });
                        }
                        else
                        {
                            MyApp.AsyncConfirm(
                                String.Format(AgentInvite, srcUserName, customerName),
                                (bool accept) =>
                                {
                                    MyApp.AppClient.AnswerGoSession(guid, accept);
                                    if (accept)
                                    {
                                        MyApp.ChatTabGroup.OpenCustomer(desCustomer, true, false);
                                    }
                                });
                        }
                    }
                }
            }

            if (name == "FEEDBACK")
            {
                if (type == "NEW")
                {
                    // A direct cast, so an info1 of any other type throws here.
                    var feedback = (SupportFeedback)info1;
                    AppendMessage(String.Format(FeedbackCreated, feedback.DisplayName, feedback.Title));
                    MyApp.PlaySound("newemail");
                }
            }

            if (name == "RAWSTCMSG")
            {
                string[] args = (string[])info1;
                // server notify command handle result
                if (type == "LSAGENT_COMMAND")
                {
                    // args[0] names the command and args[1] a customer id; the first two cases
                    // also need the customer's agent to be a known user, otherwise they log
                    // nothing.
                    switch (args[0])
                    {
                        case "ACCEPTCUSTOMER":
                            {
                                var customer = MyApp.AppClient.FindCustomer(args[1]);
                                if (customer == null) break;
                                var user = MyApp.AppClient.FindUser(customer.AgentUserId);
                                if (user == null) break;
                                // args[2] holds the outcome; a value that matches none of the
                                // checks logs nothing.
                                if (args[2] == "ACCEPT")
                                {
                                    AppendMessage(String.Format(AgentAcceptCustomer, user.DisplayName, customer.DisplayName));
                                }
                                if (args[2] == "REDIRECT")
                                {
                                    AppendMessage(String.Format(CustomerRedirected, customer.DisplayName));
                                }
                            }
                            break;

                        case "INVITECUSTOMER":
                            {
                                var customer = MyApp.AppClient.FindCustomer(args[1]);
                                if (customer == null) break;
                                var user = MyApp.AppClient.FindUser(customer.AgentUserId);
                                if (user == null) break;
                                if (args[2] == "EXPIRED")
                                {
                                    AppendMessage(String.Format(InviteCustomerExpired, customer.DisplayName));
                                }
                                if (args[2] == "INVALIDSTATUS")
                                {
                                    AppendMessage(String.Format(InviteCustomerFailed, customer.DisplayName));
                                }
                                if (args[2] == "INVITE")
                                {
                                    AppendMessage(String.Format(AgentInviteCustomer, user.DisplayName, customer.DisplayName));
                                }
                            }
                            break;

                        case "GOSESSION":
                            {
                                var customer = MyApp.AppClient.FindCustomer(args[1]);
                                // Here args[2] is the target user id and args[4] is shown as
                                // given, as the sender; the transfer template takes (sender,
                                // customer, target) and the invite one (sender, target, customer).
                                var user = MyApp.AppClient.FindUser(args[2]);
                                if (customer != null && user != null)
                                {
                                    if (args[3] == "TRANSFER")
                                    {
                                        AppendMessage(String.Format(AgentTransferTo, args[4], customer.DisplayName, user.DisplayName));
                                    }
                                    else
                                    {
                                        AppendMessage(String.Format(AgentInviteFor, args[4], user.DisplayName, customer.DisplayName));
                                    }
                                }
                            }
                            break;
                    }
                }
                if (type == "LSCUSTOMER_ACCEPTINVITE" || type == "LSCUSTOMER_REJECTINVITE")
                {
                    // For these two types args[0] is the customer id, and the user named is that
                    // customer's agent.
                    var customer = MyApp.AppClient.FindCustomer(args[0]);
                    if (customer != null)
                    {
                        var user = MyApp.AppClient.FindUser(customer.AgentUserId);
                        if (user != null)
                        {
                            if (type == "LSCUSTOMER_ACCEPTINVITE")
                            {
                                AppendMessage(String.Format(CustomerAcceptInvite, customer.DisplayName, user.DisplayName));
                            }
                            else
                            {
                                AppendMessage(String.Format(CustomerRejectInvite, customer.DisplayName, user.DisplayName));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called with a text that only goes at the end of the retry question.
        /// </summary>
        private void ConfirmConnectAgain(string type)
        {
            // Only the exact string "True" enables automatic retry; any other value, "true"
            // included, asks the user instead.
            if ("True".Equals(MyApp.AppClient.MyInfo.PrivateProperties["AutoReconnect"]))
            {
                AsyncManager.SetTimeout(TimeSpan.FromSeconds(1), MyApp.AppClient.Connect);
            }
            else
            {
                // The window is shown, restored if minimized and brought forward, so the question
                // is seen in the window that shows it.
                MyApp.MainForm.Show();
                if (MyApp.MainForm.WindowState == FormWindowState.Minimized)
                {
                    MyApp.MainForm.WindowState = FormWindowState.Normal;
                }
                MyApp.MainForm.BringToFront();
                MyApp.MainForm.Activate();
                // Example: with type "ERROR-timeout" the question ends in the retry text, a space
                // and "ERROR-timeout"; only OK reconnects.
                MyApp.AsyncConfirm(
                    RetryConnectionMessage + " " + type,
                    (bool connect) =>
                    {
                        if (connect)
                            MyApp.AppClient.Connect();
                    });
            }
        }

        #region IConfirmProvider Members
        /// <summary>
        /// Requests are queued and shown later through a callback, so a call that arrives while
        /// another is shown just waits its turn.
        /// </summary>
        void IConfirmProvider.Confirm(string message, Action<bool> handler)
        {
            var item = new ConfirmItem();
            item.Message = message;
            item.Handler = handler;
            _items.Enqueue(item);
            AsyncManager.AddCallback(NextDialog);
        }

        private void NextDialog()
        {
            // A request on screen blocks the next one until OnConfirmClicked clears it.
            if (_currentConfirm != null) return;
            // With nothing left the list shows again, which is how the control returns to its
            // normal view after the last answer.
            if (_items.Count == 0)
            {
                _ctrl.Visible = false;
                listView1.Visible = true;
                return;
            }
            _currentConfirm = _items.Dequeue();
            listView1.Visible = false;
            _ctrl.Visible = true;
            _ctrl.Message = _currentConfirm.Message;
            // If the main window is hidden or not the active form, a balloon carries the question,
            // and clicking the balloon shows the window.
            if ( !MyApp.MainForm.Visible || !MyUtility.IsActiveForm(MyApp.MainForm))
            {
                MyApp.ShowBalloonInfo("Confirm", _currentConfirm.Message,
                    (a, b) =>
                    {
                        MyApp.MainForm.Show();
                    });
            }
            else
            { 
                MyApp.MainForm.Focus();
            }
        }

        private void OnConfirmClicked(bool res)
        {
            // The request is kept in a local because the field is cleared right away; clearing it
            // first lets NextDialog advance to the next request.
            var saveConfirm = _currentConfirm;
            _currentConfirm = null;
            // The handler runs in a later callback, so it may itself call Confirm and join the
            // queue.
            AsyncManager.AddCallback(() =>
            {
                saveConfirm.Handler(res);
            });
            AsyncManager.AddCallback(NextDialog);
        }
        /// <summary>
        /// One queued request: the question text and the action called with true for OK or false
        /// for Cancel.
        /// </summary>
        private class ConfirmItem
        {
            public string Message;
            public Action<bool> Handler;
        }
        #endregion
    }
}
