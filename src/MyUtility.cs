using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Web;
using System.Windows.Forms;

namespace LiveSupport
{
    public static class MyUtility
    {
        /// <summary>
        /// Shows the form, restores it when minimized and brings it to the front.
        /// </summary>
        public static void MakeVisible(Form form)
        {
            form.Show();
            if (form.WindowState == FormWindowState.Minimized)
            {
                form.WindowState = FormWindowState.Normal;
            }
            form.BringToFront();
            form.Activate();
        }

        /// <summary>
        /// The text shown for a visitor status; an unknown status shows as it is.
        /// </summary>
        public static string GetCustomerStatusText(string status)
        {
            switch (status)
            {
                case "VISIT":
                    return "Visiting";
                case "WAIT":
                    return "Waiting";
                case "INVITE":
                    return "Invited";
                case "SERVICE":
                    return "In service";
                case "NOASK":
                    return "Not asking";
                default:
                    return status;
            }
        }

        /// <summary>
        /// True when the control, or one of its parents, is sited in a designer.
        /// </summary>
        public static bool IsDesignMode(Control control)
        {
            for (Control c = control; c != null; c = c.Parent)
            {
                if (c.Site != null && c.Site.DesignMode)
                    return true;
            }
            return false;
        }

        public static bool IsActiveForm(Form form)
        {
            return Form.ActiveForm == form;
        }

        /// <summary>
        /// Downloads the image (a URL relative to the server, or absolute) in the background and
        /// sets it on the menu item when it arrives; when it cannot be loaded, the item's tooltip
        /// tells why.
        /// </summary>
        public static void LoadImageForMenuItem(ToolStripItem item, string url)
        {
            WebRequest request = WebRequest.Create(new Uri(new Uri(MyApp.BaseUrl), url));
            request.BeginGetResponse(AsyncManager.Wrap(delegate(IAsyncResult ar)
            {
                using (WebResponse response = request.EndGetResponse(ar))
                using (Stream stream = response.GetResponseStream())
                {
                    MemoryStream data = new MemoryStream();
                    stream.CopyTo(data);
                    item.Image = Image.FromStream(data);
                }
            }, delegate(Exception err)
            {
                item.ToolTipText = err.Message;
            }), null);
        }

        public static string HtmlEncode(string text)
        {
            return HttpUtility.HtmlEncode(text);
        }
    }
}
