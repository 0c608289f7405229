using System;
using System.Windows.Forms;

namespace LiveSupport
{
    /// <summary>
    /// Canned links: a URL and its title, kept as the agent's private property "CannedUrls". A
    /// chosen link goes in at the editor's caret.
    /// </summary>
    public class UrlsForm : CannedItemsForm
    {
        public const string PropertyName = "CannedUrls";

        public UrlsForm()
            : base(PropertyName, "Canned URLs", "URL", "Title")
        {
        }

        public static string[] GetUrls()
        {
            return GetItems(PropertyName).AllKeys;
        }

        public static string GetUrlText(string url)
        {
            return GetItems(PropertyName)[url];
        }

        public static string ChooseUrl(IWin32Window owner)
        {
            return Choose(new UrlsForm(), owner);
        }

        public static void ShowConfig(IWin32Window owner)
        {
            Organize(new UrlsForm(), owner);
        }
    }
}
