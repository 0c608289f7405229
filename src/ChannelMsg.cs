using System;
using System.Drawing;
using System.Windows.Forms;
using LiveSupport.Controls;
using mshtml;

namespace LiveSupport
{
    /// <summary>
    /// One conversation: the channel's messages as lines ("time sender: text") over an HtmlBox
    /// where the agent writes; Enter or Send sends what was written to the channel.
    /// </summary>
    public class ChannelMsg : UserControl
    {
        private ChatClient _client;
        // True when the channel is a conversation this control opened: closing it disconnects.
        private bool _support;
        // What the view shows above the messages (the visitor's question).
        private string _header = "";

        /// <summary>Raised for each new message of the channel.</summary>
        public event EventHandler NewEvent;

        public ChannelMsg()
        {
            InitializeComponent();
            Localizer.Instance.Register(this);
            this.htmlBox1.HTMLEnterKeyPress += new EventHandler(htmlBox1_HTMLEnterKeyPress);
        }

        public ChatClient Client
        {
            get { return _client; }
        }

        /// <summary>The visitor's name, for the canned texts of this conversation.</summary>
        public string CannedUser { get; set; }

        /// <summary>
        /// Shows the client's messages. With support true the control owns the channel: it
        /// connects it when it is not connected and disconnects it when closed; the shared
        /// agents' channel (support false) is connected and kept by the main form.
        /// </summary>
        public void LoadChannel(ChatClient client, bool support)
        {
            _client = client;
            _support = support;
            _client.AllEvent += new ChatEventHandler(client_AllEvent);
            foreach (ChatMessage msg in _client.Messages)
            {
                AddLine(msg);
            }
            if (support && !_client.IsConnected())
            {
                _client.Connect();
            }
        }

        /// <summary>The older version's channels: NAME:locationid on the server of this console.</summary>
        public void LoadChannel(string name, int locationid)
        {
            ChatClient client = new ChatClient(MyApp.BaseUrl + "ChatAjax.ashx", name + ":" + locationid);
            client.CookieContainer = MyApp.AppCookie;
            LoadChannel(client, true);
        }

        /// <summary>Shows the visitor's question above the conversation.</summary>
        public void SetCustomer(ChatCustomer customer)
        {
            if (!string.IsNullOrEmpty(customer.Question))
            {
                _header = "<div><b>" + MyUtility.HtmlEncode(customer.DisplayName + ": " + customer.Question) + "</b></div>";
                AppendHtml(_header);
            }
        }

        /// <summary>Sends the text when enabled is "True" (the welcome message setting).</summary>
        public void SendMessage(string text, string enabled)
        {
            if (enabled == "True" && !string.IsNullOrEmpty(text))
            {
                _client.SendMessage(text);
            }
        }

        public void AddRightPanel(Control panel)
        {
            Splitter splitter = new Splitter();
            splitter.Dock = DockStyle.Right;
            panel.Dock = DockStyle.Right;
            this.Controls.Add(splitter);
            this.Controls.Add(panel);
        }

        public void AddButton(ToolStripItem item)
        {
            this.htmlBox1.AddButton(item);
        }

        private void Send()
        {
            string html = this.htmlBox1.HTMLContent;
            if (this.htmlBox1.TextContent.Trim().Length == 0 && html.IndexOf("<img", StringComparison.OrdinalIgnoreCase) < 0)
            {
                return;
            }
            _client.SendMessage(html);
            this.htmlBox1.HTMLContent = "";
        }

        void htmlBox1_HTMLEnterKeyPress(object sender, EventArgs e)
        {
            Send();
        }

        private void sendButton_Click(object sender, EventArgs e)
        {
            Send();
            this.htmlBox1.Focus();
        }

        void client_AllEvent(string name, string type, object info1, object info2, object info3)
        {
            if (name == "CONNECTION" && type == "CONNECTING")
            {
                // A new connection brings the channel's messages again.
                this.viewBox.Document.body.innerHTML = _header;
            }
            if (name == "MESSAGE")
            {
                AddLine((ChatMessage)info1);
                if (NewEvent != null)
                {
                    NewEvent(this, EventArgs.Empty);
                }
            }
        }

        private void AddLine(ChatMessage msg)
        {
            string sender = msg.Sender != null ? msg.Sender.DisplayName : "";
            if (msg.Whisper && msg.Target != null)
            {
                sender += " > " + msg.Target.DisplayName;
            }
            AppendHtml("<div>" + MyUtility.HtmlEncode(msg.Time.ToString("HH:mm:ss") + " " + sender + ": ") + msg.Text + "</div>");
        }

        // Adds to the end of the view's document and scrolls there.
        private void AppendHtml(string html)
        {
            IHTMLElement body = this.viewBox.Document.body;
            body.innerHTML += html;
            IHTMLTxtRange range = (IHTMLTxtRange)((HTMLElement)body).createTextRange();
            range.collapse(false);
            range.select();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _client != null)
            {
                _client.AllEvent -= new ChatEventHandler(client_AllEvent);
                if (_support)
                {
                    _client.Disconnect(true);
                }
                _client = null;
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.viewBox = new HtmlControl();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.inputPanel = new System.Windows.Forms.Panel();
            this.htmlBox1 = new LiveSupport.HtmlBox();
            this.sendButton = new System.Windows.Forms.Button();
            this.inputPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // viewBox
            // 
            this.viewBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.viewBox.Name = "viewBox";
            this.viewBox.TabIndex = 2;
            // 
            // splitter1
            // 
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splitter1.Name = "splitter1";
            // 
            // inputPanel
            // 
            this.inputPanel.Controls.Add(this.htmlBox1);
            this.inputPanel.Controls.Add(this.sendButton);
            this.inputPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.inputPanel.Name = "inputPanel";
            this.inputPanel.Size = new System.Drawing.Size(500, 130);
            this.inputPanel.TabIndex = 0;
            // 
            // htmlBox1
            // 
            this.htmlBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.htmlBox1.Name = "htmlBox1";
            this.htmlBox1.TabIndex = 0;
            // 
            // sendButton
            // 
            this.sendButton.Dock = System.Windows.Forms.DockStyle.Right;
            this.sendButton.Name = "sendButton";
            this.sendButton.Size = new System.Drawing.Size(60, 130);
            this.sendButton.TabIndex = 1;
            this.sendButton.Text = "Send";
            this.sendButton.UseVisualStyleBackColor = true;
            this.sendButton.Click += new System.EventHandler(this.sendButton_Click);
            // 
            // ChannelMsg
            // 
            this.Controls.Add(this.viewBox);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.inputPanel);
            this.Name = "ChannelMsg";
            this.Size = new System.Drawing.Size(500, 400);
            this.inputPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private HtmlControl viewBox;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.Panel inputPanel;
        private HtmlBox htmlBox1;
        private System.Windows.Forms.Button sendButton;
    }
}
