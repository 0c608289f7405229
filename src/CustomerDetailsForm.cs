/*
 * Shows one visitor, of either customer type, in a property grid; both public constructors pass
 * the object and its display name to one private constructor.
 */
using System;
using System.Windows.Forms;
using CuteSoft.Chat.WinClient;

namespace LiveSupport
{
    /// <summary>
    /// Every property of a visitor in a read-only grid.
    /// </summary>
    public class CustomerDetailsForm : Form
    {
        private PropertyGrid propertyGrid1;
        private Button buttonClose;

        public CustomerDetailsForm(ChatCustomer customer)
            : this(customer, customer.DisplayName)
        {
        }

        public CustomerDetailsForm(SupportCustomer customer)
            : this(customer, customer.DisplayName)
        {
        }

        /// <summary>
        /// InitializeComponent sets the title to "Details" and must run first; the name is then
        /// appended, giving for example "Details - Visitor1".
        /// </summary>
        private CustomerDetailsForm(object customer, string name)
        {
            InitializeComponent();
            Localizer.Instance.Register(this);
            this.Text += " - " + name;
            propertyGrid1.SelectedObject = new WrappedObject(customer);
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void InitializeComponent()
        {
            this.propertyGrid1 = new PropertyGrid();
            this.buttonClose = new Button();
            this.SuspendLayout();
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.Dock = DockStyle.Fill;
            this.propertyGrid1.HelpVisible = false;
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.ToolbarVisible = false;
            // 
            // buttonClose
            // 
            this.buttonClose.Dock = DockStyle.Bottom;
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Text = "Close";
            this.buttonClose.Click += new EventHandler(this.buttonClose_Click);
            // 
            // CustomerDetailsForm
            // 
            this.CancelButton = this.buttonClose;
            this.ClientSize = new System.Drawing.Size(360, 420);
            this.Controls.Add(this.propertyGrid1);
            this.Controls.Add(this.buttonClose);
            this.MinimizeBox = false;
            this.Name = "CustomerDetailsForm";
            this.ShowInTaskbar = false;
            this.Text = "Details";
            this.ResumeLayout(false);
        }
    }
}
