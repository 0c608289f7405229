using System;

namespace LiveSupport
{
    /// <summary>
    /// The emoticon codes the editor replaces with their images (images/msn/N.gif on the server).
    /// </summary>
    public static class ImageHelper
    {
        // Code and image number; a longer code comes before a shorter one it ends with.
        static readonly string[] codes = {
            ":-)", "1", ":)", "1", ":-(", "2", ":(", "2", ";-)", "3", ";)", "3", ":-D", "4", ":D", "4",
            ":-P", "5", ":P", "5", ":-O", "6", ":O", "6", ":-S", "7", ":'(", "8", ":-|", "9", ":-$", "10",
            "8-)", "11", ":-@", "12", "(Y)", "13", "(N)", "14", "(L)", "15", "(H)", "16"
        };

        /// <summary>
        /// True when the text ends with an emoticon code (letters in any case): key is the code as
        /// typed and val its image number.
        /// </summary>
        public static bool Test(string text, out string key, out int val)
        {
            for (int i = 0; text != null && i < codes.Length; i += 2)
            {
                if (text.EndsWith(codes[i], StringComparison.OrdinalIgnoreCase))
                {
                    key = text.Substring(text.Length - codes[i].Length);
                    val = int.Parse(codes[i + 1]);
                    return true;
                }
            }
            key = null;
            val = 0;
            return false;
        }
    }
}
