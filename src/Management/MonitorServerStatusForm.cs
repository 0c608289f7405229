/*
 * Polls the server for live counts. On load the form subscribes to raw server messages, sends one
 * LOADSERVERSTATUS request at once and then another every 3000 ms. Replies arrive asynchronously;
 * only those whose first argument is SERVERSTATUS are used, and their named values fill the four
 * value labels.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;

namespace LiveSupport.Management
{
    /// <summary>
    /// The server's counts of agents, visitors, waiting visitors and sessions, asked for again
    /// every few seconds while the form is open.
    /// </summary>
    public class MonitorServerStatusForm : Form
    {
        /// <summary>
        /// Owns timer1, so disposing the form also disposes the timer and stops the polling.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Timer timer1;
        private Label labelAgents;
        private Label labelVisitors;
        private Label labelWaiting;
        private Label labelSessions;
        private Label valueAgents;
        private Label valueVisitors;
        private Label valueWaiting;
        private Label valueSessions;
        private Button buttonClose;

        public MonitorServerStatusForm()
        {
            InitializeComponent();
            Localizer.Instance.Register(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void MonitorServerStatusForm_Load(object sender, EventArgs e)
        {
            MyApp.AppClient.AttachChatEvent("RAWSTCMSG", AppClient_Event_Raw);
            // Detaching on Disposed covers both Close and direct disposal; otherwise the shared
            // client would keep calling into a dead form.
            Disposed += (s, args) => MyApp.AppClient.DetachChatEvent("RAWSTCMSG", AppClient_Event_Raw);
            // Asks at once, so the labels are not blank for the first three seconds.
            timer1_Tick(sender, e);
            timer1.Start();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            MyApp.AppClient.PushCTSMessage("LSAGENT_COMMAND", null, "LOADSERVERSTATUS");
        }

        private void AppClient_Event_Raw(string name, string type, object info1, object info2, object info3)
        {
            string[] args = info1 as string[];
            NameValueCollection props = info2 as NameValueCollection;
            // Every raw message reaches this handler, so anything but a SERVERSTATUS reply with
            // its properties is ignored.
            if (type != "LSAGENT_COMMAND" || args == null || args.Length == 0 || args[0] != "SERVERSTATUS" || props == null)
                return;
            // A missing key gives null, which shows as an empty label.
            valueAgents.Text = props["agents"];
            valueVisitors.Text = props["visitors"];
            valueWaiting.Text = props["waiting"];
            valueSessions.Text = props["sessions"];
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            timer1 = new Timer(components);
            labelAgents = new Label();
            labelVisitors = new Label();
            labelWaiting = new Label();
            labelSessions = new Label();
            valueAgents = new Label();
            valueVisitors = new Label();
            valueWaiting = new Label();
            valueSessions = new Label();
            buttonClose = new Button();
            SuspendLayout();
            timer1.Interval = 3000;
            timer1.Tick += new EventHandler(timer1_Tick);
            Label[] names = { labelAgents, labelVisitors, labelWaiting, labelSessions };
            Label[] values = { valueAgents, valueVisitors, valueWaiting, valueSessions };
            string[] texts = { "Online agents:", "Visitors:", "Waiting visitors:", "Chat sessions:" };
            for (int i = 0; i < names.Length; i++)
            {
                names[i].Location = new Point(12, 14 + i * 26);
                names[i].Size = new Size(130, 20);
                names[i].Text = texts[i];
                values[i].Location = new Point(150, 14 + i * 26);
                values[i].Size = new Size(80, 20);
                Controls.Add(names[i]);
                Controls.Add(values[i]);
            }
            // 
            // buttonClose
            // 
            buttonClose.DialogResult = DialogResult.Cancel;
            buttonClose.Location = new Point(157, 122);
            buttonClose.Name = "buttonClose";
            buttonClose.Size = new Size(75, 24);
            buttonClose.Text = "Close";
            // 
            // MonitorServerStatusForm
            // 
            CancelButton = buttonClose;
            ClientSize = new Size(244, 158);
            Controls.Add(buttonClose);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "MonitorServerStatusForm";
            ShowInTaskbar = false;
            Text = "Server Status";
            Load += new EventHandler(MonitorServerStatusForm_Load);
            ResumeLayout(false);
        }
    }
}
