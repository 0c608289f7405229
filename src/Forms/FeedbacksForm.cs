/*
 * Lists visitors' offline messages. On Load it attaches two chat events, RAWSTCMSG for the
 * server's FEEDBACKS answer and FEEDBACK as a trigger to reload, and detaches both on Disposed.
 * Each answer replaces the list, and each item keeps its message body in Tag for the text box
 * below.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace LiveSupport.Forms
{
    /// <summary>
    /// The offline messages visitors left, loaded from the server; the selected one's content
    /// shows below the list.
    /// </summary>
    public class FeedbacksForm : Form
    {
        private SplitContainer splitContainer1;
        private ListView listView1;
        private ColumnHeader columnName;
        private ColumnHeader columnEmail;
        private ColumnHeader columnTitle;
        private ColumnHeader columnTime;
        private TextBox textContent;

        public FeedbacksForm()
        {
            InitializeComponent();
            Localizer.Instance.Register(this);
        }

        private void FeedbacksForm_Load(object sender, EventArgs e)
        {
            MyApp.AppClient.AttachChatEvent("RAWSTCMSG", AppClient_Event_Raw);
            MyApp.AppClient.AttachChatEvent("FEEDBACK", AppClient_Event_Feedback);
            Disposed += (s, args) =>
            {
                MyApp.AppClient.DetachChatEvent("RAWSTCMSG", AppClient_Event_Raw);
                MyApp.AppClient.DetachChatEvent("FEEDBACK", AppClient_Event_Feedback);
            };
            // The first load reuses the FEEDBACK handler, which ignores its arguments, so nulls
            // are passed.
            AppClient_Event_Feedback(null, null, null, null, null);
        }

        // Loads the list, and loads it again whenever a visitor leaves a new feedback.
        private void AppClient_Event_Feedback(string name, string type, object info1, object info2, object info3)
        {
            MyApp.AppClient.PushCTSMessage("LSAGENT_COMMAND", null, "LOADFEEDBACKS");
        }

        private void AppClient_Event_Raw(string name, string type, object info1, object info2, object info3)
        {
            string[] args = info1 as string[];
            // Anything that is not a FEEDBACKS answer with its xml in the second slot is ignored.
            if (type != "LSAGENT_COMMAND" || args == null || args.Length < 2 || args[0] != "FEEDBACKS")
                return;
            // The content box is cleared too, since the item its text came from is gone.
            listView1.Items.Clear();
            textContent.Text = "";
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(args[1]);
            // Each feedback child of the root gives one row of name, email, title and time
            // attributes; a missing attribute shows as empty text.
            foreach (XmlElement node in doc.DocumentElement.SelectNodes("feedback"))
            {
                ListViewItem item = new ListViewItem(new string[] { node.GetAttribute("name"), node.GetAttribute("email"), node.GetAttribute("title"), node.GetAttribute("time") });
                item.Tag = node.InnerText;
                listView1.Items.Add(item);
            }
        }

        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            textContent.Text = "";
            foreach (ListViewItem item in listView1.SelectedItems)
                textContent.Text = ((string)item.Tag).Replace("\r\n", "\n").Replace("\n", "\r\n");
        }

        private void InitializeComponent()
        {
            splitContainer1 = new SplitContainer();
            listView1 = new ListView();
            columnName = new ColumnHeader();
            columnEmail = new ColumnHeader();
            columnTitle = new ColumnHeader();
            columnTime = new ColumnHeader();
            textContent = new TextBox();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            SuspendLayout();
            // 
            // splitContainer1
            // 
            splitContainer1.Dock = DockStyle.Fill;
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Orientation = Orientation.Horizontal;
            splitContainer1.Panel1.Controls.Add(listView1);
            splitContainer1.Panel2.Controls.Add(textContent);
            splitContainer1.Size = new Size(600, 400);
            splitContainer1.SplitterDistance = 220;
            // 
            // listView1
            // 
            listView1.Columns.AddRange(new ColumnHeader[] {
                columnName,
                columnEmail,
                columnTitle,
                columnTime});
            listView1.Dock = DockStyle.Fill;
            listView1.FullRowSelect = true;
            listView1.HideSelection = false;
            listView1.MultiSelect = false;
            listView1.Name = "listView1";
            listView1.View = View.Details;
            listView1.SelectedIndexChanged += new EventHandler(listView1_SelectedIndexChanged);
            columnName.Text = "Name";
            columnName.Width = 120;
            columnEmail.Text = "Email";
            columnEmail.Width = 150;
            columnTitle.Text = "Title";
            columnTitle.Width = 170;
            columnTime.Text = "Time";
            columnTime.Width = 140;
            // 
            // textContent
            // 
            textContent.Dock = DockStyle.Fill;
            textContent.Multiline = true;
            textContent.Name = "textContent";
            textContent.ReadOnly = true;
            textContent.ScrollBars = ScrollBars.Vertical;
            // 
            // FeedbacksForm
            // 
            ClientSize = new Size(600, 400);
            Controls.Add(splitContainer1);
            Name = "FeedbacksForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Feedbacks";
            Load += new EventHandler(FeedbacksForm_Load);
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            splitContainer1.Panel2.PerformLayout();
            splitContainer1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
