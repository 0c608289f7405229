/*
 * Edits the agent's private properties through a form whose inputs are named after the property
 * keys. InitializeComponent builds the General tab's controls and, through InitializeRuleGroup,
 * one group per rule prefix, adding every input to _inputs as it goes. OptionsForm_Load copies
 * each stored value into its input, and buttonOK_Click turns each input back into a string and
 * sends only the ones that differ. Both loops rely on _inputs being filled in the constructor,
 * before Load fires.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;

namespace LiveSupport
{
    /// <summary>
    /// The agent's options, kept on the server as the agent's private properties: each input is
    /// named after its property. Check boxes store "True" or "False"; the seconds boxes store a
    /// number, where 0 turns the wait rule off.
    /// </summary>
    public class OptionsForm : Form
    {
        private TabControl tabControl1;
        private TabPage tabGeneral;
        private TabPage tabQueue;
        private CheckBox checkWelcomeMessage;
        private TextBox textWelcomeMessageText;
        private CheckBox checkAutoReconnect;
        private GroupBox groupAutoAccept;
        private GroupBox groupAutoInvite;
        private Button buttonOK;
        private Button buttonCancel;
        /// <summary>
        /// Every control whose Name is a property key. Labels, groups and buttons stay out of this
        /// list, so they are never loaded or saved.
        /// </summary>
        private List<Control> _inputs = new List<Control>();

        public OptionsForm()
        {
            InitializeComponent();
            Localizer.Instance.Register(this);
        }

        public void SetTabPageIndex(string name)
        {
            // TabPages[name] looks a page up by its Name, which is "general" or "queue" here, not
            // by its caption.
            tabControl1.SelectedTab = tabControl1.TabPages[name];
        }

        private void OptionsForm_Load(object sender, EventArgs e)
        {
            NameValueCollection props = MyApp.AppClient.MyInfo.PrivateProperties;
            foreach (Control input in _inputs)
            {
                string value = props[input.Name];
                if (input is CheckBox)
                    ((CheckBox)input).Checked = value == "True";
                else if (input is NumericUpDown)
                {
                    // A missing or non-numeric value leaves seconds at 0. The clamp keeps Value
                    // within 0..Maximum, since NumericUpDown throws outside its range: "5000"
                    // shows 3600 and "-3" shows 0.
                    int seconds;
                    int.TryParse(value, out seconds);
                    ((NumericUpDown)input).Value = Math.Max(0, Math.Min(seconds, (int)((NumericUpDown)input).Maximum));
                }
                else
                    input.Text = value ?? "";
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            NameValueCollection props = MyApp.AppClient.MyInfo.PrivateProperties;
            // A property that was never stored compares as "", so an input left empty sends
            // nothing.
            foreach (Control input in _inputs)
            {
                string value = input.Text;
                // These strings are the forms Load reads back: "True" or "False" for check boxes,
                // and a whole number such as "30" for the seconds box.
                if (input is CheckBox)
                    value = ((CheckBox)input).Checked ? "True" : "False";
                else if (input is NumericUpDown)
                    value = ((NumericUpDown)input).Value.ToString("0");
                // Only changes go to the server.
                if (value != (props[input.Name] ?? ""))
                    MyApp.AppClient.SetPrivateProperty(input.Name, value);
            }
        }

        /// <summary>
        /// Fills one rule's group: name and keyword boxes, the wait in seconds and two limits.
        /// </summary>
        private void InitializeRuleGroup(GroupBox group, string prefix)
        {
            // names and texts pair up by index. Indices 0 to 2 get text boxes and index 3 gets the
            // seconds box, each row 26 pixels lower, so the check boxes at y 128 fall below the
            // last row.
            string[] names = { "Usernames", "UrlKeywords", "RefKeywords", "Seconds" };
            string[] texts = { "Visitor names:", "Page keywords:", "Referrer keywords:", "After waiting (seconds):" };
            for (int i = 0; i < names.Length; i++)
            {
                Label label = new Label();
                label.Location = new Point(10, 22 + i * 26);
                label.Name = "label" + prefix + names[i];
                label.Size = new Size(140, 20);
                label.Text = texts[i];
                Control input = i < 3 ? (Control)new TextBox() : new NumericUpDown();
                if (input is NumericUpDown)
                    ((NumericUpDown)input).Maximum = 3600;
                input.Location = new Point(150, 20 + i * 26);
                // The input's name is the property key; for example, prefix "AutoAccept" gives
                // "AutoAcceptSeconds". The label gets a "label" prefix and is not added to
                // _inputs.
                input.Name = prefix + names[i];
                input.Size = new Size(i < 3 ? 250 : 80, 20);
                group.Controls.Add(label);
                group.Controls.Add(input);
                _inputs.Add(input);
            }
            CheckBox online = new CheckBox();
            online.Location = new Point(10, 128);
            online.Name = prefix + "OnlineReady";
            online.Size = new Size(215, 20);
            online.Text = "Only when my status is Ready";
            CheckBox registered = new CheckBox();
            registered.Location = new Point(230, 128);
            registered.Name = prefix + "Registered";
            registered.Size = new Size(180, 20);
            registered.Text = "Registered visitors only";
            group.Controls.Add(online);
            group.Controls.Add(registered);
            _inputs.Add(online);
            _inputs.Add(registered);
        }

        private void InitializeComponent()
        {
            tabControl1 = new TabControl();
            tabGeneral = new TabPage();
            tabQueue = new TabPage();
            checkWelcomeMessage = new CheckBox();
            textWelcomeMessageText = new TextBox();
            checkAutoReconnect = new CheckBox();
            groupAutoAccept = new GroupBox();
            groupAutoInvite = new GroupBox();
            buttonOK = new Button();
            buttonCancel = new Button();
            tabControl1.SuspendLayout();
            tabGeneral.SuspendLayout();
            tabQueue.SuspendLayout();
            SuspendLayout();
            // 
            // tabControl1
            // 
            tabControl1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tabControl1.Controls.Add(tabGeneral);
            tabControl1.Controls.Add(tabQueue);
            tabControl1.Location = new Point(8, 8);
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new Size(440, 380);
            // 
            // tabGeneral
            // 
            tabGeneral.Controls.Add(checkWelcomeMessage);
            tabGeneral.Controls.Add(textWelcomeMessageText);
            tabGeneral.Controls.Add(checkAutoReconnect);
            tabGeneral.Name = "general";
            tabGeneral.Padding = new Padding(3);
            tabGeneral.Text = "General";
            _inputs.AddRange(new Control[] { checkWelcomeMessage, textWelcomeMessageText, checkAutoReconnect });
            // 
            // checkWelcomeMessage
            // 
            checkWelcomeMessage.Location = new Point(10, 12);
            checkWelcomeMessage.Name = "WelcomeMessage";
            checkWelcomeMessage.Size = new Size(400, 20);
            checkWelcomeMessage.Text = "Send a welcome message when a chat starts:";
            // 
            // textWelcomeMessageText
            // 
            textWelcomeMessageText.Location = new Point(28, 36);
            textWelcomeMessageText.Multiline = true;
            textWelcomeMessageText.Name = "WelcomeMessageText";
            textWelcomeMessageText.Size = new Size(390, 80);
            // 
            // checkAutoReconnect
            // 
            checkAutoReconnect.Location = new Point(10, 128);
            checkAutoReconnect.Name = "AutoReconnect";
            checkAutoReconnect.Size = new Size(400, 20);
            checkAutoReconnect.Text = "Reconnect without asking when the connection is lost";
            // 
            // tabQueue
            // 
            tabQueue.Controls.Add(groupAutoAccept);
            tabQueue.Controls.Add(groupAutoInvite);
            tabQueue.Name = "queue";
            tabQueue.Padding = new Padding(3);
            tabQueue.Text = "Queue";
            // 
            // groupAutoAccept
            // 
            groupAutoAccept.Location = new Point(6, 6);
            groupAutoAccept.Name = "groupAutoAccept";
            groupAutoAccept.Size = new Size(420, 160);
            groupAutoAccept.Text = "Accept waiting visitors automatically";
            InitializeRuleGroup(groupAutoAccept, "AutoAccept");
            // 
            // groupAutoInvite
            // 
            groupAutoInvite.Location = new Point(6, 176);
            groupAutoInvite.Name = "groupAutoInvite";
            groupAutoInvite.Size = new Size(420, 160);
            groupAutoInvite.Text = "Invite browsing visitors automatically";
            InitializeRuleGroup(groupAutoInvite, "AutoInvite");
            // 
            // buttonOK
            // 
            buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonOK.DialogResult = DialogResult.OK;
            buttonOK.Location = new Point(292, 396);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new Size(75, 24);
            buttonOK.Text = "OK";
            buttonOK.Click += new EventHandler(buttonOK_Click);
            // 
            // buttonCancel
            // 
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new Point(373, 396);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(75, 24);
            buttonCancel.Text = "Cancel";
            // 
            // OptionsForm
            // 
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            ClientSize = new Size(456, 430);
            Controls.Add(tabControl1);
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "OptionsForm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Options";
            Load += new EventHandler(OptionsForm_Load);
            tabControl1.ResumeLayout(false);
            tabGeneral.ResumeLayout(false);
            tabGeneral.PerformLayout();
            tabQueue.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
