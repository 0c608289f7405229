/*
 * Logs an agent in through two steps that must run in order. Login posts the form-encoded
 * credentials to the server and, only on success, stores the base address and the collected
 * cookies in MyApp. ConnectClient then builds the shared ChatClient from those two values and
 * waits for its CONNECTION event. The first event other than CONNECTING ends the wait: READY
 * closes the dialog, and anything else is written to labelError.
 */
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Windows.Forms;

namespace LiveSupport
{
    /// <summary>
    /// The login dialog: server address (ServerUrl of App.config), user name and password. OK
    /// posts them to Login.ashx, then connects MyApp.AppClient; the dialog closes with OK once the
    /// console is READY, so the main form's controls load with MyInfo and the visitors already
    /// there. A failure keeps the dialog open with the reason shown.
    /// </summary>
    public class LoginForm : Form
    {
        /// <summary>
        /// Shown for a 403 Forbidden answer; every other failure shows the exception's own message
        /// instead.
        /// </summary>
        public string LoginFailedMessage = "Wrong user name or password.";
        public string ConnectingMessage = "Connecting...";

        private Label labelServer;
        private TextBox textServer;
        private Label labelUser;
        private TextBox textUser;
        private Label labelPassword;
        private TextBox textPassword;
        private Label labelError;
        private Button buttonOK;
        private Button buttonCancel;

        public LoginForm()
        {
            InitializeComponent();
            Localizer.Instance.Register(this);
            // A missing ServerUrl key yields null here, which leaves the box empty.
            textServer.Text = ConfigurationManager.AppSettings["ServerUrl"];
        }

        /// <summary>
        /// Posts the user name and password to url's Login.ashx. True sets MyApp.BaseUrl (ending in
        /// '/') and MyApp.AppCookie; false shows why in the dialog.
        /// </summary>
        public bool Login(string url, string username, string password)
        {
            if (!url.EndsWith("/"))
                url += "/";
            labelError.Text = "";
            // A new container for each try, so cookies from a failed attempt never reach
            // MyApp.AppCookie.
            CookieContainer cookies = new CookieContainer();
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url + "Login.ashx");
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.CookieContainer = cookies;
                // UrlEncode keeps a password such as "a&b=c" as one field value.
                byte[] body = Encoding.UTF8.GetBytes("username=" + HttpUtility.UrlEncode(username) + "&password=" + HttpUtility.UrlEncode(password));
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
                // Any non-error status counts as success and the body is ignored; error statuses
                // surface as WebException.
                request.GetResponse().Close();
            }
            catch (WebException err)
            {
                // Response is null for network failures such as a refused connection, and then
                // only the message can be shown.
                HttpWebResponse response = err.Response as HttpWebResponse;
                if (response != null && response.StatusCode == HttpStatusCode.Forbidden)
                    labelError.Text = LoginFailedMessage;
                else
                    labelError.Text = err.Message;
                // An answer left open keeps its connection, and the next try would wait for it.
                if (response != null)
                    response.Close();
                return false;
            }
            catch (Exception err) when (err is UriFormatException || err is NotSupportedException)
            {
                labelError.Text = err.Message;
                return false;
            }
            // Set only after success, because ConnectClient builds its URL and cookies from these.
            MyApp.BaseUrl = url;
            MyApp.AppCookie = cookies;
            return true;
        }

        /// <summary>
        /// Creates MyApp.AppClient on the SupportAgent channel with the login's cookie and
        /// connects it. READY closes the dialog with OK; a failed connection shows its reason.
        /// </summary>
        public void ConnectClient()
        {
            labelError.Text = ConnectingMessage;
            // Blocks a second click from starting another client while this one connects;
            // AppClient_Connection enables it again.
            buttonOK.Enabled = false;
            MyApp.AppClient = new ChatClient(MyApp.BaseUrl + "ChatAjax.ashx", "SupportAgent");
            MyApp.AppClient.CookieContainer = MyApp.AppCookie;
            // Subscribed before Connect, so no event that Connect raises is missed.
            MyApp.AppClient.AttachChatEvent("CONNECTION", AppClient_Connection);
            MyApp.AppClient.Connect();
        }

        private void AppClient_Connection(string name, string type, object info1, object info2, object info3)
        {
            if (type == "CONNECTING")
                return;
            // Any type other than CONNECTING is final, so the handler detaches itself and later
            // connection changes leave the dialog alone.
            MyApp.AppClient.DetachChatEvent("CONNECTION", AppClient_Connection);
            buttonOK.Enabled = true;
            if (type == "READY")
            {
                // Setting DialogResult closes a modal dialog and returns OK to its caller.
                DialogResult = DialogResult.OK;
                return;
            }
            labelError.Text = type + " " + info1;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // The password is not trimmed because spaces may belong to it.
            if (Login(textServer.Text.Trim(), textUser.Text.Trim(), textPassword.Text))
            {
                ConnectClient();
            }
            else
            {
                textPassword.SelectAll();
                textPassword.Focus();
            }
        }

        private void InitializeComponent()
        {
            this.labelServer = new System.Windows.Forms.Label();
            this.textServer = new System.Windows.Forms.TextBox();
            this.labelUser = new System.Windows.Forms.Label();
            this.textUser = new System.Windows.Forms.TextBox();
            this.labelPassword = new System.Windows.Forms.Label();
            this.textPassword = new System.Windows.Forms.TextBox();
            this.labelError = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelServer
            // 
            this.labelServer.Location = new System.Drawing.Point(12, 15);
            this.labelServer.Name = "labelServer";
            this.labelServer.Size = new System.Drawing.Size(80, 20);
            this.labelServer.Text = "Server:";
            // 
            // textServer
            // 
            this.textServer.Location = new System.Drawing.Point(98, 12);
            this.textServer.Name = "textServer";
            this.textServer.Size = new System.Drawing.Size(230, 20);
            this.textServer.TabIndex = 0;
            // 
            // labelUser
            // 
            this.labelUser.Location = new System.Drawing.Point(12, 44);
            this.labelUser.Name = "labelUser";
            this.labelUser.Size = new System.Drawing.Size(80, 20);
            this.labelUser.Text = "User name:";
            // 
            // textUser
            // 
            this.textUser.Location = new System.Drawing.Point(98, 41);
            this.textUser.Name = "textUser";
            this.textUser.Size = new System.Drawing.Size(230, 20);
            this.textUser.TabIndex = 1;
            // 
            // labelPassword
            // 
            this.labelPassword.Location = new System.Drawing.Point(12, 73);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Size = new System.Drawing.Size(80, 20);
            this.labelPassword.Text = "Password:";
            // 
            // textPassword
            // 
            this.textPassword.Location = new System.Drawing.Point(98, 70);
            this.textPassword.Name = "textPassword";
            this.textPassword.PasswordChar = '*';
            this.textPassword.Size = new System.Drawing.Size(230, 20);
            this.textPassword.TabIndex = 2;
            // 
            // labelError
            // 
            this.labelError.ForeColor = System.Drawing.Color.Red;
            this.labelError.Location = new System.Drawing.Point(12, 98);
            this.labelError.Name = "labelError";
            this.labelError.Size = new System.Drawing.Size(316, 32);
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(172, 136);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 3;
            this.buttonOK.Text = "Login";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(253, 136);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "Cancel";
            // 
            // LoginForm
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(340, 171);
            this.Controls.Add(this.labelServer);
            this.Controls.Add(this.textServer);
            this.Controls.Add(this.labelUser);
            this.Controls.Add(this.textUser);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.textPassword);
            this.Controls.Add(this.labelError);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoginForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Live Support Console - Login";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
