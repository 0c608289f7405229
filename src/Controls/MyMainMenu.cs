/*
 * A user control that docks a main menu bar and a status toolbar at the edge of its parent, and
 * routes each menu click to the shared MyApp services (AppClient, MainForm, ChatTabGroup) or to a
 * form it opens. On Load it subscribes to the client's MYINFO and CONNECTION chat events, and each
 * such event runs UpdateMyInfoUI. That method turns the agent's status into the toolbar button's
 * text and icon, and shows the toolbar with its warning only while the agent is not both connected
 * and Ready. Status changes go out through SetOnlineStatus; the displayed status changes only when
 * UpdateMyInfoUI runs again.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace LiveSupport.Controls
{
    /// <summary>
    /// Rendered as a menu strip on top, with a toolbar below it that can be hidden, both following
    /// the control's own Dock edge.
    /// </summary>
    public class MyMainMenu : UserControl
    {
        private IContainer components;
        private MenuStrip menuStrip1;
        private ToolStrip toolStrip1;
        private ToolStripMenuItem consoleToolStripMenuItem;
        private ToolStripMenuItem connectToolStripMenuItem;
        private ToolStripMenuItem disconnectToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem debugToolStripMenuItem;
        private ToolStripMenuItem showDebugFormToolStripMenuItem;
        private ToolStripMenuItem showAppClientToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private ToolStripMenuItem toolsToolStripMenuItem;
        private ToolStripMenuItem viewVisitorsToolStripMenuItem;
        private ToolStripMenuItem viewSessionsToolStripMenuItem;
        private ToolStripMenuItem viewFeedbacksToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem2;
        private ToolStripMenuItem logOffToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem3;
        private ToolStripMenuItem optionsToolStripMenuItem;
        private ToolStripMenuItem manageToolStripMenuItem;
        /// <summary>
        /// Toolbar drop-down whose Text and Image are overwritten by UpdateMyInfoUI to show the
        /// current status.
        /// </summary>
        private ToolStripDropDownButton mystatusToolStripMenuItem;
        /// <summary>
        /// The images of these four items double as the status icons copied onto
        /// mystatusToolStripMenuItem, so changing an image here also changes the icon for that
        /// status.
        /// </summary>
        private ToolStripMenuItem readyToolStripMenuItem;
        private ToolStripMenuItem awayToolStripMenuItem;
        private ToolStripMenuItem busyToolStripMenuItem;
        private ToolStripMenuItem appearOfflineToolStripMenuItem;
        private Label label1;
        private ToolStripMenuItem organizeCannedUrlsToolStripMenuItem;
        private ToolStripMenuItem organizeCannedImagesToolStripMenuItem;
        private ToolStripMenuItem organizeCannedMessagesToolStripMenuItem;
        private ToolStripMenuItem sendAnnouncementToolStripMenuItem;
        private ToolStripMenuItem monitorServerStatusToolStripMenuItem;
        private ToolStripMenuItem generateResourcesToolStripMenuItem;
        private ToolStripMenuItem findSessionsToolStripMenuItem;
        private ToolStripLabel toolStripLabel1;
        private ToolStripMenuItem statusToolStripMenuItem;
        /// <summary>
        /// Second set of status items under the Status menu; their handlers send the same status
        /// strings as the toolbar items.
        /// </summary>
        private ToolStripMenuItem readyToolStripMenuItem1;
        private ToolStripMenuItem awayToolStripMenuItem1;
        private ToolStripMenuItem busyToolStripMenuItem1;
        private ToolStripMenuItem appearOfflineToolStripMenuItem1;
        private ToolStripMenuItem showAgentsChatToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem4;

        /// <summary>
        /// Dock is set through base rather than the overridden property, because the override also
        /// writes to menuStrip1 and toolStrip1, which are still null until InitializeComponent
        /// creates them.
        /// </summary>
        public MyMainMenu()
        {
            base.Dock = DockStyle.Top;
            AutoSize = true;
            InitializeComponent();
            // The toolbar starts hidden and stays so until UpdateMyInfoUI decides it should show.
            toolStrip1.Visible = false;
            Localizer.Instance.Register(this);
        }

        [DefaultValue(true)]
        public override bool AutoSize
        {
            get { return base.AutoSize; }
            set { base.AutoSize = value; }
        }

        /// <summary>
        /// Only the four edges are accepted; Fill and None fall through the switch and leave Dock
        /// unchanged.
        /// </summary>
        [DefaultValue(DockStyle.Top)]
        public override DockStyle Dock
        {
            get { return base.Dock; }
            set
            {
                switch (value)
                {
                    case DockStyle.Top:
                    case DockStyle.Bottom:
                    case DockStyle.Left:
                    case DockStyle.Right:
                        // The control and both strips get the same edge so the strips stay laid
                        // out along the side the control is docked to.
                        base.Dock = value;
                        menuStrip1.Dock = value;
                        toolStrip1.Dock = value;
                        break;
                }
            }
        }

        /// <summary>
        /// Runs once when the control loads, which happens after the constructor and after
        /// MyApp.AppClient is reachable.
        /// </summary>
        private void MyMainMenu_Load(object sender, EventArgs e)
        {
            // In the designer the client and menu state do not apply, so no handlers are attached
            // and nothing is hidden.
            if (MyUtility.IsDesignMode(this))
                return;

            // The Debug menu is hidden at run time; its items are only reachable if something
            // makes it visible again.
            debugToolStripMenuItem.Visible = false;

            // With no agent info yet, Manage stays hidden; UpdateMyInfoUI sets it again once
            // MYINFO arrives.
            if (MyApp.AppClient.MyInfo == null)
                manageToolStripMenuItem.Visible = false;
            else
                manageToolStripMenuItem.Visible = MyApp.AppClient.MyInfo.IsAdmin;

            MyApp.AppClient.AttachChatEvent("MYINFO", new ChatEventHandler(AppClient_AllEvent));
            MyApp.AppClient.AttachChatEvent("CONNECTION", new ChatEventHandler(AppClient_AllEvent));
            // The subscriptions are removed when the control is disposed, so the client does not
            // keep calling into a disposed control.
            Disposed += (s, args) =>
            {
                MyApp.AppClient.DetachChatEvent("MYINFO", new ChatEventHandler(AppClient_AllEvent));
                MyApp.AppClient.DetachChatEvent("CONNECTION", new ChatEventHandler(AppClient_AllEvent));
            };

            // Runs once now so the UI matches the current state without waiting for the first
            // event.
            UpdateMyInfoUI();
        }

        /// <summary>
        /// Works out the status text and icon, then decides whether the toolbar is shown; for
        /// example OnlineStatus "BUSY" while connected gives "Busy" with the busy icon and a
        /// visible toolbar, while "ONLINE" while connected gives "Ready" and hides it.
        /// </summary>
        private void UpdateMyInfoUI()
        {
            bool isReady = false;
            if (MyApp.AppClient.MyInfo != null)
            {
                manageToolStripMenuItem.Visible = MyApp.AppClient.MyInfo.IsAdmin;
                string statusText = MyApp.AppClient.MyInfo.OnlineStatus;
                // The away icon is the fallback, so a status string not matched below is shown as
                // raw text with the away icon.
                Image statusImage = awayToolStripMenuItem.Image;
                // AppearOffline wins over OnlineStatus, and the agent counts as not ready even if
                // OnlineStatus is ONLINE.
                if (MyApp.AppClient.MyInfo.AppearOffline)
                {
                    statusText = "Appear Offline";
                    statusImage = appearOfflineToolStripMenuItem.Image;
                }
                else
                {
                    // These are separate ifs rather than else-ifs; once "ONLINE" is rewritten to
                    // "Ready" the later comparisons no longer match, so at most one branch runs.
                    if (statusText == "ONLINE")
                    {
                        statusText = "Ready";
                        isReady = true;
                        statusImage = readyToolStripMenuItem.Image;
                    }
                    if (statusText == "AWAY")
                    {
                        statusText = "Away";
                        statusImage = awayToolStripMenuItem.Image;
                    }
                    if (statusText == "BUSY")
                    {
                        statusText = "Busy";
                        statusImage = busyToolStripMenuItem.Image;
                    }
                }
                mystatusToolStripMenuItem.Text = statusText;
                mystatusToolStripMenuItem.Image = statusImage;
            }
            // A lost connection overrides a Ready status, so the toolbar shows whenever the client
            // is disconnected, including when MyInfo is null.
            if (!MyApp.AppClient.IsConnected())
                isReady = false;
            toolStrip1.Visible = !isReady;
        }

        /// <summary>
        /// Both subscribed event names lead to the same refresh; any other name is ignored.
        /// </summary>
        private void AppClient_AllEvent(string name, string type, object info1, object info2, object info3)
        {
            if (name == "MYINFO")
                UpdateMyInfoUI();
            if (name == "CONNECTION")
                UpdateMyInfoUI();
        }

        /// <summary>
        /// Connect and Disconnect are enabled on each opening of the menu from the live connection
        /// state, so exactly one of them is enabled.
        /// </summary>
        private void consoleToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            connectToolStripMenuItem.Enabled = !MyApp.AppClient.IsConnected();
            disconnectToolStripMenuItem.Enabled = MyApp.AppClient.IsConnected();
        }

        private void connectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MyApp.AppClient.Connect();
        }

        private void disconnectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MyApp.AppClient.Disconnect(true);
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MyApp.MainForm.CloseAndExit();
        }

        private void showDebugFormToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MyApp.ShowDebugForm();
        }

        private void showAppClientToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MyApp.ShowPropertyGrid("AppClient", MyApp.AppClient);
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (AboutForm form = new AboutForm())
            {
                form.ShowDialog(this);
            }
        }

        private void viewVisitorsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MyApp.ShowSingletonForm<LiveSupport.Forms.VisitorsForm>();
        }

        private void viewSessionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The same singleton sessions form serves this item in agent mode and Find Chat
            // Records in admin mode; the mode is reapplied on each click.
            MyApp.ShowSingletonForm<LiveSupport.Forms.SessionsForm>().SetAgentMode();
        }

        private void viewFeedbacksToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MyApp.ShowSingletonForm<LiveSupport.Forms.FeedbacksForm>();
        }

        /// <summary>
        /// The log-off flag is set before CloseAndExit so it is already in place while the close
        /// and exit run.
        /// </summary>
        private void logOffToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MyApp.Logoff = true;
            MyApp.MainForm.CloseAndExit();
        }

        private void optionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (OptionsForm form = new OptionsForm())
            {
                form.ShowDialog(this);
            }
        }

        /// <summary>
        /// The displayed status is not changed here; it follows only when UpdateMyInfoUI runs on a
        /// MYINFO or CONNECTION event.
        /// </summary>
        private void readyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MyApp.AppClient.SetOnlineStatus("ONLINE");
        }

        private void awayToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MyApp.AppClient.SetOnlineStatus("AWAY");
        }

        private void busyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MyApp.AppClient.SetOnlineStatus("BUSY");
        }

        /// <summary>
        /// Appear Offline is sent as its own status string, "AppearOffline", alongside ONLINE, AWAY
        /// and BUSY.
        /// </summary>
        private void appearOfflineToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MyApp.AppClient.SetOnlineStatus("AppearOffline");
        }

        /// <summary>
        /// The item text is recomputed on each opening so it names the action a click will take.
        /// </summary>
        private void toolsToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            if (MyApp.ChatTabGroup.HasAgentsChat())
                showAgentsChatToolStripMenuItem.Text = "Hide Agents Chat";
            else
                showAgentsChatToolStripMenuItem.Text = "Show Agents Chat";
        }

        /// <summary>
        /// Toggles the agents chat from its current state: close it if present, otherwise open it.
        /// </summary>
        private void showAgentsChatToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (MyApp.ChatTabGroup.HasAgentsChat())
                MyApp.ChatTabGroup.CloseAgentsChat();
            else
                MyApp.ChatTabGroup.OpenAgentsChat();
        }

        private void organizeCannedUrlsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            UrlsForm.ShowConfig(this);
        }

        private void organizeCannedImagesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ImagesForm.ShowConfig(this);
        }

        private void organizeCannedMessagesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SnippetsForm.ShowConfig(this);
        }

        private void sendAnnouncementToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Each management dialog is created per click, shown modally centred on its parent,
            // and disposed when closed.
            using (LiveSupport.Management.SendAnnouncementForm form = new LiveSupport.Management.SendAnnouncementForm())
            {
                form.StartPosition = FormStartPosition.CenterParent;
                form.ShowDialog(this);
            }
        }

        private void monitorServerStatusToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (LiveSupport.Management.MonitorServerStatusForm form = new LiveSupport.Management.MonitorServerStatusForm())
            {
                form.StartPosition = FormStartPosition.CenterParent;
                form.ShowDialog(this);
            }
        }

        private void generateResourcesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (LiveSupport.Forms.ResourceGenerator form = new LiveSupport.Forms.ResourceGenerator())
            {
                form.StartPosition = FormStartPosition.CenterParent;
                form.ShowDialog(this);
            }
        }

        private void findSessionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MyApp.ShowSingletonForm<LiveSupport.Forms.SessionsForm>().SetAdminMode();
        }

        /// <summary>
        /// These handlers mirror the toolbar drop-down handlers above, sending the same status
        /// strings from the Status menu.
        /// </summary>
        private void readyToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            MyApp.AppClient.SetOnlineStatus("ONLINE");
        }

        private void awayToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            MyApp.AppClient.SetOnlineStatus("AWAY");
        }

        private void busyToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            MyApp.AppClient.SetOnlineStatus("BUSY");
        }

        private void appearOfflineToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            MyApp.AppClient.SetOnlineStatus("AppearOffline");
        }

        /// <summary>
        /// Releases the designer component container if one was created, then lets the base class
        /// dispose the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the menu strip with Console, Status, Manage, Tools, Help and Debug menus, the
        /// toolbar with a warning label and the status drop-down, and a hidden label carrying the
        /// same warning text, and wires every item's Click or DropDownOpening handler. Layout is
        /// suspended while items are added and resumed at the end, so the strips are measured once.
        /// </summary>
        private void InitializeComponent()
        {
            menuStrip1 = new MenuStrip();
            consoleToolStripMenuItem = new ToolStripMenuItem();
            connectToolStripMenuItem = new ToolStripMenuItem();
            disconnectToolStripMenuItem = new ToolStripMenuItem();
            toolStripMenuItem2 = new ToolStripSeparator();
            logOffToolStripMenuItem = new ToolStripMenuItem();
            toolStripMenuItem1 = new ToolStripSeparator();
            exitToolStripMenuItem = new ToolStripMenuItem();
            statusToolStripMenuItem = new ToolStripMenuItem();
            readyToolStripMenuItem1 = new ToolStripMenuItem();
            awayToolStripMenuItem1 = new ToolStripMenuItem();
            busyToolStripMenuItem1 = new ToolStripMenuItem();
            appearOfflineToolStripMenuItem1 = new ToolStripMenuItem();
            manageToolStripMenuItem = new ToolStripMenuItem();
            sendAnnouncementToolStripMenuItem = new ToolStripMenuItem();
            monitorServerStatusToolStripMenuItem = new ToolStripMenuItem();
            findSessionsToolStripMenuItem = new ToolStripMenuItem();
            toolsToolStripMenuItem = new ToolStripMenuItem();
            showAgentsChatToolStripMenuItem = new ToolStripMenuItem();
            toolStripMenuItem4 = new ToolStripSeparator();
            viewVisitorsToolStripMenuItem = new ToolStripMenuItem();
            viewSessionsToolStripMenuItem = new ToolStripMenuItem();
            viewFeedbacksToolStripMenuItem = new ToolStripMenuItem();
            toolStripMenuItem3 = new ToolStripSeparator();
            optionsToolStripMenuItem = new ToolStripMenuItem();
            organizeCannedUrlsToolStripMenuItem = new ToolStripMenuItem();
            organizeCannedImagesToolStripMenuItem = new ToolStripMenuItem();
            organizeCannedMessagesToolStripMenuItem = new ToolStripMenuItem();
            helpToolStripMenuItem = new ToolStripMenuItem();
            aboutToolStripMenuItem = new ToolStripMenuItem();
            debugToolStripMenuItem = new ToolStripMenuItem();
            showDebugFormToolStripMenuItem = new ToolStripMenuItem();
            showAppClientToolStripMenuItem = new ToolStripMenuItem();
            generateResourcesToolStripMenuItem = new ToolStripMenuItem();
            toolStrip1 = new ToolStrip();
            toolStripLabel1 = new ToolStripLabel();
            mystatusToolStripMenuItem = new ToolStripDropDownButton();
            readyToolStripMenuItem = new ToolStripMenuItem();
            awayToolStripMenuItem = new ToolStripMenuItem();
            busyToolStripMenuItem = new ToolStripMenuItem();
            appearOfflineToolStripMenuItem = new ToolStripMenuItem();
            label1 = new Label();
            menuStrip1.SuspendLayout();
            toolStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // menuStrip1
            // 
            menuStrip1.BackColor = SystemColors.Menu;
            menuStrip1.GripMargin = new Padding(2);
            menuStrip1.Items.AddRange(new ToolStripItem[] {
                consoleToolStripMenuItem,
                statusToolStripMenuItem,
                manageToolStripMenuItem,
                toolsToolStripMenuItem,
                helpToolStripMenuItem,
                debugToolStripMenuItem});
            menuStrip1.Location = new Point(0, 0);
            menuStrip1.Name = "menuStrip1";
            menuStrip1.RenderMode = ToolStripRenderMode.System;
            menuStrip1.ShowItemToolTips = true;
            menuStrip1.Size = new Size(675, 25);
            menuStrip1.TabIndex = 0;
            menuStrip1.Text = "menuStrip1";
            // 
            // consoleToolStripMenuItem
            // 
            consoleToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                connectToolStripMenuItem,
                disconnectToolStripMenuItem,
                toolStripMenuItem2,
                logOffToolStripMenuItem,
                toolStripMenuItem1,
                exitToolStripMenuItem});
            consoleToolStripMenuItem.Name = "consoleToolStripMenuItem";
            consoleToolStripMenuItem.Size = new Size(67, 21);
            consoleToolStripMenuItem.Text = "&Console";
            consoleToolStripMenuItem.DropDownOpening += new EventHandler(consoleToolStripMenuItem_DropDownOpening);
            // 
            // connectToolStripMenuItem
            // 
            connectToolStripMenuItem.Image = Properties.Resources.connect2;
            connectToolStripMenuItem.Name = "connectToolStripMenuItem";
            connectToolStripMenuItem.Size = new Size(139, 22);
            connectToolStripMenuItem.Text = "&Connect";
            connectToolStripMenuItem.Click += new EventHandler(connectToolStripMenuItem_Click);
            // 
            // disconnectToolStripMenuItem
            // 
            disconnectToolStripMenuItem.Image = Properties.Resources.icon_disconnect;
            disconnectToolStripMenuItem.Name = "disconnectToolStripMenuItem";
            disconnectToolStripMenuItem.Size = new Size(139, 22);
            disconnectToolStripMenuItem.Text = "&Disconnect";
            disconnectToolStripMenuItem.Click += new EventHandler(disconnectToolStripMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            toolStripMenuItem2.Name = "toolStripMenuItem2";
            toolStripMenuItem2.Size = new Size(136, 6);
            // 
            // logOffToolStripMenuItem
            // 
            logOffToolStripMenuItem.Image = Properties.Resources.managers_default;
            logOffToolStripMenuItem.Name = "logOffToolStripMenuItem";
            logOffToolStripMenuItem.Size = new Size(139, 22);
            logOffToolStripMenuItem.Text = "Log Off";
            logOffToolStripMenuItem.Click += new EventHandler(logOffToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            toolStripMenuItem1.Name = "toolStripMenuItem1";
            toolStripMenuItem1.Size = new Size(136, 6);
            // 
            // exitToolStripMenuItem
            // 
            exitToolStripMenuItem.Image = Properties.Resources.exit;
            exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            exitToolStripMenuItem.Size = new Size(139, 22);
            exitToolStripMenuItem.Text = "E&xit";
            exitToolStripMenuItem.Click += new EventHandler(exitToolStripMenuItem_Click);
            // 
            // statusToolStripMenuItem
            // 
            statusToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                readyToolStripMenuItem1,
                awayToolStripMenuItem1,
                busyToolStripMenuItem1,
                appearOfflineToolStripMenuItem1});
            statusToolStripMenuItem.Name = "statusToolStripMenuItem";
            statusToolStripMenuItem.Size = new Size(55, 21);
            statusToolStripMenuItem.Text = "Status";
            // 
            // readyToolStripMenuItem1
            // 
            readyToolStripMenuItem1.Image = Properties.Resources.im_online;
            readyToolStripMenuItem1.Name = "readyToolStripMenuItem1";
            readyToolStripMenuItem1.Size = new Size(161, 22);
            readyToolStripMenuItem1.Text = "Ready";
            readyToolStripMenuItem1.Click += new EventHandler(readyToolStripMenuItem1_Click);
            // 
            // awayToolStripMenuItem1
            // 
            awayToolStripMenuItem1.Image = Properties.Resources.im_away;
            awayToolStripMenuItem1.Name = "awayToolStripMenuItem1";
            awayToolStripMenuItem1.Size = new Size(161, 22);
            awayToolStripMenuItem1.Text = "Away";
            awayToolStripMenuItem1.Click += new EventHandler(awayToolStripMenuItem1_Click);
            // 
            // busyToolStripMenuItem1
            // 
            busyToolStripMenuItem1.Image = Properties.Resources.im_blocked;
            busyToolStripMenuItem1.Name = "busyToolStripMenuItem1";
            busyToolStripMenuItem1.Size = new Size(161, 22);
            busyToolStripMenuItem1.Text = "Busy";
            busyToolStripMenuItem1.Click += new EventHandler(busyToolStripMenuItem1_Click);
            // 
            // appearOfflineToolStripMenuItem1
            // 
            appearOfflineToolStripMenuItem1.Image = Properties.Resources.im_offline;
            appearOfflineToolStripMenuItem1.Name = "appearOfflineToolStripMenuItem1";
            appearOfflineToolStripMenuItem1.Size = new Size(161, 22);
            appearOfflineToolStripMenuItem1.Text = "Appear Offline";
            appearOfflineToolStripMenuItem1.Click += new EventHandler(appearOfflineToolStripMenuItem1_Click);
            // 
            // manageToolStripMenuItem
            // 
            manageToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                sendAnnouncementToolStripMenuItem,
                monitorServerStatusToolStripMenuItem,
                findSessionsToolStripMenuItem});
            manageToolStripMenuItem.Name = "manageToolStripMenuItem";
            manageToolStripMenuItem.Size = new Size(68, 21);
            manageToolStripMenuItem.Text = "&Manage";
            // 
            // sendAnnouncementToolStripMenuItem
            // 
            sendAnnouncementToolStripMenuItem.Image = Properties.Resources.sound_on;
            sendAnnouncementToolStripMenuItem.Name = "sendAnnouncementToolStripMenuItem";
            sendAnnouncementToolStripMenuItem.Size = new Size(203, 22);
            sendAnnouncementToolStripMenuItem.Text = "Send Announcement";
            sendAnnouncementToolStripMenuItem.Click += new EventHandler(sendAnnouncementToolStripMenuItem_Click);
            // 
            // monitorServerStatusToolStripMenuItem
            // 
            monitorServerStatusToolStripMenuItem.Image = Properties.Resources.server;
            monitorServerStatusToolStripMenuItem.Name = "monitorServerStatusToolStripMenuItem";
            monitorServerStatusToolStripMenuItem.Size = new Size(203, 22);
            monitorServerStatusToolStripMenuItem.Text = "Monitor Server Status";
            monitorServerStatusToolStripMenuItem.Click += new EventHandler(monitorServerStatusToolStripMenuItem_Click);
            // 
            // findSessionsToolStripMenuItem
            // 
            findSessionsToolStripMenuItem.Image = Properties.Resources.history;
            findSessionsToolStripMenuItem.Name = "findSessionsToolStripMenuItem";
            findSessionsToolStripMenuItem.Size = new Size(203, 22);
            findSessionsToolStripMenuItem.Text = "Find Chat Records";
            findSessionsToolStripMenuItem.Click += new EventHandler(findSessionsToolStripMenuItem_Click);
            // 
            // toolsToolStripMenuItem
            // 
            toolsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                showAgentsChatToolStripMenuItem,
                toolStripMenuItem4,
                viewVisitorsToolStripMenuItem,
                viewSessionsToolStripMenuItem,
                viewFeedbacksToolStripMenuItem,
                toolStripMenuItem3,
                optionsToolStripMenuItem,
                organizeCannedUrlsToolStripMenuItem,
                organizeCannedImagesToolStripMenuItem,
                organizeCannedMessagesToolStripMenuItem});
            toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            toolsToolStripMenuItem.Size = new Size(52, 21);
            toolsToolStripMenuItem.Text = "&Tools";
            toolsToolStripMenuItem.DropDownOpening += new EventHandler(toolsToolStripMenuItem_DropDownOpening);
            // 
            // showAgentsChatToolStripMenuItem
            // 
            showAgentsChatToolStripMenuItem.Name = "showAgentsChatToolStripMenuItem";
            showAgentsChatToolStripMenuItem.Size = new Size(240, 22);
            showAgentsChatToolStripMenuItem.Text = "Show Agents Chat";
            showAgentsChatToolStripMenuItem.Click += new EventHandler(showAgentsChatToolStripMenuItem_Click);
            // 
            // toolStripMenuItem4
            // 
            toolStripMenuItem4.Name = "toolStripMenuItem4";
            toolStripMenuItem4.Size = new Size(237, 6);
            // 
            // viewVisitorsToolStripMenuItem
            // 
            viewVisitorsToolStripMenuItem.Image = Properties.Resources.customer;
            viewVisitorsToolStripMenuItem.Name = "viewVisitorsToolStripMenuItem";
            viewVisitorsToolStripMenuItem.Size = new Size(240, 22);
            viewVisitorsToolStripMenuItem.Text = "View Visitors";
            viewVisitorsToolStripMenuItem.Click += new EventHandler(viewVisitorsToolStripMenuItem_Click);
            // 
            // viewSessionsToolStripMenuItem
            // 
            viewSessionsToolStripMenuItem.Image = Properties.Resources.history;
            viewSessionsToolStripMenuItem.Name = "viewSessionsToolStripMenuItem";
            viewSessionsToolStripMenuItem.Size = new Size(240, 22);
            viewSessionsToolStripMenuItem.Text = "View Records";
            viewSessionsToolStripMenuItem.Click += new EventHandler(viewSessionsToolStripMenuItem_Click);
            // 
            // viewFeedbacksToolStripMenuItem
            // 
            viewFeedbacksToolStripMenuItem.Image = Properties.Resources.feedback;
            viewFeedbacksToolStripMenuItem.Name = "viewFeedbacksToolStripMenuItem";
            viewFeedbacksToolStripMenuItem.Size = new Size(240, 22);
            viewFeedbacksToolStripMenuItem.Text = "View Feedbacks";
            viewFeedbacksToolStripMenuItem.Click += new EventHandler(viewFeedbacksToolStripMenuItem_Click);
            // 
            // toolStripMenuItem3
            // 
            toolStripMenuItem3.Name = "toolStripMenuItem3";
            toolStripMenuItem3.Size = new Size(237, 6);
            // 
            // optionsToolStripMenuItem
            // 
            optionsToolStripMenuItem.Image = Properties.Resources.Organize;
            optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            optionsToolStripMenuItem.Size = new Size(240, 22);
            optionsToolStripMenuItem.Text = "Options";
            optionsToolStripMenuItem.Click += new EventHandler(optionsToolStripMenuItem_Click);
            // 
            // organizeCannedUrlsToolStripMenuItem
            // 
            organizeCannedUrlsToolStripMenuItem.Image = Properties.Resources.cannedurl;
            organizeCannedUrlsToolStripMenuItem.Name = "organizeCannedUrlsToolStripMenuItem";
            organizeCannedUrlsToolStripMenuItem.Size = new Size(240, 22);
            organizeCannedUrlsToolStripMenuItem.Text = "Organize Canned Urls";
            organizeCannedUrlsToolStripMenuItem.Click += new EventHandler(organizeCannedUrlsToolStripMenuItem_Click);
            // 
            // organizeCannedImagesToolStripMenuItem
            // 
            organizeCannedImagesToolStripMenuItem.Image = Properties.Resources.cannedImg;
            organizeCannedImagesToolStripMenuItem.Name = "organizeCannedImagesToolStripMenuItem";
            organizeCannedImagesToolStripMenuItem.Size = new Size(240, 22);
            organizeCannedImagesToolStripMenuItem.Text = "Organize Canned Images";
            organizeCannedImagesToolStripMenuItem.Click += new EventHandler(organizeCannedImagesToolStripMenuItem_Click);
            // 
            // organizeCannedMessagesToolStripMenuItem
            // 
            organizeCannedMessagesToolStripMenuItem.Image = Properties.Resources.cannedmsg;
            organizeCannedMessagesToolStripMenuItem.Name = "organizeCannedMessagesToolStripMenuItem";
            organizeCannedMessagesToolStripMenuItem.Size = new Size(240, 22);
            organizeCannedMessagesToolStripMenuItem.Text = "Organize Canned Messages";
            organizeCannedMessagesToolStripMenuItem.Click += new EventHandler(organizeCannedMessagesToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            helpToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                aboutToolStripMenuItem});
            helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            helpToolStripMenuItem.Size = new Size(47, 21);
            helpToolStripMenuItem.Text = "&Help";
            // 
            // aboutToolStripMenuItem
            // 
            aboutToolStripMenuItem.Image = Properties.Resources.help;
            aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            aboutToolStripMenuItem.Size = new Size(111, 22);
            aboutToolStripMenuItem.Text = "&About";
            aboutToolStripMenuItem.Click += new EventHandler(aboutToolStripMenuItem_Click);
            // 
            // debugToolStripMenuItem
            // 
            debugToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                showDebugFormToolStripMenuItem,
                showAppClientToolStripMenuItem,
                generateResourcesToolStripMenuItem});
            debugToolStripMenuItem.Name = "debugToolStripMenuItem";
            debugToolStripMenuItem.Size = new Size(59, 21);
            debugToolStripMenuItem.Text = "&Debug";
            // 
            // showDebugFormToolStripMenuItem
            // 
            showDebugFormToolStripMenuItem.Name = "showDebugFormToolStripMenuItem";
            showDebugFormToolStripMenuItem.Size = new Size(193, 22);
            showDebugFormToolStripMenuItem.Text = "Show Debug Form";
            showDebugFormToolStripMenuItem.Click += new EventHandler(showDebugFormToolStripMenuItem_Click);
            // 
            // showAppClientToolStripMenuItem
            // 
            showAppClientToolStripMenuItem.Name = "showAppClientToolStripMenuItem";
            showAppClientToolStripMenuItem.Size = new Size(193, 22);
            showAppClientToolStripMenuItem.Text = "Show App Client";
            showAppClientToolStripMenuItem.Click += new EventHandler(showAppClientToolStripMenuItem_Click);
            // 
            // generateResourcesToolStripMenuItem
            // 
            generateResourcesToolStripMenuItem.Name = "generateResourcesToolStripMenuItem";
            generateResourcesToolStripMenuItem.Size = new Size(193, 22);
            generateResourcesToolStripMenuItem.Text = "Generate Resources";
            generateResourcesToolStripMenuItem.Click += new EventHandler(generateResourcesToolStripMenuItem_Click);
            // 
            // toolStrip1
            // 
            toolStrip1.BackColor = SystemColors.Menu;
            toolStrip1.Items.AddRange(new ToolStripItem[] {
                toolStripLabel1,
                mystatusToolStripMenuItem});
            toolStrip1.Location = new Point(0, 25);
            toolStrip1.Name = "toolStrip1";
            toolStrip1.RenderMode = ToolStripRenderMode.System;
            toolStrip1.Size = new Size(675, 25);
            toolStrip1.TabIndex = 1;
            toolStrip1.Text = "toolStrip1";
            // 
            // toolStripLabel1
            // 
            toolStripLabel1.Font = new Font("Verdana", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            toolStripLabel1.ForeColor = Color.Red;
            toolStripLabel1.Image = Properties.Resources.help;
            toolStripLabel1.Name = "toolStripLabel1";
            toolStripLabel1.Size = new Size(489, 22);
            toolStripLabel1.Text = "Please change status to online if you are ready to provide live support.";
            // 
            // mystatusToolStripMenuItem
            // 
            mystatusToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                readyToolStripMenuItem,
                awayToolStripMenuItem,
                busyToolStripMenuItem,
                appearOfflineToolStripMenuItem});
            mystatusToolStripMenuItem.Image = Properties.Resources.icon_members1;
            mystatusToolStripMenuItem.ImageTransparentColor = Color.Magenta;
            mystatusToolStripMenuItem.Name = "mystatusToolStripMenuItem";
            mystatusToolStripMenuItem.Size = new Size(90, 22);
            mystatusToolStripMenuItem.Text = "MyStatus";
            // 
            // readyToolStripMenuItem
            // 
            readyToolStripMenuItem.Image = Properties.Resources.im_online;
            readyToolStripMenuItem.Name = "readyToolStripMenuItem";
            readyToolStripMenuItem.Size = new Size(161, 22);
            readyToolStripMenuItem.Text = "Ready";
            readyToolStripMenuItem.Click += new EventHandler(readyToolStripMenuItem_Click);
            // 
            // awayToolStripMenuItem
            // 
            awayToolStripMenuItem.Image = Properties.Resources.im_away;
            awayToolStripMenuItem.Name = "awayToolStripMenuItem";
            awayToolStripMenuItem.Size = new Size(161, 22);
            awayToolStripMenuItem.Text = "Away";
            awayToolStripMenuItem.Click += new EventHandler(awayToolStripMenuItem_Click);
            // 
            // busyToolStripMenuItem
            // 
            busyToolStripMenuItem.Image = Properties.Resources.im_blocked;
            busyToolStripMenuItem.Name = "busyToolStripMenuItem";
            busyToolStripMenuItem.Size = new Size(161, 22);
            busyToolStripMenuItem.Text = "Busy";
            busyToolStripMenuItem.Click += new EventHandler(busyToolStripMenuItem_Click);
            // 
            // appearOfflineToolStripMenuItem
            // 
            appearOfflineToolStripMenuItem.Image = Properties.Resources.im_offline;
            appearOfflineToolStripMenuItem.Name = "appearOfflineToolStripMenuItem";
            appearOfflineToolStripMenuItem.Size = new Size(161, 22);
            appearOfflineToolStripMenuItem.Text = "Appear Offline";
            appearOfflineToolStripMenuItem.Click += new EventHandler(appearOfflineToolStripMenuItem_Click);
            // 
            // label1
            // 
            label1.BackColor = SystemColors.Menu;
            label1.Dock = DockStyle.Top;
            label1.Font = new Font("Verdana", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            label1.ForeColor = Color.Red;
            label1.Location = new Point(0, 50);
            label1.Name = "label1";
            label1.Size = new Size(675, 18);
            label1.TabIndex = 2;
            label1.Text = "Please change status to online if you are ready to provide live support.";
            label1.TextAlign = ContentAlignment.MiddleCenter;
            label1.Visible = false;
            // 
            // MyMainMenu
            // 
            AutoScaleDimensions = new SizeF(6F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(label1);
            Controls.Add(toolStrip1);
            Controls.Add(menuStrip1);
            Name = "MyMainMenu";
            Size = new Size(675, 119);
            Load += new EventHandler(MyMainMenu_Load);
            menuStrip1.ResumeLayout(false);
            menuStrip1.PerformLayout();
            toolStrip1.ResumeLayout(false);
            toolStrip1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
