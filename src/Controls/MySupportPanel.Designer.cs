namespace LiveSupport.Controls
{
    partial class MySupportPanel
    {
        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
	        this.toolStrip1 = new System.Windows.Forms.ToolStrip();
	        this.detailsToolStripButton = new System.Windows.Forms.ToolStripButton();
	        this.ratingLabel = new System.Windows.Forms.ToolStripLabel();
	        this.notetextButton = new System.Windows.Forms.ToolStripButton();
	        this.toolStripDropDownButton1 = new System.Windows.Forms.ToolStripDropDownButton();
	        this.nudgeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
	        this.pushURLToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
	        this.htmlControl1 = new LiveSupport.Controls.HtmlControl();
	        this.toolStrip1.SuspendLayout();
	        this.SuspendLayout();
	        // 
	        // toolStrip1
	        // 
	        this.toolStrip1.BackColor = System.Drawing.SystemColors.MenuBar;
	        this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.detailsToolStripButton,
			this.ratingLabel,
			this.notetextButton,
			this.toolStripDropDownButton1});
	        this.toolStrip1.Location = new System.Drawing.Point(1, 1);
	        this.toolStrip1.Name = "toolStrip1";
	        this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
	        this.toolStrip1.Size = new System.Drawing.Size(323, 25);
	        this.toolStrip1.TabIndex = 0;
	        this.toolStrip1.Text = "toolStrip1";
	        // 
	        // detailsToolStripButton
	        // 
	        this.detailsToolStripButton.Image = global::LiveSupport.Properties.Resources.profile;
	        this.detailsToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
	        this.detailsToolStripButton.Name = "detailsToolStripButton";
	        this.detailsToolStripButton.Size = new System.Drawing.Size(59, 22);
	        this.detailsToolStripButton.Text = "Details";
	        this.detailsToolStripButton.MouseHover += new System.EventHandler(this.detailsToolStripButton_MouseHover);
	        this.detailsToolStripButton.MouseLeave += new System.EventHandler(this.detailsToolStripButton_MouseLeave);
	        this.detailsToolStripButton.Click += new System.EventHandler(this.detailsToolStripButton_Click);
	        // 
	        // ratingLabel
	        // 
	        this.ratingLabel.Image = global::LiveSupport.Properties.Resources.option;
	        this.ratingLabel.Name = "ratingLabel";
	        this.ratingLabel.Size = new System.Drawing.Size(54, 22);
	        this.ratingLabel.Text = "Rating";
	        // 
	        // notetextButton
	        // 
	        this.notetextButton.Image = global::LiveSupport.Properties.Resources.note;
	        this.notetextButton.ImageTransparentColor = System.Drawing.Color.Magenta;
	        this.notetextButton.Name = "notetextButton";
	        this.notetextButton.Size = new System.Drawing.Size(55, 22);
	        this.notetextButton.Text = "Notes";
	        this.notetextButton.Click += new System.EventHandler(this.notetextButton_Click);
	        // 
	        // toolStripDropDownButton1
	        // 
	        this.toolStripDropDownButton1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.nudgeToolStripMenuItem,
			this.pushURLToolStripMenuItem});
	        this.toolStripDropDownButton1.Image = global::LiveSupport.Properties.Resources.Organize;
	        this.toolStripDropDownButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
	        this.toolStripDropDownButton1.Name = "toolStripDropDownButton1";
	        this.toolStripDropDownButton1.Size = new System.Drawing.Size(61, 22);
	        this.toolStripDropDownButton1.Text = "Tools";
	        // 
	        // nudgeToolStripMenuItem
	        // 
	        this.nudgeToolStripMenuItem.Image = global::LiveSupport.Properties.Resources.nudge;
	        this.nudgeToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
	        this.nudgeToolStripMenuItem.Name = "nudgeToolStripMenuItem";
	        this.nudgeToolStripMenuItem.Size = new System.Drawing.Size(131, 26);
	        this.nudgeToolStripMenuItem.Text = "Nudge";
	        this.nudgeToolStripMenuItem.Click += new System.EventHandler(this.nudgeToolStripMenuItem_Click);
	        // 
	        // pushURLToolStripMenuItem
	        // 
	        this.pushURLToolStripMenuItem.Image = global::LiveSupport.Properties.Resources.pushURL;
	        this.pushURLToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
	        this.pushURLToolStripMenuItem.Name = "pushURLToolStripMenuItem";
	        this.pushURLToolStripMenuItem.Size = new System.Drawing.Size(131, 26);
	        this.pushURLToolStripMenuItem.Text = "Push URL";
	        this.pushURLToolStripMenuItem.Click += new System.EventHandler(this.pushURLToolStripMenuItem_Click);
	        // 
	        // htmlControl1
	        // 
	        this.htmlControl1.ApplyControlStyle = true;
	        this.htmlControl1.Dock = System.Windows.Forms.DockStyle.Fill;
	        this.htmlControl1.Location = new System.Drawing.Point(1, 26);
	        this.htmlControl1.Margin = new System.Windows.Forms.Padding(0);
	        this.htmlControl1.Name = "htmlControl1";
	        this.htmlControl1.Size = new System.Drawing.Size(323, 137);
	        this.htmlControl1.TabIndex = 1;
	        // 
	        // MySupportPanel
	        // 
	        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
	        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
	        this.BackColor = System.Drawing.Color.White;
	        this.Controls.Add(this.htmlControl1);
	        this.Controls.Add(this.toolStrip1);
	        this.Name = "MySupportPanel";
	        this.Padding = new System.Windows.Forms.Padding(1);
	        this.Size = new System.Drawing.Size(325, 164);
	        this.toolStrip1.ResumeLayout(false);
	        this.toolStrip1.PerformLayout();
	        this.ResumeLayout(false);
	        this.PerformLayout();

        }

        #endregion
    }
}
