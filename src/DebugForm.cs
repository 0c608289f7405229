/*
 * Subscribes to the client's AllEvent on construction and unsubscribes when disposed, appending
 * each event, with its arguments turned to text by Describe, to a read-only, non-wrapping text
 * box.
 */
using System;
using System.Collections.Specialized;
using System.Windows.Forms;

namespace LiveSupport
{
    /// <summary>
    /// Logs every event of MyApp.AppClient, one line each: time, name, type and the infos.
    /// </summary>
    public class DebugForm : Form
    {
        private TextBox textLog;

        public DebugForm()
        {
            InitializeComponent();
            Localizer.Instance.Register(this);
            MyApp.AppClient.AllEvent += new ChatEventHandler(AppClient_AllEvent);
            // Removing the handler on Disposed stops the client from calling into a disposed form;
            // the new delegate matches the added one because both wrap the same method and target.
            this.Disposed += (a, b) => MyApp.AppClient.AllEvent -= new ChatEventHandler(AppClient_AllEvent);
        }

        private void AppClient_AllEvent(string name, string type, object info1, object info2, object info3)
        {
            textLog.AppendText(DateTime.Now.ToString("HH:mm:ss") + " " + name + " " + type + " "
                + Describe(info1) + " " + Describe(info2) + " " + Describe(info3) + "\r\n");
        }

        /// <summary>
        /// Turns one event argument into text: null gives "-", a string array {"a","b"} gives "[a,
        /// b]", a NameValueCollection with x=1 and y=2 gives "{x=1;y=2;}", and anything else its
        /// ToString.
        /// </summary>
        private static string Describe(object info)
        {
            if (info == null)
                return "-";
            string[] args = info as string[];
            if (args != null)
                return "[" + String.Join(", ", args) + "]";
            NameValueCollection props = info as NameValueCollection;
            if (props != null)
            {
                string s = "";
                foreach (string key in props.AllKeys)
                    s += key + "=" + props[key] + ";";
                return "{" + s + "}";
            }
            return info.ToString();
        }

        private void InitializeComponent()
        {
            this.textLog = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // textLog
            // 
            this.textLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textLog.Multiline = true;
            this.textLog.Name = "textLog";
            this.textLog.ReadOnly = true;
            this.textLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textLog.WordWrap = false;
            // 
            // DebugForm
            // 
            this.ClientSize = new System.Drawing.Size(640, 400);
            this.Controls.Add(this.textLog);
            this.Name = "DebugForm";
            this.Text = "Debug";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
