/*
 * Exercises the visitor queue, the conversation tabs and the agents tree of a running console,
 * with visitors made through TestEnv.Visitor and, in some tests, a second agent client in _bob.
 * Helpers find controls by type anywhere in the main form, find rows by the visitor kept in each
 * item's Tag, and reach private handlers by reflection. Options and the agent's limit that a test
 * changes are put back in Dispose before the console stops. The last two tests call
 * MyVisitorQueue's private rule methods directly on a client that is not connected.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LiveSupport;
using LiveSupport.Controls;
using LiveSupport.Forms;
using Xunit;

/// <summary>The visitor queue, the conversation tabs and the agents tree, in the console as
/// MainForm builds it, against the server stand-in.</summary>
public class QueueTests : IDisposable
{
    MainForm _form;
    ChatClient _bob;

    public void Dispose()
    {
        if (_bob != null)
            _bob.Disconnect(true);
        if (_form != null)
        {
            foreach (string name in new[] { "WelcomeMessage", "WelcomeMessageText", "AutoAcceptUsernames", "AutoInviteUrlKeywords" })
                MyApp.AppClient.SetPrivateProperty(name, null);
            MyApp.AppClient.PushCTSMessage("LSAGENT_COMMAND", null, "SETAGENTLIMIT", MyApp.AppClient.MyInfo.UserId, "0");
            // A condition that never holds makes the pump run the full 1500 ms, so the reset
            // commands reach the server before the console stops.
            TestEnv.Pump(() => false, 1500);
        }
        TestEnv.StopApp();
    }

    static object Call(Type type, object obj, string name, params object[] args)
    {
        // Finds a non-public method, static or instance, by name alone; obj is null for a static
        // one. A name shared by overloads makes GetMethod throw AmbiguousMatchException.
        return type.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance).Invoke(obj, args);
    }

    /// <summary>
    /// Single makes the test fail if the form holds none or more than one control of that type.
    /// </summary>
    T Part<T>() where T : Control { return TestEnv.All(_form).OfType<T>().Single(); }

    TabControl Tabs { get { return TestEnv.Field<TabControl>(MyApp.ChatTabGroup, "tabControl1"); } }

    /// <summary>
    /// Prefix match, because a tab's text gains an unread count such as "(1)" while another tab is
    /// selected.
    /// </summary>
    TabPage Tab(string name) { return Tabs.TabPages.Cast<TabPage>().FirstOrDefault(p => p.Text.StartsWith(name)); }

    /// <summary>Starts the console with no visitors left from other tests.</summary>
    void Start(string user, string password)
    {
        _form = TestEnv.StartApp(user, password);
        // Visitors left from earlier tests leave, and the pump waits for an empty list, so queue
        // rows and counts start from zero.
        foreach (ChatCustomer c in MyApp.AppClient.Customers)
            TestEnv.Visitor("leave", "id", c.UserId);
        Assert.True(TestEnv.Pump(() => MyApp.AppClient.Customers.Length == 0));
    }

    static string Waiting(string name, params string[] more)
    {
        // Department Sales is added only when the caller gives none, so Waiting(name,
        // "department", "Support") visits with Support alone.
        string[] dept = more.Contains("department") ? new string[0] : new[] { "department", "Sales" };
        string id = TestEnv.Visitor("visit", new[] { "name", name }.Concat(dept).Concat(more).ToArray());
        TestEnv.Visitor("wait", "id", id);
        return id;
    }

    ListViewItem Row(string id)
    {
        // Rows are matched by the ChatCustomer in each item's Tag, not by text, since the text
        // gains suffixes such as (Ignored).
        return TestEnv.Field<ListView>(Part<MyVisitorQueue>(), "listView1").Items.Cast<ListViewItem>()
            .FirstOrDefault(i => ((ChatCustomer)i.Tag).UserId == id);
    }

    bool Notice(string text)
    {
        // Only items with exactly two sub-items count, and column 1 must equal the text in full.
        return TestEnv.Field<ListView>(Part<MyNotifyList>(), "listView1").Items.Cast<ListViewItem>()
            .Any(i => i.SubItems.Count == 2 && i.SubItems[1].Text == text);
    }

    static bool VisitorRead(string id, string text) { return TestEnv.Visitor("read", "id", id).Contains(text); }

    /// <summary>Sets the agent's options: name, value, name, value...</summary>
    static void SetProperties(params string[] nv)
    {
        // nv must hold pairs; an odd count throws IndexOutOfRangeException on the last name. The
        // pump then runs 1500 ms so the options reach the server before the test goes on.
        for (int i = 0; i < nv.Length; i += 2)
            MyApp.AppClient.SetPrivateProperty(nv[i], nv[i + 1]);
        TestEnv.Pump(() => false, 1500);
    }

    static bool ClickOK(Form form)
    {
        TestEnv.All(form).OfType<Button>().First(b => b.Text == "OK").PerformClick();
        // Returns true so it can serve directly as an InDialog condition.
        return true;
    }

    /// <summary>Selects the node with this text, as the right click does; null if none.</summary>
    TreeNode Node(string text)
    {
        Func<TreeNodeCollection, IEnumerable<TreeNode>> flat = null;
        // Flattens the tree in pre-order, each node before its children, so the first node with
        // this text in that order is chosen.
        flat = nodes => nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(flat(n.Nodes)));
        TreeView tree = TestEnv.Field<TreeView>(Part<MyAgentTree>(), "treeView1");
        TreeNode node = flat(tree.Nodes).FirstOrDefault(n => n.Text == text);
        if (node != null)
            tree.SelectedNode = node;
        return node;
    }

    /// <summary>Opens the visitor node's menu and clicks the item (or its sub item).</summary>
    void MenuClick(string node, string item, string sub = null)
    {
        MyAgentTree tree = Part<MyAgentTree>();
        Assert.NotNull(Node(node));
        // The private Opening handler is called by hand because the context menu is never shown;
        // sub items such as transfer targets are then picked by their text.
        Call(typeof(MyAgentTree), tree, "customerMenu_Opening", null, new CancelEventArgs());
        ToolStripMenuItem menu = TestEnv.Field<ToolStripMenuItem>(tree, item);
        (sub == null ? menu : menu.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == sub)).PerformClick();
    }

    ChatCustomer ServedBy(ChatClient agent, string name)
    {
        string id = Waiting(name);
        Assert.True(TestEnv.Pump(() => agent.FindCustomer(id) != null));
        agent.PushCTSMessage("LSAGENT_COMMAND", null, "ACCEPTCUSTOMER", id);
        Assert.True(TestEnv.Pump(() => Node(name) != null));
        // Returns the console's own copy of the visitor, not the serving agent's, once the tree
        // shows it.
        return MyApp.AppClient.FindCustomer(id);
    }

    /// <summary>The close button, focused as a click focuses it.</summary>
    static void CloseTab()
    {
        Button close = TestEnv.Field<Button>(MyApp.ChatTabGroup, "button1");
        close.Focus();
        close.PerformClick();
    }

    [Fact]
    public void QueueListsWaitingVisitorsOfMyDepartmentsAndAccepts()
    {
        Start("alice", "alice123");
        // With LS_ShowAllCustomers False the queue lists only visitors of the agent's departments,
        // so the Support visitor gets no row.
        TestEnv.Field<NameValueCollection>(MyApp.AppClient, "_properties")["LS_ShowAllCustomers"] = "False";
        MyVisitorQueue queue = Part<MyVisitorQueue>();
        string dan = Waiting("Dan", "department", "Support"), bo = Waiting("Bo"), cy = Waiting("Cy");
        Assert.True(TestEnv.Pump(() => Row(bo) != null && Row(cy) != null));
        Assert.Null(Row(dan));
        Row(bo).Selected = true;
        TestEnv.InDialog<CustomerDetailsForm>(TestEnv.Field<Button>(queue, "buttonDetails").PerformClick,
            f => TestEnv.All(f).OfType<PropertyGrid>().Single().SelectedObject != null);
        // The ignored visitor keeps its row with (Ignored) appended, and Accept First passes it
        // over: the next waiting visitor's row goes and its tab opens.
        TestEnv.InDialog<IgnoreForm>(TestEnv.Field<Button>(queue, "buttonIgnore").PerformClick, ClickOK);
        Assert.Equal("Bo(Ignored)", Row(bo).Text);
        TestEnv.Field<Button>(queue, "buttonAcceptFirst").PerformClick();
        Assert.True(TestEnv.Pump(() => Row(cy) == null && Tab("Cy") != null));

        string eli = Waiting("Eli");
        Assert.True(TestEnv.Pump(() => Row(eli) != null));
        // A new waiting visitor raises a balloon; its button accepts the visitor and selects the
        // new tab.
        BalloonForm balloon = Application.OpenForms.OfType<BalloonForm>().Single();
        Assert.Equal("Eli is waiting for help.", TestEnv.Field<Label>(balloon, "labelText").Text);
        TestEnv.Field<Button>(balloon, "button1").PerformClick();
        Assert.True(TestEnv.Pump(() => Row(eli) == null && Tab("Eli") != null && Tab("Eli") == Tabs.SelectedTab));
        TestEnv.Visitor("leave", "id", bo);
        Assert.True(TestEnv.Pump(() => Row(bo) == null));
        TestEnv.Visitor("wait", "id", cy);
        // A served visitor who waits again returns to the queue, with the serving agent in column
        // 2.
        Assert.True(TestEnv.Pump(() => Row(cy) != null && Row(cy).SubItems[2].Text == "Alice"));
    }

    [Fact]
    public void ConversationTabCarriesLinesBothWays()
    {
        Start("alice", "alice123");
        // The welcome message reaches the visitor on accept, after the agent's display name.
        SetProperties("WelcomeMessage", "True", "WelcomeMessageText", "Welcome, I am Alice.");
        string id = Waiting("Flo");
        Assert.True(TestEnv.Pump(() => Row(id) != null));
        Row(id).Selected = true;
        TestEnv.Field<Button>(Part<MyVisitorQueue>(), "buttonAccept").PerformClick();
        Assert.True(TestEnv.Pump(() => Tab("Flo") != null && VisitorRead(id, "Alice: Welcome, I am Alice.")));

        ChannelMsg msg = TestEnv.All(Tab("Flo")).OfType<ChannelMsg>().Single();
        // The outgoing line is typed into the HTML box and sent; the visitor's reply shows in
        // viewBox after the visitor's name.
        TestEnv.Field<HtmlBox>(msg, "htmlBox1").HTMLContent = "How can I help?";
        TestEnv.Field<Button>(msg, "sendButton").PerformClick();
        Assert.True(TestEnv.Pump(() => VisitorRead(id, "Alice: How can I help?")));
        TestEnv.Visitor("say", "id", id, "text", "My order is late");
        Assert.True(TestEnv.Pump(() => TestEnv.Field<HtmlControl>(msg, "viewBox").Text.Contains("Flo: My order is late")));

        // The count of messages that came while another tab is selected shows, and goes when the
        // tab is selected.
        Tabs.SelectedIndex = Tabs.TabPages.IndexOf(Tab("Flo")) == 0 ? 1 : 0;
        TestEnv.Visitor("say", "id", id, "text", "Hello?");
        Assert.True(TestEnv.Pump(() => Tab("Flo").Text == "Flo(1)"));
        Tabs.SelectedTab = Tab("Flo");
        Assert.Equal("Flo", Tab("Flo").Text);
        CloseTab();
        Assert.Null(Tab("Flo"));
    }

    [Fact]
    public void AutoAcceptRuleStopsAtTheChatLimitAnAdminSets()
    {
        Start("admin", "admin123");
        // The queue's Auto button opens the options, where the accept list takes usernames split
        // by |.
        TestEnv.InDialog<OptionsForm>(TestEnv.Field<Button>(Part<MyVisitorQueue>(), "buttonAutoOption").PerformClick, f =>
        {
            f.Controls.Find("AutoAcceptUsernames", true).Single().Text = "gold|silver";
            return ClickOK(f);
        });
        Assert.NotNull(Node("Administrator"));
        // The limit is set on the admin's own node through the private click handler; OK must
        // bring MaxCustomers to 1.
        TestEnv.InDialog<SetAgentForm>(() => Call(typeof(MyAgentTree), Part<MyAgentTree>(), "setCustomerLimitToolStripMenuItem_Click", null, EventArgs.Empty), f =>
        {
            TestEnv.Field<NumericUpDown>(f, "numericLimit").Value = 1;
            return ClickOK(f);
        });
        Assert.True(TestEnv.Pump(() => MyApp.AppClient.MyInfo.MaxCustomers == 1));

        // Visitors who open the chat straight away come in ADDED, already waiting.
        TestEnv.Visitor("wait", "name", "Gil", "username", "gold", "department", "Sales");
        Assert.True(TestEnv.Pump(() => Tab("Gil") != null));
        string silver = TestEnv.Visitor("wait", "name", "Sam", "username", "silver", "department", "Sales");
        Assert.True(TestEnv.Pump(() => Row(silver) != null));
        // The second matching visitor stays queued because the one open chat already meets the
        // limit of 1; 1500 ms of pumping gives the rule time to act before the check.
        TestEnv.Pump(() => false, 1500);
        Assert.Null(Tab("Sam"));
    }

    [Fact]
    public void AutoInviteAndTheVisitorsAnswers()
    {
        Start("alice", "alice123");
        SetProperties("AutoInviteUrlKeywords", "pricing");
        TabPage selected = Tabs.SelectedTab;
        // The keyword pricing matches the url's Pricing, so case does not matter.
        string ida = TestEnv.Visitor("visit", "name", "Ida", "url", "http://shop.test/Pricing");
        Assert.True(TestEnv.Pump(() => Notice("Alice has invited the customer Ida.")));
        TestEnv.Visitor("acceptinvite", "id", ida);
        Assert.True(TestEnv.Pump(() => Tab("Ida") != null && Notice("Ida  has accepted the invitation of Alice.")));
        // An accepted invitation opens a tab without taking the selection from the tab already
        // selected.
        Assert.Same(selected, Tabs.SelectedTab);

        string jo = TestEnv.Visitor("visit", "name", "Jo", "url", "http://shop.test/pricing");
        Assert.True(TestEnv.Pump(() => Notice("Alice has invited the customer Jo.")));
        TestEnv.Visitor("rejectinvite", "id", jo);
        Assert.True(TestEnv.Pump(() => Notice("Jo  has rejected the invitation of Alice.")));

        string lu = TestEnv.Visitor("visit", "name", "Lu", "url", "http://shop.test/pricing");
        Assert.True(TestEnv.Pump(() => Notice("Alice has invited the customer Lu.")));
        TestEnv.Visitor("leave", "id", lu);
        // A visitor who leaves after the invitation is reported as gone, and one served by another
        // agent is refused as of invalid status.
        Assert.True(TestEnv.Pump(() => Notice("Unable to invite Lu, the customer has left.")));

        // A visitor another agent serves is not browsing any more.
        _bob = TestEnv.Connect("bob", "bob123");
        ChatCustomer kay = ServedBy(_bob, "Kay");
        MyApp.DoInviteCustomer(kay.UserId);
        Assert.True(TestEnv.Pump(() => Notice("Unable to invite Kay, invalid status.")));
    }

    [Fact]
    public void TreeMonitorJoinDetailsTransferAndInvite()
    {
        Start("admin", "admin123");
        SetProperties("WelcomeMessage", "True", "WelcomeMessageText", "Hi, this is the admin.");
        _bob = TestEnv.Connect("bob", "bob123");
        ChatCustomer lu = ServedBy(_bob, "Lu");
        // Served visitors appear under the serving agent's node.
        Assert.Equal("Bob", Node("Lu").Parent.Text);

        MenuClick("Lu", "monitorToolStripMenuItem");
        Func<ChatClient> client = () => TestEnv.All(Tab("Lu")).OfType<ChannelMsg>().Single().Client;
        // Monitoring opens a tab whose own client connects with AppearOffline set and sends no
        // welcome message: after 1.5 s of pumping the visitor still has not read it.
        Assert.True(TestEnv.Pump(() => Tab("Lu") != null && client().IsConnected()));
        Assert.True(client().MyInfo.AppearOffline);
        TestEnv.Pump(() => false, 1500);
        Assert.False(VisitorRead(lu.UserId, "Hi, this is the admin."));
        CloseTab();

        MenuClick("Lu", "joinToolStripMenuItem");
        // Joining, unlike monitoring, sends the welcome message under the admin's display name.
        Assert.True(TestEnv.Pump(() => VisitorRead(lu.UserId, "Administrator: Hi, this is the admin.")));
        // The details grid wraps the visitor; its private _target field is the ChatCustomer shown.
        TestEnv.InDialog<CustomerDetailsForm>(() => MenuClick("Lu", "detailsToolStripMenuItem"),
            f => ((ChatCustomer)TestEnv.Field<object>(TestEnv.All(f).OfType<PropertyGrid>().Single().SelectedObject, "_target")).UserId == lu.UserId);

        ChatItem item = null;
        _bob.AttachChatEvent("ITEM", (n, t, i1, i2, i3) => item = (ChatItem)i1);

        // The admin hands his visitor to Bob, who is away, so the admin is asked first.
        ChatCustomer mo = ServedBy(MyApp.AppClient, "Mo");
        _bob.SetOnlineStatus("AWAY");
        Assert.True(TestEnv.Pump(() => MyApp.AppClient.FindUser("bob").OnlineStatus == "AWAY"));
        // Transfer targets are listed by name and status; choosing an away agent shows a Warning
        // box that OK confirms.
        TestEnv.InDialog<Form>(() => MenuClick("Mo", "transferToolStripMenuItem", "Bob(AWAY)"), f => f.Text == "Warning" && ClickOK(f));
        // The request is recognised by the visitor id in Args[2]; Args[1] is passed back with the
        // answer.
        Assert.True(TestEnv.Pump(() => item != null && item.Args[2] == mo.UserId && item.Args[6] == "1"));
        _bob.AnswerGoSession(item.Args[1], true);
        // After the yes answer the node moves under the away agent, whose node text carries the
        // status.
        Assert.True(TestEnv.Pump(() => Node("Mo") != null && Node("Mo").Parent.Text == "Bob (Away)"));

        // Bob hands one to the admin, whose notify list asks; yes opens the tab and moves the visitor.
        ChatCustomer ned = ServedBy(_bob, "Ned");
        _bob.TransferToSession(ned.UserId, "admin");
        ConfirmCtrl confirm = TestEnv.All(Part<MyNotifyList>()).OfType<ConfirmCtrl>().Single();
        // A transfer to the console's agent shows the ConfirmCtrl in the notify list; OK opens the
        // tab and moves the node under the admin.
        Assert.True(TestEnv.Pump(() => confirm.Visible && confirm.Message == "Bob is transfering Ned to you."));
        TestEnv.Field<Button>(confirm, "buttonOK").PerformClick();
        Assert.True(TestEnv.Pump(() => Tab("Ned") != null && Node("Ned").Parent.Text == "Administrator"));

        // An invitation declined leaves the visitor where it was.
        int tabs = Tabs.TabCount;
        _bob.InviteToSession(mo.UserId, "admin");
        Assert.True(TestEnv.Pump(() => confirm.Visible && confirm.Message == "Bob is inviting you to help Mo."));
        TestEnv.Field<Button>(confirm, "buttonCancel").PerformClick();
        TestEnv.Pump(() => false, 1500);
        // After Cancel on an invitation, 1.5 s of pumping adds no tab and the visitor stays under
        // the other agent.
        Assert.Equal(tabs, Tabs.TabCount);
        Assert.Equal("Bob (Away)", Node("Mo").Parent.Text);
    }

    [Fact]
    public void AgentsChatTabHidesAndShowsAcrossReconnects()
    {
        Start("bob", "bob123");
        ToolStripMenuItem item = TestEnv.Field<ToolStripMenuItem>(Part<MyMainMenu>(), "showAgentsChatToolStripMenuItem");
        // Checks the agents chat is in the wanted state, reconnects, and after 2 s checks again,
        // so the choice must outlast a reconnect.
        Func<bool, bool> stays = open =>
        {
            Assert.True(TestEnv.Pump(() => MyApp.ChatTabGroup.HasAgentsChat() == open));
            MyApp.AppClient.Connect();
            TestEnv.Pump(() => false, 2000);
            return MyApp.AppClient.IsConnected() && MyApp.ChatTabGroup.HasAgentsChat() == open;
        };
        bool was = MyApp.ChatTabGroup.HasAgentsChat();
        // Toggled twice from its starting state, leaving it as it was for later tests.
        item.PerformClick();
        Assert.True(stays(!was));
        item.PerformClick();
        Assert.True(stays(was));
    }

    [Fact]
    public void IsMatchTakesWholeNamesOrKeywordParts()
    {
        Func<string, string, bool, bool> match = (parts, text, word) => (bool)Call(typeof(MyVisitorQueue), null, "IsMatch", parts, text, word);
        // With word true, names split on | and trimmed of spaces and line breaks are compared
        // whole, ignoring case: an upper-case name matches, one with a trailing digit does not.
        Assert.True(match(" Bob |\r\nalice", "ALICE", true));
        Assert.False(match("Bob|alice", "alice2", true));
        // With word false, comma-separated keywords are looked for inside the text, ignoring case;
        // an empty list or null text gives false.
        Assert.True(match("cart, pricing", "http://shop.test/Pricing/eu", false));
        Assert.False(match("cart,,/", "http://shop.test/", false));
        Assert.False(match("", "cart", false));
        Assert.False(match("cart", null, false));
    }

    [Fact]
    public void AutoRulesActOnlyWithinTheirLimits()
    {
        // A client that is never connected; its private MyInfo setter is reached by reflection,
        // and it becomes MyApp.AppClient so the rules read its options and queue its commands.
        ChatClient client = new ChatClient(TestEnv.BaseUrl + "ChatAjax.ashx", "SupportAgent");
        MyInfo me = new MyInfo { UserId = "alice", OnlineStatus = "AWAY" };
        typeof(ChatClient).GetProperty("MyInfo").SetValue(client, me);
        MyApp.AppClient = client;
        NameValueCollection p = me.PrivateProperties;
        p["AutoAcceptUsernames"] = "gold";
        p["AutoAcceptSeconds"] = "30";
        p["AutoInviteRefKeywords"] = "search.test";
        // What the rules queue for the server.
        Func<string, ChatCustomer, string> run = (type, c) =>
        {
            // The rules only queue outgoing messages; clearing _queue first makes the result
            // exactly what one call queued, or empty when the rule did nothing.
            List<string> queue = TestEnv.Field<List<string>>(client, "_queue");
            queue.Clear();
            Call(typeof(MyVisitorQueue), null, "AutoInviteOrAccept", type, c);
            return string.Concat(queue);
        };
        ChatCustomer gold = new ChatCustomer { UserId = "r1", UserName = "gold", Status = "WAIT", BeginTime = DateTime.Now };
        ChatCustomer anon = new ChatCustomer { UserId = "r2", IsAnonymous = true, Status = "VISIT", Referrer = "http://search.test/?q=a", BeginTime = DateTime.Now };
        Assert.Contains("ACCEPTCUSTOMER", run("ADDED", gold));
        Assert.Contains("INVITECUSTOMER", run("ADDED", anon));
        // An UPDATED waiting visitor is accepted only after AutoAcceptSeconds: begun now, nothing
        // is queued; begun a minute ago, past the 30 s, the accept is queued.
        Assert.Equal("", run("UPDATED", gold));
        gold.BeginTime = DateTime.Now.AddMinutes(-1);
        Assert.Contains("ACCEPTCUSTOMER", run("UPDATED", gold));

        p["AutoInviteRegistered"] = "True";
        // AutoInviteRegistered keeps this anonymous visitor from being invited.
        Assert.Equal("", run("ADDED", anon));
        p["AutoAcceptOnlineReady"] = "True";
        // AutoAcceptOnlineReady holds accepting while the agent is AWAY and lets it through once
        // ONLINE.
        Assert.Equal("", run("ADDED", gold));
        me.OnlineStatus = "ONLINE";
        Assert.Contains("ACCEPTCUSTOMER", run("ADDED", gold));
        // IgnoreForm keeps ignored ids in a private static set; an ignored visitor is not
        // auto-accepted, and the id is removed again because the set outlives the test.
        HashSet<string> ignored = (HashSet<string>)typeof(IgnoreForm).GetField("_ignored", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        ignored.Add("r1");
        Assert.Equal("", run("ADDED", gold));
        ignored.Remove("r1");
    }
}
