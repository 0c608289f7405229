namespace LiveSupport.Controls
{
    partial class MyVisitorQueue
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnDisplayName = new System.Windows.Forms.ColumnHeader();
            this.columnDepartment = new System.Windows.Forms.ColumnHeader();
            this.columnLastAgent = new System.Windows.Forms.ColumnHeader();
            this.panel1 = new System.Windows.Forms.Panel();
            this.buttonIgnore = new System.Windows.Forms.Button();
            this.buttonDetails = new System.Windows.Forms.Button();
            this.buttonAccept = new System.Windows.Forms.Button();
            this.buttonAcceptFirst = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.buttonAutoOption = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnDisplayName,
            this.columnDepartment,
            this.columnLastAgent});
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.ForeColor = System.Drawing.Color.Firebrick;
            this.listView1.FullRowSelect = true;
            this.listView1.Location = new System.Drawing.Point(0, 0);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(246, 204);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
            // 
            // columnDisplayName
            // 
            this.columnDisplayName.Text = "Customer";
            this.columnDisplayName.Width = 85;
            // 
            // columnDepartment
            // 
            this.columnDepartment.Text = "Department";
            this.columnDepartment.Width = 80;
            // 
            // columnLastAgent
            // 
            this.columnLastAgent.Text = "Last Agent";
            this.columnLastAgent.Width = 70;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.buttonAcceptFirst);
            this.panel1.Controls.Add(this.buttonAutoOption);
            this.panel1.Controls.Add(this.buttonIgnore);
            this.panel1.Controls.Add(this.buttonDetails);
            this.panel1.Controls.Add(this.buttonAccept);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 204);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(246, 64);
            this.panel1.TabIndex = 1;
            // 
            // buttonIgnore
            // 
            this.buttonIgnore.Enabled = false;
            this.buttonIgnore.Image = global::LiveSupport.Properties.Resources.icon_ignore;
            this.buttonIgnore.Location = new System.Drawing.Point(163, 34);
            this.buttonIgnore.Name = "buttonIgnore";
            this.buttonIgnore.Size = new System.Drawing.Size(72, 24);
            this.buttonIgnore.TabIndex = 5;
            this.buttonIgnore.Text = "Ignore";
            this.buttonIgnore.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buttonIgnore.UseVisualStyleBackColor = true;
            this.buttonIgnore.Click += new System.EventHandler(this.buttonIgnore_Click);
            // 
            // buttonDetails
            // 
            this.buttonDetails.Image = global::LiveSupport.Properties.Resources.profile;
            this.buttonDetails.Location = new System.Drawing.Point(86, 34);
            this.buttonDetails.Name = "buttonDetails";
            this.buttonDetails.Size = new System.Drawing.Size(72, 24);
            this.buttonDetails.TabIndex = 4;
            this.buttonDetails.Text = "Details";
            this.buttonDetails.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buttonDetails.UseVisualStyleBackColor = true;
            this.buttonDetails.Click += new System.EventHandler(this.buttonDetails_Click);
            // 
            // buttonAccept
            // 
            this.buttonAccept.Image = global::LiveSupport.Properties.Resources.accept;
            this.buttonAccept.Location = new System.Drawing.Point(5, 35);
            this.buttonAccept.Name = "buttonAccept";
            this.buttonAccept.Size = new System.Drawing.Size(72, 24);
            this.buttonAccept.TabIndex = 3;
            this.buttonAccept.Text = "Accept";
            this.buttonAccept.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buttonAccept.UseVisualStyleBackColor = true;
            this.buttonAccept.Click += new System.EventHandler(this.buttonAccept_Click);
            // 
            // buttonAcceptFirst
            // 
            this.buttonAcceptFirst.Image = global::LiveSupport.Properties.Resources.accept;
            this.buttonAcceptFirst.Location = new System.Drawing.Point(5, 6);
            this.buttonAcceptFirst.Name = "buttonAcceptFirst";
            this.buttonAcceptFirst.Size = new System.Drawing.Size(152, 24);
            this.buttonAcceptFirst.TabIndex = 1;
            this.buttonAcceptFirst.Text = "Accept First One";
            this.buttonAcceptFirst.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buttonAcceptFirst.UseVisualStyleBackColor = true;
            this.buttonAcceptFirst.Click += new System.EventHandler(this.buttonAcceptFirst_Click);
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // buttonAutoOption
            // 
            this.buttonAutoOption.Image = global::LiveSupport.Properties.Resources.history;
            this.buttonAutoOption.Location = new System.Drawing.Point(163, 6);
            this.buttonAutoOption.Name = "buttonAutoOption";
            this.buttonAutoOption.Size = new System.Drawing.Size(72, 24);
            this.buttonAutoOption.TabIndex = 6;
            this.buttonAutoOption.Text = "Auto";
            this.buttonAutoOption.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buttonAutoOption.UseVisualStyleBackColor = true;
            this.buttonAutoOption.Click += new System.EventHandler(this.buttonAutoOption_Click);
            // 
            // MyVisitorQueue
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.panel1);
            this.Name = "MyVisitorQueue";
            this.Size = new System.Drawing.Size(246, 268);
            this.Load += new System.EventHandler(this.MyVisitorQueue_Load);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ColumnHeader columnDisplayName;
        private System.Windows.Forms.ColumnHeader columnDepartment;
        private System.Windows.Forms.ColumnHeader columnLastAgent;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button buttonAccept;
        private System.Windows.Forms.Button buttonAcceptFirst;
        private System.Windows.Forms.Button buttonDetails;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Button buttonIgnore;
        private System.Windows.Forms.Button buttonAutoOption;
    }
}
