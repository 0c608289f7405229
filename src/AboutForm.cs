/*
 * Shows a fixed About dialog with the product name and version taken from the assembly that holds
 * AboutForm. One OK button is both accept and cancel button, so Enter and Esc also close it.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace LiveSupport
{
    /// <summary>
    /// The program's name and version, read from its assembly.
    /// </summary>
    public class AboutForm : Form
    {
        private Label labelProduct;
        private Label labelVersion;
        private Button buttonOK;

        public string VersionText = "Version {0}";

        public AboutForm()
        {
            InitializeComponent();
            Localizer.Instance.Register(this);
            Assembly assembly = typeof(AboutForm).Assembly;
            AssemblyProductAttribute product = (AssemblyProductAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyProductAttribute));
            // Uses the AssemblyProduct attribute when the assembly has one, otherwise the
            // assembly's simple name.
            labelProduct.Text = product != null ? product.Product : assembly.GetName().Name;
            labelVersion.Text = String.Format(VersionText, assembly.GetName().Version);
            // Adds the product name to the caption that InitializeComponent set, giving "About"
            // plus the product name.
            Text = Text + " " + labelProduct.Text;
        }

        private void InitializeComponent()
        {
            labelProduct = new Label();
            labelVersion = new Label();
            buttonOK = new Button();
            SuspendLayout();
            // 
            // labelProduct
            // 
            labelProduct.Font = new Font(Font.FontFamily, 12F, FontStyle.Bold);
            labelProduct.Location = new Point(12, 14);
            labelProduct.Name = "labelProduct";
            labelProduct.Size = new Size(270, 24);
            // 
            // labelVersion
            // 
            labelVersion.Location = new Point(12, 44);
            labelVersion.Name = "labelVersion";
            labelVersion.Size = new Size(270, 20);
            // 
            // buttonOK
            // 
            buttonOK.DialogResult = DialogResult.OK;
            buttonOK.Location = new Point(207, 74);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new Size(75, 24);
            buttonOK.Text = "OK";
            // 
            // AboutForm
            // 
            AcceptButton = buttonOK;
            CancelButton = buttonOK;
            ClientSize = new Size(294, 110);
            Controls.Add(labelProduct);
            Controls.Add(labelVersion);
            Controls.Add(buttonOK);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AboutForm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "About";
            ResumeLayout(false);
        }
    }
}
