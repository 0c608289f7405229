using System;
using System.Windows.Forms;

namespace LiveSupport
{
    /// <summary>
    /// Canned images: image URLs (absolute, or relative to the server), kept as the agent's
    /// private property "CannedImages". A chosen image goes in at the editor's caret.
    /// </summary>
    public class ImagesForm : CannedItemsForm
    {
        public const string PropertyName = "CannedImages";

        public ImagesForm()
            : base(PropertyName, "Canned Images", "Image URL", null)
        {
        }

        public static string[] GetImages()
        {
            return GetItems(PropertyName).AllKeys;
        }

        public static string ChooseImage(IWin32Window owner)
        {
            return Choose(new ImagesForm(), owner);
        }

        public static void ShowConfig(IWin32Window owner)
        {
            Organize(new ImagesForm(), owner);
        }
    }
}
