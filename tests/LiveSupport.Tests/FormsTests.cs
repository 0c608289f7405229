/*
 * Drives the agent console's menus, dialogs and lists end to end against the chat server TestEnv
 * provides, checking what each form shows and what it sends. Each test starts the console signed
 * in as one agent, sometimes connects more agent clients, and creates visitors through
 * TestEnv.Visitor. Visitors made with Visit are recorded so Dispose can make them leave. Modeless
 * forms are reached through Application.OpenForms after a menu click, while modal dialogs run
 * through Dialog, which drives them from a timer inside their own message loop. Dispose closes
 * every form but the main one and stops the console.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using System.Xml;
using LiveSupport;
using LiveSupport.Controls;
using LiveSupport.Forms;
using LiveSupport.Management;
using Xunit;

public class FormsTests : IDisposable
{
    /// <summary>
    /// Ids of visitors created through Visit, which Dispose makes leave; visitors made by calling
    /// TestEnv.Visitor directly are not recorded here.
    /// </summary>
    List<string> _visitors = new List<string>();

    /// <summary>The visitors a test brings leave afterwards, so later tests start clean.</summary>
    string Visit(params string[] nameValues)
    {
        // The id is recorded before returning, so an assertion that fails later in the test still
        // leaves this visitor for Dispose.
        string id = TestEnv.Visitor("visit", nameValues);
        _visitors.Add(id);
        return id;
    }

    public void Dispose()
    {
        foreach (string id in _visitors)
            TestEnv.Visitor("leave", "id", id);
        // The open forms are copied with ToArray first because disposing a form removes it from
        // Application.OpenForms, and changing that collection would break an enumeration still
        // running over it. MainForm is left for StopApp.
        foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => !(f is MainForm)).ToArray())
            form.Dispose();
        TestEnv.StopApp();
    }

    /// <summary>
    /// Depth-first search of the control tree: each child is tested itself before its own children
    /// are searched, and the first match in that order wins, ahead of any later sibling. Returns
    /// null when nothing in the tree is a T.
    /// </summary>
    static T Part<T>(Control parent) where T : Control
    {
        foreach (Control c in parent.Controls)
        {
            T found = c as T ?? Part<T>(c);
            if (found != null)
                return found;
        }
        return null;
    }

    static void ClickMenu(MainForm app, string item)
    {
        // The menu item is read from a field of the main menu control by name, so item must be the
        // designer field name, such as viewVisitorsToolStripMenuItem.
        TestEnv.Field<ToolStripMenuItem>(Part<MyMainMenu>(app), item).PerformClick();
    }

    static T Open<T>(MainForm app, string item) where T : Form
    {
        ClickMenu(app, item);
        // Single throws unless exactly one T is open, which relies on Dispose closing the forms
        // earlier tests left. The form is modeless, since the click has already returned.
        return Application.OpenForms.OfType<T>().Single();
    }

    /// <summary>
    /// Runs open (which shows T modally) and drives the dialog from a timer once it shows; the
    /// dialog is closed afterwards unless drive closed it.
    /// </summary>
    static void Dialog<T>(Action open, Action<T> drive) where T : Form
    {
        // drive runs inside the timer callback, where an exception would be lost in the dialog's
        // message loop, so it is kept here and rethrown once open returns.
        Exception error = null;
        Timer timer = new Timer();
        timer.Interval = 100;
        // The tick runs on the UI thread inside the modal loop that open starts. It polls every
        // 100 ms until a visible T exists, so a form still being built is skipped. The timer is
        // stopped before driving, so the dialog is driven only once.
        timer.Tick += (s, e) =>
        {
            T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
            if (form == null)
                return;
            timer.Stop();
            try { drive(form); }
            catch (Exception ex) { error = ex; }
            // If drive set no DialogResult, for example because it only asserted, closing the form
            // ends the modal loop so open can return.
            if (form.DialogResult == DialogResult.None)
                form.Close();
        };
        timer.Start();
        open();
        timer.Dispose();
        if (error != null)
            ExceptionDispatchInfo.Capture(error).Throw();
    }

    static void Click(object form, string button)
    {
        // Buttons are read from designer fields by name. PerformClick raises Click as a user click
        // would, and does nothing on a disabled button.
        TestEnv.Field<Button>(form, button).PerformClick();
    }

    /// <summary>A visitor served by the agent: waits, is accepted, and says the text.</summary>
    string ServedVisitor(ChatClient agent, string name, string department, string text)
    {
        // The visitor waits, and the pump runs until this agent's client sees it in WAIT. Only
        // then is ACCEPTCUSTOMER sent. The text is said once the status reaches SERVICE, so it
        // belongs to the served chat that the records tests look up.
        string id = Visit("name", name, "department", department);
        TestEnv.Visitor("wait", "id", id);
        Assert.True(TestEnv.Pump(() => agent.FindCustomer(id) != null && agent.FindCustomer(id).Status == "WAIT"), "waiting " + name);
        agent.PushCTSMessage("LSAGENT_COMMAND", null, "ACCEPTCUSTOMER", id);
        Assert.True(TestEnv.Pump(() => agent.FindCustomer(id).Status == "SERVICE"), "served " + name);
        TestEnv.Visitor("say", "id", id, "text", text);
        return id;
    }

    static string[] Rows(ListView list, int column)
    {
        // Items with fewer sub-items than column give null rather than throwing, so a row still
        // being filled cannot fail a Contains check. Column 0 is the item text.
        return list.Items.Cast<ListViewItem>().Select(i => i.SubItems.Count > column ? i.SubItems[column].Text : null).ToArray();
    }

    [Fact]
    public void ViewVisitorsKeepsEveryVisitorLive()
    {
        MainForm app = TestEnv.StartApp("alice", "alice123");
        // Made with TestEnv.Visitor rather than Visit, so this test makes the visitor leave itself
        // at the end, and the last assertion depends on that.
        string id = TestEnv.Visitor("visit", "name", "Vera", "department", "Support", "url", "http://shop/cart");
        VisitorsForm form = Open<VisitorsForm>(app, "viewVisitorsToolStripMenuItem");
        ListView list = TestEnv.Field<ListView>(form, "listView1");
        Func<ListViewItem> row = () => list.Items.Cast<ListViewItem>().FirstOrDefault(i => i.Text == "Vera");
        Assert.True(TestEnv.Pump(() => row() != null));
        // Column 2 holds the department and column 4 the url. Column 1, the status, is read before
        // the visitor waits so the pump can wait for any change of it.
        Assert.Equal("Support", row().SubItems[2].Text);
        Assert.Equal("http://shop/cart", row().SubItems[4].Text);
        string visitStatus = row().SubItems[1].Text;

        TestEnv.Visitor("wait", "id", id);
        Assert.True(TestEnv.Pump(() => row().SubItems[1].Text != visitStatus));
        Assert.Equal(MyUtility.GetCustomerStatusText("WAIT"), row().SubItems[1].Text);
        TestEnv.Visitor("leave", "id", id);
        Assert.True(TestEnv.Pump(() => row() == null));
    }

    [Fact]
    public void ViewRecordsListsMineAndShowsTheSelectedMessages()
    {
        MainForm app = TestEnv.StartApp("alice", "alice123");
        // Two chats are served, one by the console's own agent and one by a second agent
        // connection; the view mode must list only the first.
        ServedVisitor(MyApp.AppClient, "Rita", "Sales", "my order is late");
        ChatClient bob = TestEnv.Connect("bob", "bob123");
        ServedVisitor(bob, "Otto", "Support", "not alice's");

        SessionsForm form = Open<SessionsForm>(app, "viewSessionsToolStripMenuItem");
        ListView sessions = TestEnv.Field<ListView>(form, "listSessions");
        Assert.True(TestEnv.Pump(() => Rows(sessions, 0).Contains("Rita")));
        Assert.DoesNotContain("Otto", Rows(sessions, 0));
        // Opened from the view menu item the search panel stays hidden; the find menu item shows
        // it.
        Assert.False(TestEnv.Field<Panel>(form, "panelSearch").Visible);

        // Selecting a session loads its messages, where column 1 is the speaker and column 2 the
        // text.
        sessions.Items.Cast<ListViewItem>().First(i => i.Text == "Rita").Selected = true;
        ListView messages = TestEnv.Field<ListView>(form, "listMessages");
        Assert.True(TestEnv.Pump(() => Rows(messages, 2).Contains("my order is late")));
        Assert.Equal("Rita", messages.Items.Cast<ListViewItem>().First(i => i.SubItems[2].Text == "my order is late").SubItems[1].Text);
        bob.Disconnect(true);
    }

    [Fact]
    public void FindChatRecordsSearchesAllRecordsByText()
    {
        // The chats are served before the admin console starts, so the find view must load records
        // that already exist.
        ChatClient bob = TestEnv.Connect("bob", "bob123");
        ServedVisitor(bob, "Sam", "Support", "the zebra printer jams");
        ServedVisitor(bob, "Tom", "Support", "nothing special");
        MainForm app = TestEnv.StartApp("admin", "admin123");

        SessionsForm form = Open<SessionsForm>(app, "findSessionsToolStripMenuItem");
        Assert.True(TestEnv.Field<Panel>(form, "panelSearch").Visible);
        ListView sessions = TestEnv.Field<ListView>(form, "listSessions");
        Assert.True(TestEnv.Pump(() => Rows(sessions, 0).Contains("Sam") && Rows(sessions, 0).Contains("Tom")));

        // The search text differs in case from the message, so the single expected row shows that
        // the search ignores case. Column 1 of a record is the serving agent's display name.
        TestEnv.Field<TextBox>(form, "textSearch").Text = "ZEBRA";
        Click(form, "buttonSearch");
        Assert.True(TestEnv.Pump(() => sessions.Items.Count > 0));
        Assert.Equal(new[] { "Sam" }, Rows(sessions, 0));
        Assert.Equal("Bob", sessions.Items[0].SubItems[1].Text);
        bob.Disconnect(true);
    }

    [Fact]
    public void ViewFeedbacksListsThemWithTheirContent()
    {
        TestEnv.Visitor("feedback", "name", "Fay", "email", "fay@example.com", "title", "Closed?", "text", "Are you open\non Sunday?");
        MainForm app = TestEnv.StartApp("alice", "alice123");
        FeedbacksForm form = Open<FeedbacksForm>(app, "viewFeedbacksToolStripMenuItem");
        ListView list = TestEnv.Field<ListView>(form, "listView1");
        Assert.True(TestEnv.Pump(() => Rows(list, 0).Contains("Fay")));
        ListViewItem item = list.Items.Cast<ListViewItem>().First(i => i.Text == "Fay");
        Assert.Equal(new[] { "fay@example.com", "Closed?" }, new[] { item.SubItems[1].Text, item.SubItems[2].Text });
        item.Selected = true;
        // The bare newline sent with the feedback shows as CRLF, the line break a multiline
        // TextBox needs.
        Assert.Equal("Are you open\r\non Sunday?", TestEnv.Field<TextBox>(form, "textContent").Text);

        TestEnv.Visitor("feedback", "name", "Gus", "email", "gus@example.com", "title", "Later", "text", "Call me");
        // A feedback sent while the form is open appears without reopening it.
        Assert.True(TestEnv.Pump(() => Rows(list, 0).Contains("Gus")));
    }

    [Fact]
    public void OptionsAreSavedForTheAgentAndReadBack()
    {
        MainForm app = TestEnv.StartApp("bob", "bob123");
        Dialog<OptionsForm>(() => ClickMenu(app, "optionsToolStripMenuItem"), form =>
        {
            Assert.Equal("general", TestEnv.Field<TabControl>(form, "tabControl1").SelectedTab.Name);
            TestEnv.Field<CheckBox>(form, "checkWelcomeMessage").Checked = true;
            TestEnv.Field<TextBox>(form, "textWelcomeMessageText").Text = "Hi, how can I help?";
            // These two controls are found by Name anywhere in the form rather than through a
            // field.
            form.Controls.Find("AutoAcceptUsernames", true).OfType<TextBox>().Single().Text = "vip|gold";
            form.Controls.Find("AutoInviteSeconds", true).OfType<NumericUpDown>().Single().Value = 30;
            Click(form, "buttonOK");
        });
        // A second connection of the same agent gets the options from the server.
        ChatClient other = TestEnv.Connect("bob", "bob123");
        // Private properties come back as strings: the check box as "True" and the number as "30".
        Assert.True(TestEnv.Pump(() => other.MyInfo.PrivateProperties["AutoInviteSeconds"] == "30"));
        Assert.Equal("True", other.MyInfo.PrivateProperties["WelcomeMessage"]);
        Assert.Equal("Hi, how can I help?", other.MyInfo.PrivateProperties["WelcomeMessageText"]);
        Assert.Equal("vip|gold", other.MyInfo.PrivateProperties["AutoAcceptUsernames"]);

        // The queue's Auto button opens the queue tab, filled from the saved options.
        Dialog<OptionsForm>(() => Click(Part<MyVisitorQueue>(app), "buttonAutoOption"), form =>
        {
            // The switch to the queue tab may come after the dialog shows, so the pump waits up to
            // 2000 ms before asserting.
            TestEnv.Pump(() => TestEnv.Field<TabControl>(form, "tabControl1").SelectedTab.Name == "queue", 2000);
            Assert.Equal("queue", TestEnv.Field<TabControl>(form, "tabControl1").SelectedTab.Name);
            Assert.Equal("vip|gold", form.Controls.Find("AutoAcceptUsernames", true)[0].Text);
            Assert.Equal(30, form.Controls.Find("AutoInviteSeconds", true).OfType<NumericUpDown>().Single().Value);
            Assert.True(TestEnv.Field<CheckBox>(form, "checkWelcomeMessage").Checked);
        });
        // Bob's options go again, for the tests after this one.
        foreach (string name in new[] { "WelcomeMessage", "WelcomeMessageText", "AutoAcceptUsernames", "AutoInviteSeconds" })
            other.SetPrivateProperty(name, "");
        // Setting an option to empty is expected to remove it, so the console's own copy reads
        // back null once the change reaches it.
        Assert.True(TestEnv.Pump(() => MyApp.AppClient.MyInfo.PrivateProperties["AutoInviteSeconds"] == null));
        other.Disconnect(true);
    }

    [Fact]
    public void AnnouncementReachesEveryAgentsNotifyList()
    {
        ChatClient bob = TestEnv.Connect("bob", "bob123");
        string got = null;
        // info1 of a SYSMSG event carries the announcement text; this handler runs on the second
        // agent's client, not the console's.
        bob.AttachChatEvent("SYSMSG", (name, type, info1, info2, info3) => got = info1 as string);
        MainForm app = TestEnv.StartApp("admin", "admin123");
        Dialog<SendAnnouncementForm>(() => ClickMenu(app, "sendAnnouncementToolStripMenuItem"), form =>
        {
            TestEnv.Field<TextBox>(form, "textBox1").Text = "Server restarts at noon";
            Click(form, "buttonSend");
        });
        ListView notices = TestEnv.Field<ListView>(Part<MyNotifyList>(app), "listView1");
        // Both the other agent and the sender's own notify list, column 1, must receive the text.
        Assert.True(TestEnv.Pump(() => got != null && Rows(notices, 1).Contains("Server restarts at noon")));
        Assert.Equal("Server restarts at noon", got);
        bob.Disconnect(true);
    }

    [Fact]
    public void MonitorServerStatusShowsTheCountsAndRefreshes()
    {
        MainForm app = TestEnv.StartApp("admin", "admin123");
        Dialog<MonitorServerStatusForm>(() => ClickMenu(app, "monitorServerStatusToolStripMenuItem"), form =>
        {
            Label visitors = TestEnv.Field<Label>(form, "valueVisitors");
            Label waiting = TestEnv.Field<Label>(form, "valueWaiting");
            // The counts arrive after the dialog shows, so the pump waits for the first value
            // before parsing.
            Assert.True(TestEnv.Pump(() => visitors.Text.Length > 0));
            Assert.NotEqual("0", TestEnv.Field<Label>(form, "valueAgents").Text);
            int before = int.Parse(visitors.Text);
            int waitingBefore = int.Parse(waiting.Text);
            TestEnv.Visitor("wait", "id", Visit("name", "Mo", "department", "Sales"));
            // One new waiting visitor raises both counts by one: with 3 visitors and 1 waiting
            // before, the labels must read 4 and 2, which also shows the form refreshes while
            // open.
            Assert.True(TestEnv.Pump(() => visitors.Text == (before + 1).ToString()));
            Assert.Equal((waitingBefore + 1).ToString(), waiting.Text);
        });
    }

    [Fact]
    public void AboutShowsTheProgramNameAndVersion()
    {
        MainForm app = TestEnv.StartApp("alice", "alice123");
        Dialog<AboutForm>(() => ClickMenu(app, "aboutToolStripMenuItem"), form =>
        {
            Assert.Equal("LiveSupport", TestEnv.Field<Label>(form, "labelProduct").Text);
            // Only containment is checked, so text around the version in the label does not
            // matter.
            Assert.Contains(typeof(AboutForm).Assembly.GetName().Version.ToString(), TestEnv.Field<Label>(form, "labelVersion").Text);
        });
    }

    [Fact]
    public void IgnoreTogglesOnlyAfterTheConfirm()
    {
        MainForm app = TestEnv.StartApp("alice", "alice123");
        string id = Visit("name", "Ivy", "department", "Sales");
        TestEnv.Visitor("wait", "id", id);
        MyVisitorQueue queue = Part<MyVisitorQueue>(app);
        ListView list = TestEnv.Field<ListView>(queue, "listView1");
        Assert.True(TestEnv.Pump(() => list.Items.Cast<ListViewItem>().Any(i => ((ChatCustomer)i.Tag).UserId == id)));
        ListViewItem item = list.Items.Cast<ListViewItem>().First(i => ((ChatCustomer)i.Tag).UserId == id);
        ChatCustomer cust = (ChatCustomer)item.Tag;

        item.Selected = true;
        // The first dialog is cancelled and the second confirmed; only the confirmed one changes
        // the ignore state and appends queue.TextIgnored to the row text.
        Dialog<IgnoreForm>(() => Click(queue, "buttonIgnore"), form => Click(form, "buttonCancel"));
        Assert.False(IgnoreForm.IsIgnore(cust));
        Dialog<IgnoreForm>(() => Click(queue, "buttonIgnore"), form => Click(form, "buttonOK"));
        Assert.True(IgnoreForm.IsIgnore(cust));
        Assert.Equal("Ivy" + queue.TextIgnored, item.Text);
        item.Selected = true;
        // On a visitor already ignored the same button offers unignoring, with UnignoreMessage
        // formatted with the visitor's name.
        Dialog<IgnoreForm>(() => Click(queue, "buttonIgnore"), form =>
        {
            Assert.Equal(String.Format(form.UnignoreMessage, "Ivy"), TestEnv.Field<Label>(form, "labelMessage").Text);
            Click(form, "buttonOK");
        });
        Assert.False(IgnoreForm.IsIgnore(cust));
    }

    [Fact]
    public void SetCustomerLimitSendsTheAgentsLimit()
    {
        ChatClient bob = TestEnv.Connect("bob", "bob123");
        MainForm app = TestEnv.StartApp("admin", "admin123");
        MyAgentTree tree = Part<MyAgentTree>(app);
        TreeView view = TestEnv.Field<TreeView>(tree, "treeView1");
        Func<IEnumerable<TreeNode>, TreeNode> find = null;
        // Each node maps to itself when its XmlElement tag has this agent's userid, or else to the
        // result of searching its children; the first non-null result wins, so the walk is
        // depth-first and stops at the first hit. Nodes whose tag is not an XmlElement give null
        // through the ?. and do not match.
        find = nodes => nodes.Cast<TreeNode>().Select(n => (n.Tag as XmlElement)?.GetAttribute("userid") == bob.MyInfo.UserId ? n : find(n.Nodes.Cast<TreeNode>())).FirstOrDefault(n => n != null);
        Assert.True(TestEnv.Pump(() => find(view.Nodes.Cast<TreeNode>()) != null));
        view.SelectedNode = find(view.Nodes.Cast<TreeNode>());

        Dialog<SetAgentForm>(() => TestEnv.Field<ToolStripMenuItem>(tree, "setCustomerLimitToolStripMenuItem").PerformClick(), form =>
        {
            TestEnv.Field<NumericUpDown>(form, "numericLimit").Text = "3";
            Click(form, "buttonOK");
        });
        Assert.True(TestEnv.Pump(() => bob.MyInfo.MaxCustomers == 3));
        // The limit is set back to 0 by direct command, so later tests find the second agent's
        // limit at 0 again.
        MyApp.AppClient.PushCTSMessage("LSAGENT_COMMAND", null, "SETAGENTLIMIT", bob.MyInfo.UserId, "0");
        Assert.True(TestEnv.Pump(() => bob.MyInfo.MaxCustomers == 0));
        bob.Disconnect(true);
    }

    [Fact]
    public void GeneratedResourcesTranslatedAreAppliedByRegister()
    {
        string file = Path.Combine(Path.GetTempPath(), "forms-tests-lang.txt");
        // Each of the three types is built once before generating; the file is then expected to
        // hold entries for all three.
        new SessionsForm().Dispose();
        new MyNotifyList().Dispose();
        new MyAgentTree().Dispose();
        using (ResourceGenerator generator = new ResourceGenerator())
        {
            generator.Show();
            TestEnv.Field<TextBox>(generator, "textFile").Text = file;
            Click(generator, "buttonGenerate");
            Assert.Equal(String.Format(generator.ResultMessage, file), TestEnv.Field<Label>(generator, "labelResult").Text);
        }
        string[] lines = File.ReadAllLines(file);
        Assert.Contains("SessionsForm.columnCustomer=Visitor", lines);
        Assert.Contains("SessionsForm.AgentModeTitle=My Chat Records", lines);
        Assert.Contains("MyAgentTree.setCustomerLimitToolStripMenuItem=Set Maximum Chat Limit", lines);
        // Line breaks are written escaped, as backslash r backslash n, so each entry stays on one
        // line.
        Assert.Contains(@"MyNotifyList.RetryConnectionMessage=You are disconnected from server. Click OK to retry. \r\n", lines);

        // Every SessionsForm and MyAgentTree entry gains " (fr)", and a second
        // RetryConnectionMessage line is appended, which the assertion below shows wins over the
        // earlier one. In it, backslash r backslash n becomes a real CRLF and a doubled backslash
        // becomes a single one.
        File.WriteAllLines(file, lines.Select(l => l.StartsWith("SessionsForm.") || l.StartsWith("MyAgentTree.") ? l + " (fr)" : l)
            .Concat(new[] { @"MyNotifyList.RetryConnectionMessage=Ligne 1\r\nC:\\temp" }));
        Localizer.Instance.Load(file);
        try
        {
            using (SessionsForm form = new SessionsForm())
            {
                // Forms built after Load get translated column headers, buttons, window title and
                // string properties such as AgentModeTitle.
                Assert.Equal("Visitor (fr)", TestEnv.Field<ColumnHeader>(form, "columnCustomer").Text);
                Assert.Equal("Search (fr)", TestEnv.Field<Button>(form, "buttonSearch").Text);
                Assert.Equal("Chat Records (fr)", form.Text);
                Assert.Equal("My Chat Records (fr)", form.AgentModeTitle);
            }
            using (MyAgentTree tree = new MyAgentTree())
                Assert.Equal("Set Maximum Chat Limit (fr)", TestEnv.Field<ToolStripMenuItem>(tree, "setCustomerLimitToolStripMenuItem").Text);
            using (MyNotifyList list = new MyNotifyList())
                Assert.Equal("Ligne 1\r\nC:\\temp", list.RetryConnectionMessage);
        }
        finally
        {
            // Loading null drops the translations, so later tests see the default text.
            Localizer.Instance.Load(null);
        }
    }

    /// <summary>
    /// Shape for the WrappedObject test: one property, one public field and an array of the same
    /// type, which may hold null.
    /// </summary>
    public class Sample
    {
        public string Name { get; set; }
        public int Count;
        public Sample[] Children;
    }

    [Fact]
    public void WrappedObjectListsPropertiesFieldsAndArrayItems()
    {
        Sample sample = new Sample { Name = "root", Count = 2, Children = new[] { new Sample { Name = "a" }, null } };
        // The wrapper type is found by name in the console's assembly and built around the sample
        // through reflection.
        object wrapped = Activator.CreateInstance(typeof(MyApp).Assembly.GetType("LiveSupport.WrappedObject"), sample);
        TypeConverter converter = TypeDescriptor.GetConverter(wrapped);
        PropertyDescriptorCollection rows = converter.GetProperties(wrapped);
        // Properties and fields are listed together, in declaration order.
        Assert.Equal(new[] { "Name", "Count", "Children" }, rows.Cast<PropertyDescriptor>().Select(p => p.Name));
        Assert.Equal("root", rows["Name"].GetValue(wrapped));
        Assert.Equal(2, rows["Count"].GetValue(wrapped));

        object children = rows["Children"].GetValue(wrapped);
        // An array comes back wrapped in the same wrapper type, whose text is the item count in
        // brackets: two items give "(2)".
        Assert.Equal(wrapped.GetType(), children.GetType());
        Assert.Equal("(2)", children.ToString());
        PropertyDescriptorCollection items = converter.GetProperties(children);
        // Array items are named by index and are read-only; a null item reads as null rather than
        // as a wrapper.
        Assert.Equal(new[] { "[0]", "[1]" }, items.Cast<PropertyDescriptor>().Select(p => p.Name));
        Assert.True(items[0].IsReadOnly);
        object first = items[0].GetValue(children);
        Assert.Equal("a", converter.GetProperties(first)["Name"].GetValue(first));
        Assert.Null(items[1].GetValue(children));

        // The items of a wrapped array of a system type keep their own type, so the grid gives
        // them its own editors.
        object tags = Activator.CreateInstance(wrapped.GetType(), new object[] { new[] { "x" } });
        PropertyDescriptor tag = converter.GetProperties(tags)[0];
        Assert.Equal(typeof(string), tag.PropertyType);
        Assert.Equal("x", tag.GetValue(tags));
    }
}
