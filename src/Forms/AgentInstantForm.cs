/*
 * Shows a whisper conversation between the current user and one other agent, with at most one
 * window per agent id. Open windows are kept in a static dictionary that ignores case.
 * ActiveAgentInstantForm brings an existing window forward or creates one. SetAgent registers the
 * new window, subscribes it to the application client's events and replays the messages already
 * received. Disposing the window unsubscribes it and removes its entry. Sending is disabled while
 * the current user appears offline or the agent cannot be found.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace LiveSupport.Forms
{
    public partial class AgentInstantForm : Form
    {
        ChatUser _agent;
        /// <summary>
        /// Keyed by agent UserId ignoring case; entries are added in SetAgent and removed when the
        /// form is disposed.
        /// </summary>
        static Dictionary<string, AgentInstantForm> _forms = new Dictionary<string, AgentInstantForm>(StringComparer.InvariantCultureIgnoreCase);

        public static void ActiveAgentInstantForm(ChatUser agent)
        {
            AgentInstantForm found;
            // An existing window may be hidden, so it is shown before being activated.
            if (_forms.TryGetValue(agent.UserId, out found))
            {
                found.Show();
                found.Activate();
                return;
            }

            found = new AgentInstantForm();
            found.SetAgent(agent);
            found.Activate();
        }

        public AgentInstantForm()
        {
            InitializeComponent();
            Localizer.Instance.Register(this);
        }
        /// <summary>
        /// Must run only once per agent: Dictionary.Add throws on a duplicate key, and
        /// ActiveAgentInstantForm checks the dictionary first. History is replayed after the event
        /// subscription.
        /// </summary>
        private void SetAgent(ChatUser agent)
        {
            this._agent = agent;
            this.Icon = System.Drawing.Icon.FromHandle(LiveSupport.Properties.Resources._32operator.GetHicon());
            this.Owner = MyApp.MainForm;
            this.Show();
            _forms.Add(_agent.UserId, this);
            MyApp.AppClient.AllEvent += new ChatEventHandler(AppClient_AllEvent);
            this.Disposed += (a, b) => { MyApp.AppClient.AllEvent -= new ChatEventHandler(AppClient_AllEvent); _forms.Remove(_agent.UserId); };
            UpdateUI();
            foreach(ChatMessage msg in MyApp.AppClient.Messages)
            {
                AddMessage(msg);
            }
        }

        void AppClient_AllEvent(string name, string type, object info1, object info2, object info3)
        {
            if (name == "MYINFO")
            {
                UpdateUI();
            }
            if (name == "USER")
            {
                ChatUser user = info1 as ChatUser;
                if (user != null)
                {
                    // A USER event for the same agent replaces the cached object, so the title and
                    // enabled state follow the newest status.
                    if (ChatClient.UserEquals(user, _agent))
                    {
                        _agent = user;
                        UpdateUI();
                    }
                }
            }
            if(name=="MESSAGE")
            {
                ChatMessage msg = info1 as ChatMessage;
                if (msg != null)
                {
                    AddMessage(msg);
                }
            }
        }

        /// <summary>
        /// The title combines the agent's display name and online status. Input is enabled only
        /// when the current user is visible and FindUser still returns the agent.
        /// </summary>
        void UpdateUI()
        {
            this.Text = _agent.DisplayName + " - " + _agent.OnlineStatus;

            if (MyApp.AppClient.MyInfo.AppearOffline || MyApp.AppClient.FindUser(_agent.UserId) == null)
            {
                textBox1.Enabled = false;
                buttonSend.Enabled = false;
            }
            else
            {
                textBox1.Enabled = true;
                buttonSend.Enabled = true;
            }
        }

        void AddMessage(ChatMessage msg)
        {
            // Only whispers with both ends known and the agent as sender or target are listed. For
            // example, a whisper from the current user to this agent is shown with the current
            // user's display name in the Sender column.
            if (!msg.Whisper) return;
            if (msg.Sender == null) return;
            if (msg.Target == null) return;
            if (!ChatClient.UserEquals(msg.Sender, _agent) && !ChatClient.UserEquals(msg.Target, _agent)) return;

            ListViewItem item = new ListViewItem();
            item.Text = msg.Sender.DisplayName;
            item.SubItems.Add(msg.Text);
            listView1.Items.Add(item);
            this.listView1.EnsureVisible(this.listView1.Items.Count - 1);
        }

        private void AgentInstantForm_Load(object sender, EventArgs e)
        {
        }

        private void buttonSend_Click(object sender, EventArgs e)
        {
            // Input is trimmed; an empty or all-space message sends nothing, and the box is
            // cleared before the whisper goes out.
            string msg = textBox1.Text.Trim();
            if (msg.Length == 0)
            {
                return;
            }
            textBox1.Text = "";
            textBox1.Focus();
            MyApp.AppClient.SendWhisperMessage(_agent.UserId, msg, null);
        }

        private void textBox1_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter sends the message the same way as the Send button.
            if (e.KeyCode == Keys.Return)
            {
                buttonSend_Click(sender, e);
            }
        }
    }
}
