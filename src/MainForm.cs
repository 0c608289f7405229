/*
 * Lays out the console's four panes in nested split containers and publishes itself and its notify
 * list through MyApp. MyApp.MainForm is set before InitializeComponent, so it already refers to
 * this form while the child controls are built. ConfirmProvider can only be set afterwards, once
 * myNotifyList1 exists. On close, the form disconnects the shared client and then closes every
 * other open form.
 */
using System;
using System.Windows.Forms;
using CuteSoft.Chat.WinClient;
using LiveSupport.Controls;

namespace LiveSupport
{
    /// <summary>
    /// The console window: the menu on top, the agents over the visitor queue on the left, the
    /// conversations over the notices on the right. It works on MyApp.AppClient, which the login
    /// dialog connected, and disconnects it when closed.
    /// </summary>
    public class MainForm : Form
    {
        private MyMainMenu myMainMenu1;
        private SplitContainer splitMain;
        private SplitContainer splitLeft;
        private SplitContainer splitRight;
        private MyAgentTree myAgentTree1;
        private MyVisitorQueue myVisitorQueue1;
        private MyChatTabGroup myChatTabGroup1;
        private MyNotifyList myNotifyList1;

        public MainForm()
        {
            MyApp.MainForm = this;
            InitializeComponent();
            Localizer.Instance.Register(this);
            MyApp.ConfirmProvider = myNotifyList1;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (MyApp.AppClient.IsConnected())
            {
                MyApp.AppClient.Disconnect(true);
            }
            // Windows opened from this one work on this client, so they go with it.
            Form[] forms = new Form[Application.OpenForms.Count];
            ((System.Collections.ICollection)Application.OpenForms).CopyTo(forms, 0);
            // Loops over a copy because each Close removes a form from Application.OpenForms, and
            // changing a collection during enumeration throws; this form is skipped since it is
            // already closing.
            foreach (Form form in forms)
            {
                if (form != this)
                    form.Close();
            }
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Closes the console, which disconnects it; Program then exits, or shows the login
        /// dialog again when MyApp.Logoff is set.
        /// </summary>
        public void CloseAndExit()
        {
            Close();
        }

        /// <summary>
        /// Opens a conversation window of the older version on one visitor's location.
        /// </summary>
        public void ShowCustomer(SupportCustomer customer, int locationid)
        {
            // Each call opens a separate window, unlike the forms kept by MyApp.ShowSingletonForm.
            CustomerForm form = new CustomerForm();
            form.LoadForCustomer(customer, locationid);
            form.Show();
        }

        private void InitializeComponent()
        {
            this.myMainMenu1 = new LiveSupport.Controls.MyMainMenu();
            this.splitMain = new System.Windows.Forms.SplitContainer();
            this.splitLeft = new System.Windows.Forms.SplitContainer();
            this.splitRight = new System.Windows.Forms.SplitContainer();
            this.myAgentTree1 = new LiveSupport.Controls.MyAgentTree();
            this.myVisitorQueue1 = new LiveSupport.Controls.MyVisitorQueue();
            this.myChatTabGroup1 = new LiveSupport.Controls.MyChatTabGroup();
            this.myNotifyList1 = new LiveSupport.Controls.MyNotifyList();
            this.splitMain.Panel1.SuspendLayout();
            this.splitMain.Panel2.SuspendLayout();
            this.splitMain.SuspendLayout();
            this.splitLeft.Panel1.SuspendLayout();
            this.splitLeft.Panel2.SuspendLayout();
            this.splitLeft.SuspendLayout();
            this.splitRight.Panel1.SuspendLayout();
            this.splitRight.Panel2.SuspendLayout();
            this.splitRight.SuspendLayout();
            this.SuspendLayout();
            // 
            // myMainMenu1
            // 
            this.myMainMenu1.Name = "myMainMenu1";
            // 
            // splitMain
            // 
            this.splitMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitMain.Name = "splitMain";
            this.splitMain.Panel1.Controls.Add(this.splitLeft);
            this.splitMain.Panel2.Controls.Add(this.splitRight);
            this.splitMain.Size = new System.Drawing.Size(1000, 660);
            this.splitMain.SplitterDistance = 300;
            // 
            // splitLeft
            // 
            this.splitLeft.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitLeft.Name = "splitLeft";
            this.splitLeft.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitLeft.Panel1.Controls.Add(this.myAgentTree1);
            this.splitLeft.Panel2.Controls.Add(this.myVisitorQueue1);
            this.splitLeft.Size = new System.Drawing.Size(300, 660);
            this.splitLeft.SplitterDistance = 340;
            // 
            // splitRight
            // 
            this.splitRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitRight.Name = "splitRight";
            this.splitRight.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitRight.Panel1.Controls.Add(this.myChatTabGroup1);
            this.splitRight.Panel2.Controls.Add(this.myNotifyList1);
            this.splitRight.Size = new System.Drawing.Size(696, 660);
            this.splitRight.SplitterDistance = 470;
            // 
            // myAgentTree1
            // 
            this.myAgentTree1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.myAgentTree1.Name = "myAgentTree1";
            // 
            // myVisitorQueue1
            // 
            this.myVisitorQueue1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.myVisitorQueue1.Name = "myVisitorQueue1";
            // 
            // myChatTabGroup1
            // 
            this.myChatTabGroup1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.myChatTabGroup1.Name = "myChatTabGroup1";
            // 
            // myNotifyList1
            // 
            this.myNotifyList1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.myNotifyList1.Name = "myNotifyList1";
            // 
            // MainForm
            // 
            this.ClientSize = new System.Drawing.Size(1000, 700);
            this.Controls.Add(this.splitMain);
            this.Controls.Add(this.myMainMenu1);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Live Support Console";
            this.splitMain.Panel1.ResumeLayout(false);
            this.splitMain.Panel2.ResumeLayout(false);
            this.splitMain.ResumeLayout(false);
            this.splitLeft.Panel1.ResumeLayout(false);
            this.splitLeft.Panel2.ResumeLayout(false);
            this.splitLeft.ResumeLayout(false);
            this.splitRight.Panel1.ResumeLayout(false);
            this.splitRight.Panel2.ResumeLayout(false);
            this.splitRight.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
