using LiveSupport.Controls;

namespace LiveSupport {
    partial class HtmlBox {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.cutToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.copyToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.pasteToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.clearToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.undoToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.redoToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.linkToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.snippetsToolStripButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.urlsToolStripButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.imagesToolStripButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.deleteToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.charsToolStripButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.keyboardToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.spellToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStrip2 = new System.Windows.Forms.ToolStrip();
            this.boldToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.italicToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.underlineToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.strikeToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.unformatToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.superscriptToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.subscriptToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.insertdateToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.inserttimeToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.editbox = new HtmlControl();
            this.toolStrip1.SuspendLayout();
            this.toolStrip2.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.BackColor = System.Drawing.SystemColors.MenuBar;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cutToolStripButton,
            this.copyToolStripButton,
            this.pasteToolStripButton,
            this.clearToolStripButton,
            this.toolStripSeparator2,
            this.undoToolStripButton,
            this.redoToolStripButton,
            this.toolStripSeparator3,
            this.linkToolStripButton,
            this.snippetsToolStripButton,
            this.urlsToolStripButton,
            this.imagesToolStripButton});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.toolStrip1.Size = new System.Drawing.Size(506, 25);
            this.toolStrip1.TabIndex = 6;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // cutToolStripButton
            // 
            this.cutToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.cutToolStripButton.Image = global::LiveSupport.Properties.Resources.cut;
            this.cutToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.cutToolStripButton.Name = "cutToolStripButton";
            this.cutToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.cutToolStripButton.Text = "Cut";
            this.cutToolStripButton.Click += new System.EventHandler(this.cutToolStripButton_Click);
            // 
            // copyToolStripButton
            // 
            this.copyToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.copyToolStripButton.Image = global::LiveSupport.Properties.Resources.copy;
            this.copyToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.copyToolStripButton.Name = "copyToolStripButton";
            this.copyToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.copyToolStripButton.Text = "Copy";
            this.copyToolStripButton.Click += new System.EventHandler(this.copyToolStripButton_Click);
            // 
            // pasteToolStripButton
            // 
            this.pasteToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.pasteToolStripButton.Image = global::LiveSupport.Properties.Resources.paste;
            this.pasteToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.pasteToolStripButton.Name = "pasteToolStripButton";
            this.pasteToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.pasteToolStripButton.Text = "Paste";
            this.pasteToolStripButton.Click += new System.EventHandler(this.pasteToolStripButton_Click);
            // 
            // clearToolStripButton
            // 
            this.clearToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.clearToolStripButton.Image = global::LiveSupport.Properties.Resources.cleanup;
            this.clearToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.clearToolStripButton.Name = "clearToolStripButton";
            this.clearToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.clearToolStripButton.Text = "Clear";
            this.clearToolStripButton.Click += new System.EventHandler(this.clearToolStripButton_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // undoToolStripButton
            // 
            this.undoToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.undoToolStripButton.Image = global::LiveSupport.Properties.Resources.undo;
            this.undoToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.undoToolStripButton.Name = "undoToolStripButton";
            this.undoToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.undoToolStripButton.Text = "Undo";
            this.undoToolStripButton.Click += new System.EventHandler(this.undoToolStripButton_Click);
            // 
            // redoToolStripButton
            // 
            this.redoToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.redoToolStripButton.Image = global::LiveSupport.Properties.Resources.redo;
            this.redoToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.redoToolStripButton.Name = "redoToolStripButton";
            this.redoToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.redoToolStripButton.Text = "Redo";
            this.redoToolStripButton.Click += new System.EventHandler(this.redoToolStripButton_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // linkToolStripButton
            // 
            this.linkToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.linkToolStripButton.Image = global::LiveSupport.Properties.Resources.link;
            this.linkToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.linkToolStripButton.Name = "linkToolStripButton";
            this.linkToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.linkToolStripButton.Text = "Link";
            this.linkToolStripButton.Click += new System.EventHandler(this.linkToolStripButton_Click);
            // 
            // snippetsToolStripButton
            // 
            this.snippetsToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.snippetsToolStripButton.Image = global::LiveSupport.Properties.Resources.cannedmsg;
            this.snippetsToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.snippetsToolStripButton.Name = "snippetsToolStripButton";
            this.snippetsToolStripButton.Size = new System.Drawing.Size(29, 22);
            this.snippetsToolStripButton.Text = "Canned messages";
            this.snippetsToolStripButton.DropDownOpening += new System.EventHandler(this.snippetsToolStripButton_DropDownOpening);
            // 
            // urlsToolStripButton
            // 
            this.urlsToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.urlsToolStripButton.Image = global::LiveSupport.Properties.Resources.cannedurl;
            this.urlsToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.urlsToolStripButton.Name = "urlsToolStripButton";
            this.urlsToolStripButton.Size = new System.Drawing.Size(29, 22);
            this.urlsToolStripButton.Text = "Canned URLs";
            this.urlsToolStripButton.DropDownOpening += new System.EventHandler(this.urlsToolStripButton_DropDownOpening);
            // 
            // imagesToolStripButton
            // 
            this.imagesToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.imagesToolStripButton.Image = global::LiveSupport.Properties.Resources.cannedImg;
            this.imagesToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.imagesToolStripButton.Name = "imagesToolStripButton";
            this.imagesToolStripButton.Size = new System.Drawing.Size(29, 22);
            this.imagesToolStripButton.Text = "Canned Images";
            this.imagesToolStripButton.DropDownOpening += new System.EventHandler(this.imagesToolStripButton_DropDownOpening);
            // 
            // deleteToolStripButton
            // 
            this.deleteToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.deleteToolStripButton.Image = global::LiveSupport.Properties.Resources.delete;
            this.deleteToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.deleteToolStripButton.Name = "deleteToolStripButton";
            this.deleteToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.deleteToolStripButton.Text = "Delete";
            this.deleteToolStripButton.Click += new System.EventHandler(this.deleteToolStripButton_Click);
            // 
            // charsToolStripButton
            // 
            this.charsToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.charsToolStripButton.Image = global::LiveSupport.Properties.Resources.specialchar;
            this.charsToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.charsToolStripButton.Name = "charsToolStripButton";
            this.charsToolStripButton.Size = new System.Drawing.Size(29, 22);
            this.charsToolStripButton.Text = "Special characters";
            this.charsToolStripButton.DropDownOpening += new System.EventHandler(this.charsToolStripButton_DropDownOpening);
            // 
            // keyboardToolStripButton
            // 
            this.keyboardToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.keyboardToolStripButton.Image = global::LiveSupport.Properties.Resources.keyboard;
            this.keyboardToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.keyboardToolStripButton.Name = "keyboardToolStripButton";
            this.keyboardToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.keyboardToolStripButton.Text = "Universal Keyboard";
            this.keyboardToolStripButton.Click += new System.EventHandler(this.keyboardToolStripButton_Click);
            // 
            // spellToolStripButton
            // 
            this.spellToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.spellToolStripButton.Image = global::LiveSupport.Properties.Resources.spell;
            this.spellToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.spellToolStripButton.Name = "spellToolStripButton";
            this.spellToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.spellToolStripButton.Text = "Spell Check";
            this.spellToolStripButton.Click += new System.EventHandler(this.spellToolStripButton_Click);
            // 
            // toolStrip2
            // 
            this.toolStrip2.BackColor = System.Drawing.SystemColors.MenuBar;
            this.toolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.boldToolStripButton,
            this.italicToolStripButton,
            this.underlineToolStripButton,
            this.strikeToolStripButton,
            this.toolStripSeparator1,
            this.unformatToolStripButton,
            this.superscriptToolStripButton,
            this.subscriptToolStripButton,
            this.insertdateToolStripButton,
            this.inserttimeToolStripButton,
            this.charsToolStripButton,
            this.keyboardToolStripButton,
            this.spellToolStripButton});
            this.toolStrip2.Location = new System.Drawing.Point(0, 25);
            this.toolStrip2.Name = "toolStrip2";
            this.toolStrip2.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.toolStrip2.Size = new System.Drawing.Size(506, 25);
            this.toolStrip2.TabIndex = 7;
            this.toolStrip2.Text = "toolStrip2";
            // 
            // boldToolStripButton
            // 
            this.boldToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.boldToolStripButton.Image = global::LiveSupport.Properties.Resources.bold;
            this.boldToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.boldToolStripButton.Name = "boldToolStripButton";
            this.boldToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.boldToolStripButton.Text = "Bold";
            this.boldToolStripButton.Click += new System.EventHandler(this.boldToolStripButton_Click);
            // 
            // italicToolStripButton
            // 
            this.italicToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.italicToolStripButton.Image = global::LiveSupport.Properties.Resources.italic;
            this.italicToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.italicToolStripButton.Name = "italicToolStripButton";
            this.italicToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.italicToolStripButton.Text = "Italic";
            this.italicToolStripButton.Click += new System.EventHandler(this.italicToolStripButton_Click);
            // 
            // underlineToolStripButton
            // 
            this.underlineToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.underlineToolStripButton.Image = global::LiveSupport.Properties.Resources.underline;
            this.underlineToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.underlineToolStripButton.Name = "underlineToolStripButton";
            this.underlineToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.underlineToolStripButton.Text = "Underline";
            this.underlineToolStripButton.Click += new System.EventHandler(this.underlineToolStripButton_Click);
            // 
            // strikeToolStripButton
            // 
            this.strikeToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.strikeToolStripButton.Image = global::LiveSupport.Properties.Resources.strikethrough;
            this.strikeToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.strikeToolStripButton.Name = "strikeToolStripButton";
            this.strikeToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.strikeToolStripButton.Text = "Strikethrough Text";
            this.strikeToolStripButton.ToolTipText = "Strikethrough Text";
            this.strikeToolStripButton.Click += new System.EventHandler(this.strikeToolStripButton_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // unformatToolStripButton
            // 
            this.unformatToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.unformatToolStripButton.Image = global::LiveSupport.Properties.Resources.removeformat;
            this.unformatToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.unformatToolStripButton.Name = "unformatToolStripButton";
            this.unformatToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.unformatToolStripButton.Text = "Remove Format";
            this.unformatToolStripButton.Click += new System.EventHandler(this.unformatToolStripButton_Click);
            // 
            // superscriptToolStripButton
            // 
            this.superscriptToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.superscriptToolStripButton.Image = global::LiveSupport.Properties.Resources.superscript;
            this.superscriptToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.superscriptToolStripButton.Name = "superscriptToolStripButton";
            this.superscriptToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.superscriptToolStripButton.Text = "Superscript Text";
            this.superscriptToolStripButton.Click += new System.EventHandler(this.superscriptToolStripButton_Click);
            // 
            // subscriptToolStripButton
            // 
            this.subscriptToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.subscriptToolStripButton.Image = global::LiveSupport.Properties.Resources.subscript;
            this.subscriptToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.subscriptToolStripButton.Name = "subscriptToolStripButton";
            this.subscriptToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.subscriptToolStripButton.Text = "Subscript Text";
            this.subscriptToolStripButton.Click += new System.EventHandler(this.subscriptToolStripButton_Click);
            // 
            // insertdateToolStripButton
            // 
            this.insertdateToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.insertdateToolStripButton.Image = global::LiveSupport.Properties.Resources.insertDate;
            this.insertdateToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.insertdateToolStripButton.Name = "insertdateToolStripButton";
            this.insertdateToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.insertdateToolStripButton.Text = "Insert today's date";
            this.insertdateToolStripButton.Click += new System.EventHandler(this.insertdateToolStripButton_Click);
            // 
            // inserttimeToolStripButton
            // 
            this.inserttimeToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.inserttimeToolStripButton.Image = global::LiveSupport.Properties.Resources.clock;
            this.inserttimeToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.inserttimeToolStripButton.Name = "inserttimeToolStripButton";
            this.inserttimeToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.inserttimeToolStripButton.Text = "Insert the current time";
            this.inserttimeToolStripButton.Click += new System.EventHandler(this.inserttimeToolStripButton_Click);
            // 
            // editbox
            // 
            this.editbox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.editbox.Location = new System.Drawing.Point(0, 50);
            this.editbox.Name = "editbox";
            this.editbox.Size = new System.Drawing.Size(506, 25);
            this.editbox.TabIndex = 2;
            // 
            // HtmlBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.editbox);
            this.Controls.Add(this.toolStrip2);
            this.Controls.Add(this.toolStrip1);
            this.Name = "HtmlBox";
            this.Size = new System.Drawing.Size(506, 75);
            this.Load += new System.EventHandler(this.HtmlBox_Load);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.toolStrip2.ResumeLayout(false);
            this.toolStrip2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private HtmlControl editbox;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton spellToolStripButton;
        private System.Windows.Forms.ToolStripDropDownButton snippetsToolStripButton;
        private System.Windows.Forms.ToolStripButton linkToolStripButton;
        private System.Windows.Forms.ToolStripButton cutToolStripButton;
        private System.Windows.Forms.ToolStripButton copyToolStripButton;
        private System.Windows.Forms.ToolStripButton pasteToolStripButton;
        private System.Windows.Forms.ToolStripButton deleteToolStripButton;
        private System.Windows.Forms.ToolStripDropDownButton urlsToolStripButton;
        private System.Windows.Forms.ToolStripDropDownButton imagesToolStripButton;
        private System.Windows.Forms.ToolStripButton undoToolStripButton;
        private System.Windows.Forms.ToolStripButton redoToolStripButton;
        private System.Windows.Forms.ToolStrip toolStrip2;
        private System.Windows.Forms.ToolStripButton boldToolStripButton;
        private System.Windows.Forms.ToolStripButton italicToolStripButton;
        private System.Windows.Forms.ToolStripButton underlineToolStripButton;
        private System.Windows.Forms.ToolStripButton clearToolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton unformatToolStripButton;
        private System.Windows.Forms.ToolStripButton strikeToolStripButton;
        private System.Windows.Forms.ToolStripButton superscriptToolStripButton;
        private System.Windows.Forms.ToolStripButton subscriptToolStripButton;
        private System.Windows.Forms.ToolStripDropDownButton charsToolStripButton;
        private System.Windows.Forms.ToolStripButton keyboardToolStripButton;
        private System.Windows.Forms.ToolStripButton insertdateToolStripButton;
        private System.Windows.Forms.ToolStripButton inserttimeToolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    }
}
