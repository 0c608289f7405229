namespace LiveSupport
{
    partial class OperatorsForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OperatorsForm));
            this.groupBox1 = new SteepValley.Windows.Forms.ThemedControls.XPTaskBox();
            this.tree_Operators = new System.Windows.Forms.TreeView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.customerMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.inviteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.acceptToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.joinToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.detailsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.transferToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.noOperatorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.channelMsg1 = new LiveSupport.ChannelMsg();
            this.groupBox1.SuspendLayout();
            this.customerMenu.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.Controls.Add(this.tree_Operators);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox1.HeaderText = "Operators";
            this.groupBox1.Icon = ((System.Drawing.Icon)(resources.GetObject("groupBox1.Icon")));
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(4, 44, 4, 4);
            this.groupBox1.Size = new System.Drawing.Size(196, 440);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Theme = SteepValley.Windows.Forms.ThemedControls.ThemeStyle.Presentation;
            this.groupBox1.ThemeFormat.BodyColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(241)))), ((int)(((byte)(245)))));
            this.groupBox1.ThemeFormat.BodyFont = new System.Drawing.Font("Tahoma", 8F);
            this.groupBox1.ThemeFormat.BodyTextColor = System.Drawing.Color.FromArgb(((int)(((byte)(104)))), ((int)(((byte)(104)))), ((int)(((byte)(127)))));
            this.groupBox1.ThemeFormat.BorderColor = System.Drawing.Color.White;
            this.groupBox1.ThemeFormat.ChevronDown = ((System.Drawing.Bitmap)(resources.GetObject("resource.ChevronDown")));
            this.groupBox1.ThemeFormat.ChevronDownHighlight = ((System.Drawing.Bitmap)(resources.GetObject("resource.ChevronDownHighlight")));
            this.groupBox1.ThemeFormat.ChevronUp = ((System.Drawing.Bitmap)(resources.GetObject("resource.ChevronUp")));
            this.groupBox1.ThemeFormat.ChevronUpHighlight = ((System.Drawing.Bitmap)(resources.GetObject("resource.ChevronUpHighlight")));
            this.groupBox1.ThemeFormat.HeaderFont = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.groupBox1.ThemeFormat.HeaderTextColor = System.Drawing.Color.FromArgb(((int)(((byte)(63)))), ((int)(((byte)(61)))), ((int)(((byte)(61)))));
            this.groupBox1.ThemeFormat.HeaderTextHighlightColor = System.Drawing.Color.FromArgb(((int)(((byte)(126)))), ((int)(((byte)(124)))), ((int)(((byte)(124)))));
            this.groupBox1.ThemeFormat.LeftHeaderColor = System.Drawing.Color.White;
            this.groupBox1.ThemeFormat.RightHeaderColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(217)))), ((int)(((byte)(226)))));
            // 
            // tree_Operators
            // 
            this.tree_Operators.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tree_Operators.ImageIndex = 0;
            this.tree_Operators.ImageList = this.imageList1;
            this.tree_Operators.Location = new System.Drawing.Point(4, 44);
            this.tree_Operators.Name = "tree_Operators";
            this.tree_Operators.SelectedImageKey = "contact.gif";
            this.tree_Operators.Size = new System.Drawing.Size(188, 392);
            this.tree_Operators.TabIndex = 7;
            this.tree_Operators.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tree_Operators_MouseDown);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "contact.gif");
            this.imageList1.Images.SetKeyName(1, "invite.gif");
            // 
            // customerMenu
            // 
            this.customerMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.inviteToolStripMenuItem,
            this.acceptToolStripMenuItem,
            this.joinToolStripMenuItem,
            this.detailsToolStripMenuItem,
            this.transferToolStripMenuItem});
            this.customerMenu.Name = "customerMenu";
            this.customerMenu.Size = new System.Drawing.Size(153, 136);
            this.customerMenu.Opening += new System.ComponentModel.CancelEventHandler(this.customerMenu_Opening);
            // 
            // inviteToolStripMenuItem
            // 
            this.inviteToolStripMenuItem.Image = global::LiveSupport.Properties.Resources.invite;
            this.inviteToolStripMenuItem.Name = "inviteToolStripMenuItem";
            this.inviteToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.inviteToolStripMenuItem.Text = "Invite";
            this.inviteToolStripMenuItem.Click += new System.EventHandler(this.inviteToolStripMenuItem_Click);
            // 
            // acceptToolStripMenuItem
            // 
            this.acceptToolStripMenuItem.Image = global::LiveSupport.Properties.Resources.accept;
            this.acceptToolStripMenuItem.Name = "acceptToolStripMenuItem";
            this.acceptToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.acceptToolStripMenuItem.Text = "Accept";
            this.acceptToolStripMenuItem.Click += new System.EventHandler(this.acceptToolStripMenuItem_Click);
            // 
            // joinToolStripMenuItem
            // 
            this.joinToolStripMenuItem.Image = global::LiveSupport.Properties.Resources.join;
            this.joinToolStripMenuItem.Name = "joinToolStripMenuItem";
            this.joinToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.joinToolStripMenuItem.Text = "Join";
            this.joinToolStripMenuItem.Click += new System.EventHandler(this.joinToolStripMenuItem_Click);
            // 
            // detailsToolStripMenuItem
            // 
            this.detailsToolStripMenuItem.Image = global::LiveSupport.Properties.Resources.profile;
            this.detailsToolStripMenuItem.Name = "detailsToolStripMenuItem";
            this.detailsToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.detailsToolStripMenuItem.Text = "Details";
            this.detailsToolStripMenuItem.Click += new System.EventHandler(this.detailsToolStripMenuItem_Click);
            // 
            // transferToolStripMenuItem
            // 
            this.transferToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.noOperatorToolStripMenuItem});
            this.transferToolStripMenuItem.Image = global::LiveSupport.Properties.Resources.transfer;
            this.transferToolStripMenuItem.Name = "transferToolStripMenuItem";
            this.transferToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.transferToolStripMenuItem.Text = "Transfer";
            this.transferToolStripMenuItem.DropDownOpening += new System.EventHandler(this.transferToolStripMenuItem_DropDownOpening);
            // 
            // noOperatorToolStripMenuItem
            // 
            this.noOperatorToolStripMenuItem.Name = "noOperatorToolStripMenuItem";
            this.noOperatorToolStripMenuItem.Size = new System.Drawing.Size(142, 22);
            this.noOperatorToolStripMenuItem.Text = "No Operator..";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.channelMsg1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.groupBox1);
            this.splitContainer1.Size = new System.Drawing.Size(814, 560);
            this.splitContainer1.SplitterDistance = 614;
            this.splitContainer1.TabIndex = 8;
            // 
            // channelMsg1
            // 
            this.channelMsg1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.channelMsg1.Location = new System.Drawing.Point(0, 0);
            this.channelMsg1.Name = "channelMsg1";
            this.channelMsg1.Size = new System.Drawing.Size(614, 560);
            this.channelMsg1.TabIndex = 7;
            this.channelMsg1.NewEvent += new System.EventHandler(this.channelMsg1_NewEvent);
            // 
            // OperatorsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(824, 560);
            this.Controls.Add(this.splitContainer1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(800, 540);
            this.Name = "OperatorsForm";
            this.Padding = new System.Windows.Forms.Padding(0, 0, 10, 0);
            this.Text = "OperatorsForm";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.OperatorsForm_Load);
            this.groupBox1.ResumeLayout(false);
            this.customerMenu.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private ChannelMsg channelMsg1;
        private System.Windows.Forms.TreeView tree_Operators;
        private System.Windows.Forms.ContextMenuStrip customerMenu;
        private System.Windows.Forms.ToolStripMenuItem inviteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem acceptToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem joinToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem detailsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem transferToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem noOperatorToolStripMenuItem;
        private SteepValley.Windows.Forms.ThemedControls.XPTaskBox groupBox1;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.SplitContainer splitContainer1;
    }
}
