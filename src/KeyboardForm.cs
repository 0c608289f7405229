/*
 * Builds a grid of letter buttons from a fixed table of rows, and lets the user type into a text
 * box by clicking them, with Shift, Space and Back buttons. Each key button keeps its letter in
 * Tag. The click handler reads that letter and, with Shift on, turns it into a capital or the
 * symbol above a digit. The caller reads SelectedText after the dialog closes with OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LiveSupport
{
    /// <summary>
    /// An on-screen keyboard: each key adds its letter to the text box (Shift gives capitals);
    /// OK gives what was typed as SelectedText.
    /// </summary>
    public class KeyboardForm : Form
    {
        private static readonly string[] rows = {
            "`1234567890-=", "qwertyuiop[]\\", "asdfghjkl;'", "zxcvbnm,./",
            "àáâãäåæçèéêëìíî", "ïñòóôõöøùúûüýÿß", "αβγδεζηθικλμνξπ", "ρστυφχψωабвгдеж"
        };
        /// <summary>
        /// Same positions as rows[0]: "1" at index 1 maps to "!", and "=" at index 12 maps to "+".
        /// </summary>
        private const string shifted = "~!@#$%^&*()_+";

        public KeyboardForm()
        {
            InitializeComponent();
            Localizer.Instance.Register(this);
            for (int r = 0; r < rows.Length; r++)
            {
                for (int c = 0; c < rows[r].Length; c++)
                {
                    Button key = new Button();
                    key.Text = rows[r][c].ToString();
                    key.Tag = key.Text;
                    // Each of the first four rows is shifted 10 pixels further right than the one
                    // above; row 7 sits at y 250 and ends at 278, above the button row at 282.
                    key.SetBounds(8 + c * 30 + (r < 4 ? r * 10 : 0), 40 + r * 30, 28, 28);
                    key.Click += new EventHandler(key_Click);
                    this.keysPanel.Controls.Add(key);
                }
            }
        }

        /// <summary>
        /// The whole text of the box, not only its selection.
        /// </summary>
        public string SelectedText
        {
            get { return this.textBox1.Text; }
        }

        private void key_Click(object sender, EventArgs e)
        {
            string key = (string)((Button)sender).Tag;
            // Shift is a toggle, so it stays on for every key until it is clicked again.
            if (this.shiftCheckBox.Checked)
            {
                int digit = rows[0].IndexOf(key);
                key = digit >= 0 ? shifted[digit].ToString() : key.ToUpperInvariant();
            }
            this.textBox1.SelectedText = key;
            this.textBox1.Focus();
        }

        private void spaceButton_Click(object sender, EventArgs e)
        {
            this.textBox1.SelectedText = " ";
            this.textBox1.Focus();
        }

        private void backButton_Click(object sender, EventArgs e)
        {
            // With nothing selected, the character before the caret is selected so the next line
            // deletes it; at the start of the box nothing changes.
            if (this.textBox1.SelectionLength == 0 && this.textBox1.SelectionStart > 0)
            {
                this.textBox1.Select(this.textBox1.SelectionStart - 1, 1);
            }
            this.textBox1.SelectedText = "";
            this.textBox1.Focus();
        }

        private void InitializeComponent()
        {
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.keysPanel = new System.Windows.Forms.Panel();
            this.shiftCheckBox = new System.Windows.Forms.CheckBox();
            this.spaceButton = new System.Windows.Forms.Button();
            this.backButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.keysPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(8, 8);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(460, 20);
            this.textBox1.TabIndex = 0;
            // 
            // keysPanel
            // 
            this.keysPanel.Controls.Add(this.textBox1);
            this.keysPanel.Controls.Add(this.shiftCheckBox);
            this.keysPanel.Controls.Add(this.spaceButton);
            this.keysPanel.Controls.Add(this.backButton);
            this.keysPanel.Controls.Add(this.okButton);
            this.keysPanel.Controls.Add(this.cancelButton);
            this.keysPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.keysPanel.Name = "keysPanel";
            // 
            // shiftCheckBox
            // 
            this.shiftCheckBox.Appearance = System.Windows.Forms.Appearance.Button;
            this.shiftCheckBox.Location = new System.Drawing.Point(8, 282);
            this.shiftCheckBox.Name = "shiftCheckBox";
            this.shiftCheckBox.Size = new System.Drawing.Size(60, 28);
            this.shiftCheckBox.TabIndex = 1;
            this.shiftCheckBox.Text = "Shift";
            this.shiftCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // spaceButton
            // 
            this.spaceButton.Location = new System.Drawing.Point(74, 282);
            this.spaceButton.Name = "spaceButton";
            this.spaceButton.Size = new System.Drawing.Size(180, 28);
            this.spaceButton.TabIndex = 2;
            this.spaceButton.Text = "Space";
            this.spaceButton.Click += new System.EventHandler(this.spaceButton_Click);
            // 
            // backButton
            // 
            this.backButton.Location = new System.Drawing.Point(260, 282);
            this.backButton.Name = "backButton";
            this.backButton.Size = new System.Drawing.Size(60, 28);
            this.backButton.TabIndex = 3;
            this.backButton.Text = "Back";
            this.backButton.Click += new System.EventHandler(this.backButton_Click);
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(326, 282);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(68, 28);
            this.okButton.TabIndex = 4;
            this.okButton.Text = "OK";
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(400, 282);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(68, 28);
            this.cancelButton.TabIndex = 5;
            this.cancelButton.Text = "Cancel";
            // 
            // KeyboardForm
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(476, 318);
            this.Controls.Add(this.keysPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "KeyboardForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Universal Keyboard";
            this.keysPanel.ResumeLayout(false);
            this.keysPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Panel keysPanel;
        private System.Windows.Forms.CheckBox shiftCheckBox;
        private System.Windows.Forms.Button spaceButton;
        private System.Windows.Forms.Button backButton;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
    }
}
