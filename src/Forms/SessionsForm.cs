/*
 * Browses chat records through server commands. SetAgentMode or SetAdminMode set the title and
 * search panel and send LOADSESSIONS; the RAWSTCMSG handler attached on Load fills the session
 * list from a SESSIONS answer. Selecting a session sends LOADSESSION with the id kept in its Tag,
 * and a matching SESSION answer fills the message list below.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace LiveSupport.Forms
{
    /// <summary>
    /// Chat records. In agent mode the list holds this agent's own records; in admin mode the
    /// search box looks through every record by text. Selecting a record loads its messages.
    /// </summary>
    public class SessionsForm : Form
    {
        private Panel panelSearch;
        private TextBox textSearch;
        private Button buttonSearch;
        private SplitContainer splitContainer1;
        private ListView listSessions;
        private ColumnHeader columnCustomer;
        private ColumnHeader columnAgent;
        private ColumnHeader columnBeginTime;
        private ListView listMessages;
        private ColumnHeader columnTime;
        private ColumnHeader columnSender;
        private ColumnHeader columnText;

        public string AgentModeTitle = "My Chat Records";
        public string AdminModeTitle = "Find Chat Records";

        public SessionsForm()
        {
            InitializeComponent();
            Localizer.Instance.Register(this);
        }

        private void SessionsForm_Load(object sender, EventArgs e)
        {
            MyApp.AppClient.AttachChatEvent("RAWSTCMSG", AppClient_Event_Raw);
            // The handler is detached when the form is disposed, so the client keeps no link to a
            // closed form.
            Disposed += (s, args) => MyApp.AppClient.DetachChatEvent("RAWSTCMSG", AppClient_Event_Raw);
        }

        public void SetAgentMode()
        {
            Text = AgentModeTitle;
            panelSearch.Visible = false;
            // Agent mode asks for "mine" with no search text.
            LoadSessions("mine");
        }

        public void SetAdminMode()
        {
            Text = AdminModeTitle;
            panelSearch.Visible = true;
            // Admin mode sends whatever text is already in the search box, which may be empty.
            LoadSessions("all", textSearch.Text);
        }

        /// <summary>
        /// Clears both lists, then puts the command name in front: ("all", "help") becomes
        /// {"LOADSESSIONS", "all", "help"}.
        /// </summary>
        private void LoadSessions(params string[] args)
        {
            listSessions.Items.Clear();
            listMessages.Items.Clear();
            string[] cmd = new string[args.Length + 1];
            cmd[0] = "LOADSESSIONS";
            args.CopyTo(cmd, 1);
            MyApp.AppClient.PushCTSMessage("LSAGENT_COMMAND", null, cmd);
        }

        private void buttonSearch_Click(object sender, EventArgs e)
        {
            LoadSessions("all", textSearch.Text);
        }

        private void textSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the box runs the same search as the button.
            if (e.KeyCode == Keys.Enter)
                buttonSearch_Click(sender, e);
        }

        private void listSessions_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The old messages go at once and new ones arrive with the SESSION answer; MultiSelect
            // is off, so at most one request is sent.
            listMessages.Items.Clear();
            foreach (ListViewItem item in listSessions.SelectedItems)
                MyApp.AppClient.PushCTSMessage("LSAGENT_COMMAND", null, "LOADSESSION", (string)item.Tag);
        }

        private void AppClient_Event_Raw(string name, string type, object info1, object info2, object info3)
        {
            string[] args = info1 as string[];
            // Every answer needs at least a name and one payload.
            if (type != "LSAGENT_COMMAND" || args == null || args.Length < 2)
                return;
            if (args[0] == "SESSIONS")
            {
                // Each SESSIONS answer replaces the list; each session element's customer, agent
                // and begintime attributes become the columns, and its id is kept in Tag for
                // LOADSESSION and the match below.
                listSessions.Items.Clear();
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(args[1]);
                foreach (XmlElement node in doc.DocumentElement.SelectNodes("session"))
                {
                    ListViewItem item = new ListViewItem(new string[] { node.GetAttribute("customer"), node.GetAttribute("agent"), node.GetAttribute("begintime") });
                    item.Tag = node.GetAttribute("id");
                    listSessions.Items.Add(item);
                }
            }
            // A SESSION answer carries the record id in args[1] and the message xml in args[2].
            if (args[0] == "SESSION" && args.Length > 2)
            {
                // Only the answer for the record still selected is shown.
                if (listSessions.SelectedItems.Count == 0 || (string)listSessions.SelectedItems[0].Tag != args[1])
                    return;
                listMessages.Items.Clear();
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(args[2]);
                // Each message element becomes one row of time, sender and text.
                foreach (XmlElement node in doc.DocumentElement.SelectNodes("message"))
                    listMessages.Items.Add(new ListViewItem(new string[] { node.GetAttribute("time"), node.GetAttribute("sender"), node.GetAttribute("text") }));
            }
        }

        private void InitializeComponent()
        {
            panelSearch = new Panel();
            textSearch = new TextBox();
            buttonSearch = new Button();
            splitContainer1 = new SplitContainer();
            listSessions = new ListView();
            columnCustomer = new ColumnHeader();
            columnAgent = new ColumnHeader();
            columnBeginTime = new ColumnHeader();
            listMessages = new ListView();
            columnTime = new ColumnHeader();
            columnSender = new ColumnHeader();
            columnText = new ColumnHeader();
            panelSearch.SuspendLayout();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            SuspendLayout();
            // 
            // panelSearch
            // 
            panelSearch.Controls.Add(textSearch);
            panelSearch.Controls.Add(buttonSearch);
            panelSearch.Dock = DockStyle.Top;
            panelSearch.Name = "panelSearch";
            panelSearch.Size = new Size(640, 32);
            // 
            // textSearch
            // 
            textSearch.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            textSearch.Location = new Point(6, 6);
            textSearch.Name = "textSearch";
            textSearch.Size = new Size(540, 20);
            textSearch.KeyDown += new KeyEventHandler(textSearch_KeyDown);
            // 
            // buttonSearch
            // 
            buttonSearch.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonSearch.Location = new Point(554, 4);
            buttonSearch.Name = "buttonSearch";
            buttonSearch.Size = new Size(80, 24);
            buttonSearch.Text = "Search";
            buttonSearch.Click += new EventHandler(buttonSearch_Click);
            // 
            // splitContainer1
            // 
            splitContainer1.Dock = DockStyle.Fill;
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Orientation = Orientation.Horizontal;
            splitContainer1.Panel1.Controls.Add(listSessions);
            splitContainer1.Panel2.Controls.Add(listMessages);
            splitContainer1.Size = new Size(640, 408);
            splitContainer1.SplitterDistance = 180;
            // 
            // listSessions
            // 
            listSessions.Columns.AddRange(new ColumnHeader[] {
                columnCustomer,
                columnAgent,
                columnBeginTime});
            listSessions.Dock = DockStyle.Fill;
            listSessions.FullRowSelect = true;
            listSessions.HideSelection = false;
            listSessions.MultiSelect = false;
            listSessions.Name = "listSessions";
            listSessions.View = View.Details;
            listSessions.SelectedIndexChanged += new EventHandler(listSessions_SelectedIndexChanged);
            columnCustomer.Text = "Visitor";
            columnCustomer.Width = 200;
            columnAgent.Text = "Agent";
            columnAgent.Width = 160;
            columnBeginTime.Text = "Begin Time";
            columnBeginTime.Width = 200;
            // 
            // listMessages
            // 
            listMessages.Columns.AddRange(new ColumnHeader[] {
                columnTime,
                columnSender,
                columnText});
            listMessages.Dock = DockStyle.Fill;
            listMessages.FullRowSelect = true;
            listMessages.Name = "listMessages";
            listMessages.View = View.Details;
            columnTime.Text = "Time";
            columnTime.Width = 140;
            columnSender.Text = "Sender";
            columnSender.Width = 110;
            columnText.Text = "Message";
            columnText.Width = 360;
            // 
            // SessionsForm
            // 
            ClientSize = new Size(640, 440);
            Controls.Add(splitContainer1);
            Controls.Add(panelSearch);
            Name = "SessionsForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Chat Records";
            Load += new EventHandler(SessionsForm_Load);
            panelSearch.ResumeLayout(false);
            panelSearch.PerformLayout();
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            splitContainer1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
