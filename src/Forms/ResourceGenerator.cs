/*
 * A small dialog that lets the user pick a file, then has Localizer.Instance.WriteTemplate write
 * to it and reports the full path used.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace LiveSupport.Forms
{
    /// <summary>
    /// Writes the texts of every control registered with the Localizer to a file, which once
    /// translated and named by the "LocalizeFile" setting translates the program.
    /// </summary>
    public class ResourceGenerator : Form
    {
        private Label labelFile;
        private TextBox textFile;
        private Button buttonBrowse;
        private Button buttonGenerate;
        private Button buttonClose;
        private Label labelResult;

        public string ResultMessage = "The texts were written to {0}";

        public ResourceGenerator()
        {
            InitializeComponent();
            Localizer.Instance.Register(this);
            // The default file sits in the program's base directory.
            textFile.Text = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LiveSupport.lang.txt");
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                // The save dialog starts from the path currently in the box.
                dialog.FileName = textFile.Text;
                dialog.Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    textFile.Text = dialog.FileName;
            }
        }

        private void buttonGenerate_Click(object sender, EventArgs e)
        {
            // GetFullPath resolves a relative entry against the current directory, so "lang.txt"
            // is reported as an absolute path; the same full path is given to WriteTemplate and
            // shown.
            string file = Path.GetFullPath(textFile.Text);
            Localizer.Instance.WriteTemplate(file);
            labelResult.Text = String.Format(ResultMessage, file);
        }

        private void InitializeComponent()
        {
            labelFile = new Label();
            textFile = new TextBox();
            buttonBrowse = new Button();
            buttonGenerate = new Button();
            buttonClose = new Button();
            labelResult = new Label();
            SuspendLayout();
            // 
            // labelFile
            // 
            labelFile.Location = new Point(12, 12);
            labelFile.Name = "labelFile";
            labelFile.Size = new Size(420, 18);
            labelFile.Text = "Write the texts of every window opened so far to:";
            // 
            // textFile
            // 
            textFile.Location = new Point(12, 34);
            textFile.Name = "textFile";
            textFile.Size = new Size(400, 20);
            // 
            // buttonBrowse
            // 
            buttonBrowse.Location = new Point(418, 32);
            buttonBrowse.Name = "buttonBrowse";
            buttonBrowse.Size = new Size(75, 24);
            buttonBrowse.Text = "Browse...";
            buttonBrowse.Click += new EventHandler(buttonBrowse_Click);
            // 
            // labelResult
            // 
            labelResult.Location = new Point(12, 64);
            labelResult.Name = "labelResult";
            labelResult.Size = new Size(480, 36);
            // 
            // buttonGenerate
            // 
            buttonGenerate.Location = new Point(337, 106);
            buttonGenerate.Name = "buttonGenerate";
            buttonGenerate.Size = new Size(75, 24);
            buttonGenerate.Text = "Generate";
            buttonGenerate.Click += new EventHandler(buttonGenerate_Click);
            // 
            // buttonClose
            // 
            buttonClose.DialogResult = DialogResult.Cancel;
            buttonClose.Location = new Point(418, 106);
            buttonClose.Name = "buttonClose";
            buttonClose.Size = new Size(75, 24);
            buttonClose.Text = "Close";
            // 
            // ResourceGenerator
            // 
            AcceptButton = buttonGenerate;
            CancelButton = buttonClose;
            ClientSize = new Size(505, 142);
            Controls.Add(labelFile);
            Controls.Add(textFile);
            Controls.Add(buttonBrowse);
            Controls.Add(labelResult);
            Controls.Add(buttonGenerate);
            Controls.Add(buttonClose);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ResourceGenerator";
            ShowInTaskbar = false;
            Text = "Generate Resources";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
