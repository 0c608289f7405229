/*
 * Keeps a list of customers waiting for an agent, fed by the app client's "CUSTOMER" chat events,
 * and applies the agent's auto-accept and auto-invite rules to every customer event. Load
 * subscribes to the events, and the Disposed handler unsubscribes them. Whenever the client
 * connects, the list is rebuilt by replaying known customers through the same handler that live
 * events use. Each row's Tag holds its ChatCustomer, and rows are matched by UserId, ignoring
 * case. Buttons act on the selected row or on the first row not ignored, and a one-second timer
 * repeats a reminder balloon for anyone waiting more than a minute.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using LiveSupport.Forms;

namespace LiveSupport.Controls
{
    public partial class MyVisitorQueue : UserControl
    {
        /// <summary>
        /// Public format templates. {0} takes the display name in CustomerWaitingForHelp and the
        /// seconds as a double in CustomerWaitedSeconds, so 75.4 gives " ( 75 seconds ) " and
        /// 1234.6 gives " ( 1,235 seconds ) " with the culture's group separator.
        /// </summary>
        public string CustomerWaitingForHelp = "{0} is waiting for help.";
        public string CustomerWaitedSeconds = " ( {0:###,##0} seconds ) ";
        public string TextIgnored = "(Ignored)";

        public MyVisitorQueue()
        {
            InitializeComponent();
            Localizer.Instance.Register(this);
        }

        void MyVisitorQueue_Load(object sender, EventArgs e)
        {
            // Unsubscribing in Disposed with freshly created delegates works because delegate
            // equality compares target and method, not instance.
            MyApp.AppClient.Connected += new EventHandler(AppClient_Connected);
            MyApp.AppClient.AttachChatEvent("CUSTOMER", AppClient_Event_Customer);
            MyApp.AppClient.AttachChatEvent("MYINFO", AppClient_Event_MyInfo);
            this.Disposed += new EventHandler(delegate
            {
                MyApp.AppClient.Connected -= new EventHandler(AppClient_Connected);
                MyApp.AppClient.DetachChatEvent("CUSTOMER", AppClient_Event_Customer);
                MyApp.AppClient.DetachChatEvent("MYINFO", AppClient_Event_MyInfo);
            });

            // If the client connected before this control loaded, Connected will not fire for it,
            // so the list is filled directly here.
            if (MyApp.AppClient.IsConnected())
            {
                AppClient_Connected(sender, e);
            }
        }

        void AppClient_Connected(object sender, EventArgs e)
        {
            // Replays each WAIT or VISIT customer as an "ADDED" event, so the auto rules run for
            // each. Only WAIT customers end up as rows; VISIT ones fall through to the removal
            // loop, which finds nothing after the clear.
            listView1.Items.Clear();

            foreach (ChatCustomer cust in MyApp.AppClient.Customers)
            {
                if (cust.Status == "WAIT")
                {
                    AppClient_Event_Customer("CUSTOMER", "ADDED", cust, null, null);
                }
                if (cust.Status == "VISIT")
                {
                    AppClient_Event_Customer("CUSTOMER", "ADDED", cust, null, null);
                }
            }
            // Clearing the items drops any selection, so the buttons that need a selected row are
            // disabled.
            buttonAccept.Enabled = false;
            buttonDetails.Enabled = false;
            buttonAcceptFirst.Enabled = listView1.Items.Count > 0;
        }

        /// <summary>
        /// Assumes sub-items 1 and 2 exist, as built in the event handler: department, then agent
        /// user name. Ignored customers get TextIgnored appended to their name.
        /// </summary>
        private void UpdateItem(ListViewItem item)
        {
            ChatCustomer cust = (ChatCustomer)item.Tag;
            item.Text = cust.DisplayName;
            item.SubItems[1].Text = cust.Department;
            item.SubItems[2].Text = cust.AgentUserName;
            if (IgnoreForm.IsIgnore(cust))
            {
                item.Text = cust.DisplayName + this.TextIgnored;
            }
        }

        static bool IsMatch(string parts, string text, bool matchword)
        {
            if (parts == null || parts.Length == 0) return false;
            if (text == null || text.Length == 0) return false;

            text = text.ToLower();

            foreach (string part in parts.Split(new char[] { '|', ',', '/', '\r', '\n' }))
            {
                string item = part.Trim().ToLower();
                if (item.Length == 0) continue;
                if (matchword)
                {
                    if (text.Equals(item)) return true;
                }
                else
                {
                    if (text.Contains(item)) return true;
                }
            }

            return false;
        }

        void AppClient_Event_MyInfo(string name, string type, object info1, object info2, object info3)
        {
        }

        /// <summary>
        /// Auto rules run first for every event type, including REMOVED, before the list is
        /// changed.
        /// </summary>
        void AppClient_Event_Customer(string name, string type, object info1, object info2, object info3)
        {
            ChatCustomer cust = info1 as ChatCustomer;
            if (cust == null) return;

            AutoInviteOrAccept(type, cust);

            // A WAIT customer on any event except REMOVED is added or refreshed. Any other case,
            // REMOVED or a status that has left WAIT, removes the row.
            if (cust.Status == "WAIT" && type != "REMOVED")
            {
                // A customer already listed only gets the new object stored in Tag and its row
                // text refreshed, with no balloon or sound.
                foreach (ListViewItem item in this.listView1.Items)
                {
                    ChatCustomer c = (ChatCustomer)item.Tag;
                    if (String.Equals(c.UserId, cust.UserId, StringComparison.InvariantCultureIgnoreCase))
                    {
                        item.Tag = cust;
                        UpdateItem(item);
                        return;
                    }
                }

                // Only the exact value "False" turns on the department filter. The first
                // department element whose name matches the customer's department decides. If this
                // agent's userid is not among its agent children, the customer is not listed. If
                // no department matches, the customer is listed.
                string value = MyApp.AppClient.GetProperty("LS_ShowAllCustomers");
                if (value == "False")
                {
                    // if "ls_ShowAllCustomers" is false, then does not display customer from other departments
                    // ok, we take a look at this.MyApp.AppClient.LastDepartmentXml
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(MyApp.AppClient.LastDepartmentXml);
                    foreach (XmlElement dept in doc.DocumentElement.SelectNodes("department"))
                    {
                        if (string.Equals(dept.GetAttribute("name"), cust.Department, StringComparison.OrdinalIgnoreCase))
                        {
                            bool found = false;
                            foreach (XmlElement node in dept.SelectNodes("agent"))
                            {
                                if (string.Equals(node.GetAttribute("userid"), MyApp.AppClient.MyInfo.UserId, StringComparison.OrdinalIgnoreCase))
                                {
                                    found = true;
                                }
                            }
                            // if the agent does not belong to the department of the customer, then we ignore this cusotmer
                            if (found == false)
                            {
                                return;
                            }
                            break;
                        }
                    }
                }

                // Column order is text, Department, AgentUserName, matching the sub-item indexes
                // UpdateItem writes.
                ListViewItem viewitem = new ListViewItem();
                viewitem.Tag = cust;
                viewitem.Text = cust.DisplayName;
                viewitem.SubItems.Add(cust.Department);
                viewitem.SubItems.Add(cust.AgentUserName);
                listView1.Items.Add(viewitem);
                buttonAcceptFirst.Enabled = listView1.Items.Count > 0;

                // Ignored customers are still listed but raise no balloon or sound.
                if (IgnoreForm.IsIgnore(cust))
                {
                    return;
                }

                string caption = cust.Department;
                string text = string.Format(CustomerWaitingForHelp, cust.DisplayName);
                MyApp.ShowBalloonInfo(caption, text,
                    delegate(object sender, EventArgs e)
                    {
                        MyApp.MainForm.Show();
                        MyApp.MainForm.Focus();
                        this.listView1.Focus();
                    });
                // The balloon button reuses the Accept button's text and accepts the captured
                // customer by UserId after bringing the main form forward.
                string btntext = this.buttonAccept.Text;
                MyApp.SetBalloonButton(btntext,
                    delegate(object sender, EventArgs e)
                    {
                        MyApp.MainForm.Show();
                        MyApp.MainForm.Focus();
                        this.listView1.Focus();
                        MyApp.DoAcceptCustomer(cust.UserId);
                    });
                MyApp.PlaySound("ring");
                return;
            }
            // Only the first matching row is removed. The break also avoids continuing to
            // enumerate a collection that was just modified.
            foreach (ListViewItem item in this.listView1.Items)
            {
                ChatCustomer c = (ChatCustomer)item.Tag;
                if (String.Equals(c.UserId, cust.UserId, StringComparison.InvariantCultureIgnoreCase))
                {
                    listView1.Items.Remove(item);
                    buttonAcceptFirst.Enabled = listView1.Items.Count > 0;
                    break;
                }
            }
        }

        /// <summary>
        /// Picks a property-name prefix from the status: WAIT gives AutoAccept, VISIT gives
        /// AutoInvite, and any other status gives none, so nothing happens. Ignored customers are
        /// skipped entirely.
        /// </summary>
        static void AutoInviteOrAccept(string type, ChatCustomer cust)
        {
            if (IgnoreForm.IsIgnore(cust))
            {
                return;
            }
            NameValueCollection prop = MyApp.AppClient.MyInfo.PrivateProperties;
            string opname = null;
            if (cust.Status == "WAIT")
            {
                opname = "AutoAccept";
            }
            if (cust.Status == "VISIT")
            {
                opname = "AutoInvite";
            }
            // With prefix+"OnlineReady" set to "True", the rule applies only while the agent is
            // ONLINE. With prefix+"Registered" set to "True", anonymous customers are excluded.
            if (opname != null && prop[opname + "OnlineReady"] == "True" && MyApp.AppClient.MyInfo.OnlineStatus != "ONLINE")
            {
                opname = null;
            }
            if (opname != null && prop[opname + "Registered"] == "True" && cust.IsAnonymous)
            {
                opname = null;
            }
            // On ADDED, one match is enough. Usernames is compared whole-word against UserName,
            // then DisplayName, and UrlKeywords and RefKeywords are searched as substrings of Url
            // and Referrer. For example, AutoAcceptUsernames "bob|carol" accepts a waiting user
            // named "Carol" if MyApp.CanHandleMoreCustomer allows it.
            if (opname != null && type == "ADDED")
            {
                bool ok = false;
                if (IsMatch(prop[opname + "Usernames"], cust.UserName, true))
                {
                    ok = true;
                }
                else if (IsMatch(prop[opname + "Usernames"], cust.DisplayName, true))
                {
                    ok = true;
                }
                else if (IsMatch(prop[opname + "UrlKeywords"], cust.Url, false))
                {
                    ok = true;
                }
                else if (IsMatch(prop[opname + "RefKeywords"], cust.Referrer, false))
                {
                    ok = true;
                }
                if (ok && MyApp.CanHandleMoreCustomer())
                {
                    if (cust.Status == "WAIT")
                    {
                        MyApp.DoAcceptCustomer(cust.UserId);
                    }
                    if (cust.Status == "VISIT")
                    {
                        MyApp.DoInviteCustomer(cust.UserId);
                    }
                }
            }
            // On UPDATED, a positive prefix+"Seconds" value acts as a wait threshold measured from
            // BeginTime. With AutoInviteSeconds "30", a visitor who began 31 s ago is invited on
            // that update. A missing, non-numeric or zero value disables this.
            int seconds;
            if (opname != null && type == "UPDATED" && int.TryParse(prop[opname + "Seconds"], out seconds) && seconds > 0 && DateTime.Now - cust.BeginTime > TimeSpan.FromSeconds(seconds) && MyApp.CanHandleMoreCustomer())
            {
                if (cust.Status == "WAIT")
                {
                    MyApp.DoAcceptCustomer(cust.UserId);
                }
                if (cust.Status == "VISIT")
                {
                    MyApp.DoInviteCustomer(cust.UserId);
                }
            }
        }

        /// <summary>
        /// The loop body runs only if something is selected, so it works as an "any selected" test.
        /// </summary>
        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            buttonAccept.Enabled = false;
            buttonDetails.Enabled = false;
            buttonIgnore.Enabled = false;
            foreach (object item in listView1.SelectedItems)
            {
                this.buttonIgnore.Enabled = true;
                this.buttonAccept.Enabled = true;
                this.buttonDetails.Enabled = true;
            }
        }

        /// <summary>
        /// Accepts the first row, in list order, whose customer is not ignored. If every row is
        /// ignored, nothing happens.
        /// </summary>
        private void buttonAcceptFirst_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in listView1.Items)
            {
                ChatCustomer cust = (ChatCustomer)item.Tag;
                if (!IgnoreForm.IsIgnore(cust))
                {
                    MyApp.DoAcceptCustomer(cust.UserId);
                    return;
                }
            }
        }

        private void buttonAutoOption_Click(object sender, EventArgs e)
        {
            using (OptionsForm form = new OptionsForm())
            {
                // ShowDialog blocks until the dialog closes, so the tab switch is queued as a
                // callback before it rather than called after it.
                AsyncManager.AddCallback(delegate()
                {
                    form.SetTabPageIndex("queue");
                });
                form.ShowDialog(this);
            }
        }

        private void buttonAccept_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in listView1.SelectedItems)
            {
                ChatCustomer cust = (ChatCustomer)item.Tag;
                MyApp.DoAcceptCustomer(cust.UserId);
            }
        }

        /// <summary>
        /// Opens one modal details dialog per selected row. With MultiSelect off, that is at most
        /// one.
        /// </summary>
        private void buttonDetails_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in listView1.SelectedItems)
            {
                ChatCustomer cust = (ChatCustomer)item.Tag;
                using (CustomerDetailsForm form = new CustomerDetailsForm(cust))
                {
                    form.ShowDialog(this);
                }
            }
        }

        private void buttonIgnore_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in listView1.SelectedItems)
            {
                ChatCustomer cust = (ChatCustomer)item.Tag;
                IgnoreForm.ShowIgnoreDialog(cust);
                UpdateItem(item);
            }
            // The ignore dialog may change the row, so its text is refreshed and the button state
            // is recomputed.
            listView1_SelectedIndexChanged(listView1, EventArgs.Empty);
        }

        /// <summary>
        /// Each tick finds the first non-ignored row waiting more than 60 s since BeginTime, shows
        /// one balloon with the wait time, and stops, so at most one reminder appears per tick. At
        /// 61.2 s the text reads "X is waiting for help. ( 61 seconds ) ".
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            foreach (ListViewItem item in listView1.Items)
            {
                ChatCustomer cust = (ChatCustomer)item.Tag;
                if (IgnoreForm.IsIgnore(cust))
                {
                    continue;
                }
                TimeSpan span = DateTime.Now - cust.BeginTime;
                if (span.TotalSeconds > 60.0)
                {
                    var caption = cust.Department;
                    var text = string.Format(CustomerWaitingForHelp, cust.DisplayName) + string.Format(CustomerWaitedSeconds, span.TotalSeconds);
                    MyApp.ShowBalloonInfo(caption, text,
                        delegate(object sender1, EventArgs e1)
                        {
                            MyApp.MainForm.Show();
                            MyApp.MainForm.Focus();
                            this.listView1.Focus();
                        });

                    // The sound plays only when the clock's second is a multiple of 5, so roughly
                    // every fifth tick of the one-second timer.
                    if(DateTime.Now.Second % 5 == 0)
                    {
                        MyApp.PlaySound("ring");
                    }
                    return;
                }
            }
        }
    }
}
