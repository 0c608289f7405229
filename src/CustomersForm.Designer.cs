namespace LiveSupport
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Web;
    using System.Windows.Forms;

    using CuteSoft.Chat.WinClient;

    partial class CustomersForm : Form
    {
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomersForm));
            this.column_Url = new System.Windows.Forms.ColumnHeader();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.column_Status = new System.Windows.Forms.ColumnHeader();
            this.column_Name = new System.Windows.Forms.ColumnHeader();
            this.list_Customers = new System.Windows.Forms.ListView();
            this.column_Time = new System.Windows.Forms.ColumnHeader();
            this.column_Department = new System.Windows.Forms.ColumnHeader();
            this.column_Operator = new System.Windows.Forms.ColumnHeader();
            this.column_Culture = new System.Windows.Forms.ColumnHeader();
            this.column_IP = new System.Windows.Forms.ColumnHeader();
            this.panel_Customers = new System.Windows.Forms.Panel();
            this.xpTaskBox1 = new SteepValley.Windows.Forms.ThemedControls.XPTaskBox();
            this.buttonJoin = new System.Windows.Forms.Button();
            this.buttonInvite = new System.Windows.Forms.Button();
            this.buttonAccept = new System.Windows.Forms.Button();
            this.customerInfo1 = new LiveSupport.CustomerInfo();
            this.panel_Customers.SuspendLayout();
            this.xpTaskBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // column_Url
            // 
            this.column_Url.Text = "Url";
            this.column_Url.Width = 196;
            // 
            // column_Status
            // 
            this.column_Status.Text = "Status";
            this.column_Status.Width = 58;
            // 
            // column_Name
            // 
            this.column_Name.Text = "Customer";
            this.column_Name.Width = 88;
            // 
            // list_Customers
            // 
            this.list_Customers.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.column_Name,
            this.column_Status,
            this.column_Time,
            this.column_Department,
            this.column_Operator,
            this.column_Culture,
            this.column_IP,
            this.column_Url});
            this.list_Customers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.list_Customers.FullRowSelect = true;
            this.list_Customers.HideSelection = false;
            this.list_Customers.Location = new System.Drawing.Point(0, 0);
            this.list_Customers.MultiSelect = false;
            this.list_Customers.Name = "list_Customers";
            this.list_Customers.Size = new System.Drawing.Size(572, 532);
            this.list_Customers.TabIndex = 7;
            this.list_Customers.UseCompatibleStateImageBehavior = false;
            this.list_Customers.View = System.Windows.Forms.View.Details;
            this.list_Customers.SelectedIndexChanged += new System.EventHandler(this.list_Customers_SelectedIndexChanged);
            // 
            // column_Time
            // 
            this.column_Time.Text = "Time";
            // 
            // column_Department
            // 
            this.column_Department.Text = "Department";
            // 
            // column_Operator
            // 
            this.column_Operator.Text = "Operator";
            this.column_Operator.Width = 80;
            // 
            // column_Culture
            // 
            this.column_Culture.Text = "Culture";
            this.column_Culture.Width = 50;
            // 
            // column_IP
            // 
            this.column_IP.Text = "IP";
            this.column_IP.Width = 71;
            // 
            // panel_Customers
            // 
            this.panel_Customers.Controls.Add(this.xpTaskBox1);
            this.panel_Customers.Controls.Add(this.buttonJoin);
            this.panel_Customers.Controls.Add(this.buttonInvite);
            this.panel_Customers.Controls.Add(this.buttonAccept);
            this.panel_Customers.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel_Customers.Location = new System.Drawing.Point(572, 0);
            this.panel_Customers.Name = "panel_Customers";
            this.panel_Customers.Size = new System.Drawing.Size(220, 532);
            this.panel_Customers.TabIndex = 8;
            // 
            // xpTaskBox1
            // 
            this.xpTaskBox1.BackColor = System.Drawing.Color.Transparent;
            this.xpTaskBox1.Controls.Add(this.customerInfo1);
            this.xpTaskBox1.HeaderText = "";
            this.xpTaskBox1.Icon = ((System.Drawing.Icon)(resources.GetObject("xpTaskBox1.Icon")));
            this.xpTaskBox1.Location = new System.Drawing.Point(0, 0);
            this.xpTaskBox1.Margin = new System.Windows.Forms.Padding(0);
            this.xpTaskBox1.Name = "xpTaskBox1";
            this.xpTaskBox1.Padding = new System.Windows.Forms.Padding(2);
            this.xpTaskBox1.Size = new System.Drawing.Size(216, 418);
            this.xpTaskBox1.TabIndex = 6;
            this.xpTaskBox1.TabStop = false;
            this.xpTaskBox1.Theme = SteepValley.Windows.Forms.ThemedControls.ThemeStyle.OfficeXP;
            this.xpTaskBox1.ThemeFormat.BodyColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(241)))), ((int)(((byte)(245)))));
            this.xpTaskBox1.ThemeFormat.BodyFont = new System.Drawing.Font("Tahoma", 8F);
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
            this.xpTaskBox1.Load += new System.EventHandler(this.xpTaskBox1_Load);
            // 
            // buttonJoin
            // 
            this.buttonJoin.Enabled = false;
            this.buttonJoin.Image = global::LiveSupport.Properties.Resources.join;
            this.buttonJoin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonJoin.Location = new System.Drawing.Point(61, 479);
            this.buttonJoin.Name = "buttonJoin";
            this.buttonJoin.Size = new System.Drawing.Size(89, 23);
            this.buttonJoin.TabIndex = 5;
            this.buttonJoin.Text = "Join";
            this.buttonJoin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buttonJoin.UseVisualStyleBackColor = true;
            this.buttonJoin.Click += new System.EventHandler(this.buttonJoin_Click);
            // 
            // buttonInvite
            // 
            this.buttonInvite.Enabled = false;
            this.buttonInvite.Image = global::LiveSupport.Properties.Resources.invite;
            this.buttonInvite.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonInvite.Location = new System.Drawing.Point(61, 450);
            this.buttonInvite.Name = "buttonInvite";
            this.buttonInvite.Size = new System.Drawing.Size(89, 23);
            this.buttonInvite.TabIndex = 3;
            this.buttonInvite.Text = "Invite";
            this.buttonInvite.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buttonInvite.Click += new System.EventHandler(this.buttonInvite_Click);
            // 
            // buttonAccept
            // 
            this.buttonAccept.Enabled = false;
            this.buttonAccept.Image = global::LiveSupport.Properties.Resources.accept;
            this.buttonAccept.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.buttonAccept.Location = new System.Drawing.Point(61, 421);
            this.buttonAccept.Name = "buttonAccept";
            this.buttonAccept.Size = new System.Drawing.Size(89, 23);
            this.buttonAccept.TabIndex = 1;
            this.buttonAccept.Text = "Accept";
            this.buttonAccept.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buttonAccept.Click += new System.EventHandler(this.buttonAccept_Click);
            // 
            // customerInfo1
            // 
            this.customerInfo1.BackColor = System.Drawing.Color.Transparent;
            this.customerInfo1.Location = new System.Drawing.Point(3, 35);
            this.customerInfo1.Name = "customerInfo1";
            this.customerInfo1.Size = new System.Drawing.Size(202, 389);
            this.customerInfo1.TabIndex = 12;
            // 
            // CustomersForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(792, 532);
            this.Controls.Add(this.list_Customers);
            this.Controls.Add(this.panel_Customers);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(800, 559);
            this.Name = "CustomersForm";
            this.Text = "Customers";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.CustomersForm_Load);
            this.panel_Customers.ResumeLayout(false);
            this.xpTaskBox1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    
        #endregion
        
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ColumnHeader column_Url;
        private System.Windows.Forms.ColumnHeader column_Status;
        private System.Windows.Forms.ColumnHeader column_Name;
        private System.Windows.Forms.ListView list_Customers;
        private System.Windows.Forms.ColumnHeader column_Operator;
        private System.Windows.Forms.ColumnHeader column_Culture;
        private System.Windows.Forms.ColumnHeader column_IP;
        private System.Windows.Forms.Panel panel_Customers;
        private System.Windows.Forms.ColumnHeader column_Time;
        private System.Windows.Forms.Button buttonInvite;
        private System.Windows.Forms.Button buttonAccept;
        private System.Windows.Forms.Button buttonJoin;
        private System.Windows.Forms.ColumnHeader column_Department;
        private SteepValley.Windows.Forms.ThemedControls.XPTaskBox xpTaskBox1;
        private CustomerInfo customerInfo1;
    }
}
