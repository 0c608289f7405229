/*
 * A docked property grid showing whatever visitor SetCustomer was last given.
 */
using System;
using System.Windows.Forms;
using CuteSoft.Chat.WinClient;

namespace LiveSupport
{
    /// <summary>
    /// The selected visitor's properties in a grid; empty when no visitor is selected.
    /// </summary>
    public class CustomerInfo : UserControl
    {
        private PropertyGrid propertyGrid1;

        public CustomerInfo()
        {
            InitializeComponent();
            Localizer.Instance.Register(this);
        }

        public void SetCustomer(SupportCustomer customer)
        {
            // A null customer sets SelectedObject to null, which empties the grid; any other is
            // wrapped before being shown.
            propertyGrid1.SelectedObject = customer == null ? null : new WrappedObject(customer);
        }

        private void InitializeComponent()
        {
            this.propertyGrid1 = new PropertyGrid();
            this.SuspendLayout();
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.Dock = DockStyle.Fill;
            this.propertyGrid1.HelpVisible = false;
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.ToolbarVisible = false;
            // 
            // CustomerInfo
            // 
            this.Controls.Add(this.propertyGrid1);
            this.Name = "CustomerInfo";
            this.Size = new System.Drawing.Size(202, 389);
            this.ResumeLayout(false);
        }
    }
}
