using SteepValley.Windows.Forms.ThemedControls;

namespace LiveSupport {
    partial class CustomerForm : System.Windows.Forms.Form {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomerForm));
            
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            
            this.buttonTransfer = new System.Windows.Forms.Button();
            this.xpTaskBox1 = new XPTaskBox();
            this.buttonInvite = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            
            this.channelMsg1 = new LiveSupport.ChannelMsg();
            this.customerInfo1 = new LiveSupport.CustomerInfo();
            
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.xpTaskBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Margin = new System.Windows.Forms.Padding(0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.channelMsg1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.buttonTransfer);
            this.splitContainer1.Panel2.Controls.Add(this.xpTaskBox1);
            this.splitContainer1.Panel2.Controls.Add(this.buttonInvite);
            this.splitContainer1.Panel2.Controls.Add(this.buttonClose);
            this.splitContainer1.Size = new System.Drawing.Size(824, 560);
            this.splitContainer1.SplitterDistance = 613;
            this.splitContainer1.SplitterWidth = 1;
            this.splitContainer1.TabIndex = 9;
            // 
            // buttonTransfer
            // 
            this.buttonTransfer.Image = global::LiveSupport.Properties.Resources.transfer;
            this.buttonTransfer.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonTransfer.Location = new System.Drawing.Point(55, 450);
            this.buttonTransfer.Name = "buttonTransfer";
            this.buttonTransfer.Size = new System.Drawing.Size(89, 23);
            this.buttonTransfer.TabIndex = 12;
            this.buttonTransfer.Text = "Transfer";
            this.buttonTransfer.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buttonTransfer.Click += new System.EventHandler(this.buttonTransfer_Click);
            // 
            // xpTaskBox1
            // 
            this.xpTaskBox1.BackColor = System.Drawing.Color.Transparent;
            this.xpTaskBox1.Controls.Add(this.customerInfo1);
            this.xpTaskBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.xpTaskBox1.HeaderText = "Customer profile";
            this.xpTaskBox1.Icon = ((System.Drawing.Icon)(resources.GetObject("xpTaskBox1.Icon")));
            this.xpTaskBox1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.xpTaskBox1.Location = new System.Drawing.Point(0, 0);
            this.xpTaskBox1.Margin = new System.Windows.Forms.Padding(0);
            this.xpTaskBox1.Name = "xpTaskBox1";
            this.xpTaskBox1.Padding = new System.Windows.Forms.Padding(2);
            this.xpTaskBox1.Size = new System.Drawing.Size(210, 418);
            this.xpTaskBox1.TabIndex = 0;
            this.xpTaskBox1.TabStop = false;
            this.xpTaskBox1.Theme = SteepValley.Windows.Forms.ThemedControls.ThemeStyle.WindowsXP;
            this.xpTaskBox1.ThemeFormat.BodyColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(241)))), ((int)(((byte)(245)))));
            this.xpTaskBox1.ThemeFormat.BodyFont = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.xpTaskBox1.ThemeFormat.BodyTextColor = System.Drawing.Color.FromArgb(((int)(((byte)(104)))), ((int)(((byte)(104)))), ((int)(((byte)(127)))));
            this.xpTaskBox1.ThemeFormat.BorderColor = System.Drawing.Color.White;
            this.xpTaskBox1.ThemeFormat.ChevronDown = ((System.Drawing.Bitmap)(resources.GetObject("resource.ChevronDown")));
            this.xpTaskBox1.ThemeFormat.ChevronDownHighlight = ((System.Drawing.Bitmap)(resources.GetObject("resource.ChevronDownHighlight")));
            this.xpTaskBox1.ThemeFormat.ChevronUp = ((System.Drawing.Bitmap)(resources.GetObject("resource.ChevronUp")));
            this.xpTaskBox1.ThemeFormat.ChevronUpHighlight = ((System.Drawing.Bitmap)(resources.GetObject("resource.ChevronUpHighlight")));
            this.xpTaskBox1.ThemeFormat.HeaderFont = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.xpTaskBox1.ThemeFormat.HeaderTextColor = System.Drawing.Color.FromArgb(((int)(((byte)(63)))), ((int)(((byte)(61)))), ((int)(((byte)(61)))));
            this.xpTaskBox1.ThemeFormat.HeaderTextHighlightColor = System.Drawing.Color.FromArgb(((int)(((byte)(126)))), ((int)(((byte)(124)))), ((int)(((byte)(124)))));
            this.xpTaskBox1.ThemeFormat.LeftHeaderColor = System.Drawing.Color.White;
            this.xpTaskBox1.ThemeFormat.RightHeaderColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(217)))), ((int)(((byte)(226)))));
            // 
            // buttonInvite
            // 
            this.buttonInvite.Image = global::LiveSupport.Properties.Resources.invite;
            this.buttonInvite.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonInvite.Location = new System.Drawing.Point(55, 421);
            this.buttonInvite.Name = "buttonInvite";
            this.buttonInvite.Size = new System.Drawing.Size(89, 23);
            this.buttonInvite.TabIndex = 9;
            this.buttonInvite.Text = "Invite";
            this.buttonInvite.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buttonInvite.Click += new System.EventHandler(this.buttonInvite_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.Image = global::LiveSupport.Properties.Resources.close;
            this.buttonClose.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonClose.Location = new System.Drawing.Point(55, 479);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(89, 23);
            this.buttonClose.TabIndex = 10;
            this.buttonClose.Text = "Close";
            this.buttonClose.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // channelMsg1
            // 
            this.channelMsg1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.channelMsg1.Location = new System.Drawing.Point(0, 0);
            this.channelMsg1.Name = "channelMsg1";
            this.channelMsg1.Size = new System.Drawing.Size(613, 560);
            this.channelMsg1.TabIndex = 2;
            this.channelMsg1.NewEvent += new System.EventHandler(this.channelMsg1_NewEvent);
            // 
            // customerInfo1
            // 
            this.customerInfo1.BackColor = System.Drawing.Color.Transparent;
            this.customerInfo1.Location = new System.Drawing.Point(3, 35);
            this.customerInfo1.Name = "customerInfo1";
            this.customerInfo1.Size = new System.Drawing.Size(202, 389);
            this.customerInfo1.TabIndex = 11;
            // 
            // CustomerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(824, 560);
            this.Controls.Add(this.splitContainer1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(800, 540);
            this.Name = "CustomerForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "CustomerForm";
            this.Load += new System.EventHandler(this.CustomerForm_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.xpTaskBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button buttonInvite;
        private System.Windows.Forms.Button buttonClose;
        private ChannelMsg channelMsg1;
        private CustomerInfo customerInfo1;
        private System.Windows.Forms.Button buttonTransfer;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private XPTaskBox xpTaskBox1;
    }
}
