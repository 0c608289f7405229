/*
 * Hosts an editable HTML page inside an HtmlControl, with two tool strips of formatting and
 * insertion commands around it. HtmlBox_Load fills the special-character menu from the
 * SpecialChars app setting, writes a skeleton page with a base URL and stylesheet, makes the body
 * content-editable and hooks the key events. Key presses raise HTMLKeyPress and, for a plain
 * Enter, HTMLEnterKeyPress, while key up turns text codes recognised by ImageHelper into images.
 * Most insertions go through InsertHTML, which pastes at the current selection, and content
 * setters and key up call the OnContentChanged hook. Spell checking runs on a plain-text copy of
 * the content, and its word events edit the body by searching for the word.
 */
using System;
using System.Windows.Forms;

using System.Reflection;
using System.ComponentModel;
using System.Drawing;
using mshtml;
using System.Configuration;
using NetSpell.SpellChecker;
using NetSpell.SpellChecker.Dictionary;
using Microsoft.Win32;

namespace LiveSupport {
    public partial class HtmlBox : UserControl {
        /// <summary>
        /// One checker is kept for the control's lifetime; ShowSpellCheck reattaches its handlers
        /// on each call, so the instance must not be replaced between calls.
        /// </summary>
        private NetSpell.SpellChecker.Spelling spelling = new NetSpell.SpellChecker.Spelling();

        public HtmlBox() {
            InitializeComponent();
            Localizer.Instance.Register(this);
        }


        private void HtmlBox_Load(object sender, EventArgs e) {
            // At design time there is no app configuration or live page to set up, so the rest of
            // the load is skipped.
            if (MyUtility.IsDesignMode(this)) {
                return;
            }
            // Entries may be split by '|' or ','; empty entries are dropped, so "a|b,,c" gives
            // three items a, b and c. Each entry is later inserted as HTML, not as literal text.
            string specialChars = ConfigurationManager.AppSettings["SpecialChars"];
            if (!string.IsNullOrEmpty(specialChars)) {
                foreach (string line in specialChars.Split(new char[] { '|', ',' }, StringSplitOptions.RemoveEmptyEntries)) {
                    ToolStripMenuItem item = new ToolStripMenuItem();
                    item.Text = line;
                    item.Tag = line;
                    item.Click += new EventHandler(charitem_Click);
                    this.charsToolStripButton.DropDownItems.Add(item);
                }
            }
            // The inner document must exist before it is opened and written below.
            this.editbox.EnsureDocument();
            // Missing.Value stands for an omitted optional argument in the COM call to open.
            object thisMissing = System.Reflection.Missing.Value;
            IHTMLDocument2 doc;
            {
                doc = this.editbox.Document;
                doc.open("about:blank", thisMissing, thisMissing, thisMissing);
                doc.write("<html><head><meta http-equiv='content-type' content='text/html; charset=utf-8' />");
                // The base element makes relative URLs, such as the 'images/msn/' paths pasted in
                // HandleKeyUpEvent, resolve against MyApp.BaseUrl.
                doc.write("<base href='" + MyApp.BaseUrl + "'/>");
                // Backslashes in the local path are turned into forward slashes so the file URL is
                // well formed.
                doc.write("<link rel=stylesheet href='file:///" + MyApp.CombineBaseDir("style.css").Replace('\\', '/') + "'/>");
                doc.write("</head><body style='overflow-y:scroll;' scroll='true'></body></html>");
                doc.close();
                // The body only exists once the written page is closed, so styling and editability
                // are set after close.
                this.editbox.Document.body.style.margin = "4px";
                (this.editbox.Document.body as IHTMLElement3).contentEditable = "true";
                // DelegateDispatcher wraps each handler as an object the document can call back;
                // the handlers read the key from the window's current event, not from their
                // arguments.
                this.editbox.Document.attachEvent("onkeypress", new DelegateDispatcher(HandleKeyEvent, this, EventArgs.Empty));
                this.editbox.Document.attachEvent("onkeyup", new DelegateDispatcher(HandleKeyUpEvent, this, EventArgs.Empty));

            }
        }

        /// <summary>
        /// Inserts the item's Tag, the configured entry text, at the caret as HTML.
        /// </summary>
        void charitem_Click(object sender, EventArgs e) {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            string charText = (string)item.Tag;
            InsertHTML(charText);
        }

        /// <summary>
        /// Raised for every key press in the page; HTMLEnterKeyPress follows only for a plain
        /// Enter.
        /// </summary>
        public event EventHandler HTMLKeyPress;
        public event EventHandler HTMLEnterKeyPress;

        void HandleKeyEvent(object sender, EventArgs args) {
            if (HTMLKeyPress != null) {
                HTMLKeyPress(this, EventArgs.Empty);
            }
            // For Enter, Shift+Enter and Ctrl+Enter keep the browser's own line
            // break. Plain Enter is cancelled and raised as HTMLEnterKeyPress instead.
            // HTMLKeyPress has already fired for every key, Enter included.
            if (this.editbox.Window.@event.keyCode == (int)Keys.Enter) {
                if (this.editbox.Window.@event.shiftKey || this.editbox.Window.@event.ctrlKey) {
                    return;
                }
                // Setting returnValue to false cancels the browser's default line break for this
                // key press.
                this.editbox.Window.@event.returnValue = false;
                if (HTMLEnterKeyPress != null) {
                    HTMLEnterKeyPress(this, EventArgs.Empty);
                }
            }

        }
        /// <summary>
        /// Looks at up to six characters before the caret after each key release and lets
        /// ImageHelper decide whether they end in a known code; the content-changed hook runs in
        /// every case.
        /// </summary>
        void HandleKeyUpEvent(object sender, EventArgs args) {
            // A selected image gives a control range, which holds no text to look at.
            IHTMLTxtRange range = this.editbox.Document.selection.createRange() as IHTMLTxtRange;
            if (range == null) {
                OnContentChanged(EventArgs.Empty);
                return;
            }
            IHTMLTxtRange range2 = range.duplicate();
            // Moving the collapsed range back six characters and extending its end by six yields
            // the six characters ending at the caret, or fewer near the start of the body.
            range2.move("character", -6);
            range2.moveEnd("character", 6);
            string text = range2.text;
            string key;
            int val;
            if (ImageHelper.Test(text, out key, out val)) {
                // The replaced span is the key.Length characters before the caret, so a code of
                // length 2 replaces just the last two characters typed with the image, which
                // carries the code as its title.
                range2 = range.duplicate();
                range2.move("character", -key.Length);
                range2.moveEnd("character", key.Length);
                range2.select();
                range2.pasteHTML("<img title='" + key + "' width='19' height='19' src='images/msn/" + val + ".gif' meaning='[MSNImage=" + val + ".gif]'/>");
            }
            OnContentChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Puts the caret at the end of the content by taking the selection range, extending its
        /// end by up to 10000 words, collapsing to that end and selecting it.
        /// </summary>
        void MoveToEnd() {
            editbox.Document.focus();
            IHTMLTxtRange range = (editbox.Document.selection.createRange() as IHTMLTxtRange);
            if (range == null) {
                // A control selection has no text range, so a text range over the body is created
                // through a late-bound call instead.
                range = (
                    IHTMLTxtRange)(editbox.Document.body.GetType().InvokeMember("createTextRange", BindingFlags.InvokeMethod, null, editbox.Document.body, null));
            }
            range.moveEnd("word", 10000);
            range.collapse(false);
            range.select();
        }

        /// <summary>
        /// Same strip as ToolBar; hidden from the designer so hosting forms do not serialize it.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public ToolStrip TopToolStrip {
            get {
                return toolStrip1;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public ToolStrip BottomToolStrip {
            get {
                return toolStrip2;
            }
        }
        /// <summary>
        /// Reading returns the body's markup; writing null is treated as empty, replaces the body,
        /// moves the caret to the end and raises the content-changed hook.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public string HTMLContent {

            get {
                return this.editbox.Document.body.innerHTML;
            }
            set {
                if (value == null) {
                    value = "";
                }
                this.editbox.Document.body.innerHTML = value;
                MoveToEnd();
                OnContentChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Writing sets innerText, so any markup characters in the value appear as text rather than
        /// being parsed.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public string TextContent {

            get {
                return this.editbox.Document.body.innerText;
            }
            set {
                if (value == null) {
                    value = "";
                }
                this.editbox.Document.body.innerText = value;
                MoveToEnd();
                OnContentChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Null or empty input is ignored. The HTML is pasted over the current text selection; when
        /// the selection is a control range, a text range created from the body is used instead.
        /// </summary>
        public void InsertHTML(string html) {
            if (string.IsNullOrEmpty(html)) {
                return;
            }
            IHTMLTxtRange range = this.editbox.Document.selection.createRange() as IHTMLTxtRange;
            if (range == null) {
                range = this.editbox.Document.body.GetType().InvokeMember("createTextRange",
                        BindingFlags.InvokeMethod, null, this.editbox.Document.body, null) as IHTMLTxtRange;
            }
            range.pasteHTML(html);
        }

        /// <summary>
        /// Empty hook for subclasses, called after content setters and after every key release in
        /// the page.
        /// </summary>
        protected virtual void OnContentChanged(EventArgs args) {
        }


        /// <summary>
        /// Removing each handler before adding it keeps exactly one subscription per handler
        /// however often this runs, since removing an unattached delegate does nothing. The checker
        /// gets TextContent, and the result is the negation of SpellCheck's return value; showform
        /// decides whether the checker shows its dialog.
        /// </summary>
        public bool ShowSpellCheck(bool showform) {

            spelling.DeletedWord -= new Spelling.DeletedWordEventHandler(spelling_DeletedWord);
            spelling.ReplacedWord -= new Spelling.ReplacedWordEventHandler(spelling_ReplacedWord);
            spelling.DeletedWord += new Spelling.DeletedWordEventHandler(spelling_DeletedWord);
            spelling.ReplacedWord += new Spelling.ReplacedWordEventHandler(spelling_ReplacedWord);
            spelling.Text = this.TextContent;

            spelling.SuggestionForm.TopMost = true;
            if (spelling.ShowDialog != showform) {
                spelling.ShowDialog = showform;
            }
            bool errorFound = spelling.SpellCheck();
            return !errorFound;
        }



        /// <summary>
        /// Exposes the inner document itself, so callers can run commands or read the DOM directly.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public mshtml.HTMLDocument Document {
            get {
                return this.editbox.Document;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ToolStrip ToolBar {
            get {
                return this.toolStrip1;
            }
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ToolStrip SecondToolBar {
            get {
                return this.toolStrip2;
            }
        }


        /// <summary>
        /// Searches the whole body from its start and clears the first whole-word match of the
        /// word, then returns the caret to the end.
        /// </summary>
        void spelling_DeletedWord(object sender, NetSpell.SpellChecker.SpellingEventArgs e) {
            IHTMLTxtRange range = editbox.Document.body.GetType().InvokeMember("createTextRange",
                        BindingFlags.InvokeMethod, null, editbox.Document.body, null) as IHTMLTxtRange;
            // Flag 2 makes findText match whole words only. A count of 0 searches the whole range,
            // here the body, where another count would limit the search to that many characters.
            if (range.findText(e.Word, 0, 2)) {
                range.text = "";
            }
            MoveToEnd();
        }

        void spelling_ReplacedWord(object sender, NetSpell.SpellChecker.ReplaceWordEventArgs e) {
            IHTMLTxtRange range = editbox.Document.body.GetType().InvokeMember("createTextRange",
                        BindingFlags.InvokeMethod, null, editbox.Document.body, null) as IHTMLTxtRange;
            if (range.findText(e.Word, 0, 2)) {
                // The match is selected before its text is replaced, so the new word ends up where
                // the old one was.
                range.select();
                range.text = e.ReplacementWord;
            }
            MoveToEnd();
        }

        private void spellToolStripButton_Click(object sender, EventArgs e) {
            ShowSpellCheck(true);
        }

        /// <summary>
        /// With no UI requested, the browser toggles bold on the current selection.
        /// </summary>
        private void boldToolStripButton_Click(object sender, EventArgs e) {
            this.editbox.Document.execCommand("bold", false, null);
        }

        private void italicToolStripButton_Click(object sender, EventArgs e) {
            this.editbox.Document.execCommand("italic", false, null);
        }
        private void underlineToolStripButton_Click(object sender, EventArgs e) {
            this.editbox.Document.execCommand("underline", false, null);
        }
        private void strikeToolStripButton_Click(object sender, EventArgs e) {
            this.editbox.Document.execCommand("strikethrough", false, null);

        }

        private void linkToolStripButton_Click(object sender, EventArgs e) {
            // Passing true for showUI lets the browser show its own prompt for the link address.
            this.editbox.Document.execCommand("CreateLink", true, null);
        }

        private void unformatToolStripButton_Click(object sender, EventArgs e) {
            // Writing the visible text back through the TextContent setter drops all markup,
            // including images, and moves the caret to the end.
            this.TextContent = this.TextContent;
        }

        private void clearToolStripButton_Click(object sender, EventArgs e) {
            // Goes through the HTMLContent setter so the content-changed hook also runs.
            this.HTMLContent = "";

        }

        private void cutToolStripButton_Click(object sender, EventArgs e) {
            this.editbox.Document.execCommand("Cut", true, null);

        }

        private void copyToolStripButton_Click(object sender, EventArgs e) {
            this.editbox.Document.execCommand("Copy", true, null);

        }

        private void pasteToolStripButton_Click(object sender, EventArgs e) {
            this.editbox.Document.execCommand("Paste", true, null);
        }

        private void deleteToolStripButton_Click(object sender, EventArgs e) {
            this.editbox.Document.execCommand("Delete", true, null);

        }

        private void undoToolStripButton_Click(object sender, EventArgs e) {
            this.editbox.Document.execCommand("Undo", true, null);
        }

        private void redoToolStripButton_Click(object sender, EventArgs e) {
            this.editbox.Document.execCommand("Redo", true, null);
        }

        /// <summary>
        /// The menu is rebuilt on every opening so it reflects the current snippet list, with an
        /// Organize entry added last. Choosing a snippet replaces the whole content instead of
        /// inserting at the caret; each item's tooltip shows the snippet HTML.
        /// </summary>
        private void snippetsToolStripButton_DropDownOpening(object sender, EventArgs e) {
            this.snippetsToolStripButton.DropDownItems.Clear();
            foreach (string name in SnippetsForm.GetSnippetNames()){
                ToolStripMenuItem item = new ToolStripMenuItem();
                item.Text = name;
                item.Tag = name;
                item.ToolTipText = SnippetsForm.GetSnippetHtml(name);
                item.Image = Properties.Resources.smallnote;

                item.Click += new EventHandler(snippetMenu_Click);
                this.snippetsToolStripButton.DropDownItems.Add(item);
            }

            ToolStripMenuItem organize = new ToolStripMenuItem();
            organize.Text = "Organize";
            organize.ToolTipText = "Organize";
            organize.Image = Properties.Resources.Organize;
            // Content is replaced only when the chooser returns a non-empty snippet.
            organize.Click += delegate {
                string message = SnippetsForm.ChooseSnippet(this);
                if (!string.IsNullOrEmpty(message)) {
                    this.HTMLContent = message;
                }
            };
            this.snippetsToolStripButton.DropDownItems.Add(organize);
                
        }

        void snippetMenu_Click(object sender, EventArgs e) {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            string message = SnippetsForm.GetSnippetHtml((string)item.Tag);
            if (!string.IsNullOrEmpty(message)) {
                this.HTMLContent = message;
            }
        }

        /// <summary>
        /// Rebuilt on each opening; a URL with a title is shown by that title with the URL as
        /// tooltip, otherwise by the URL itself.
        /// </summary>
        private void urlsToolStripButton_DropDownOpening(object sender, EventArgs e) {
            this.urlsToolStripButton.DropDownItems.Clear();
            foreach (string url in UrlsForm.GetUrls()) {
                ToolStripMenuItem item = new ToolStripMenuItem();
                string title = UrlsForm.GetUrlText(url);
                if (string.IsNullOrEmpty(title)) {
                    item.Text = url;
                } else {
                    item.Text = title;
                    item.ToolTipText = url;
                }
                item.Image = Properties.Resources.smalllink;
                item.Tag = url;
                item.Click += new EventHandler(urlMenu_Click);
                this.urlsToolStripButton.DropDownItems.Add(item);
            }

            ToolStripMenuItem organize = new ToolStripMenuItem();
            organize.Text = "Organize";
            organize.ToolTipText = "Organize";
            organize.Image = Properties.Resources.Organize;
            organize.Click += delegate {
                string url = UrlsForm.ChooseUrl(this);
                if (!string.IsNullOrEmpty(url)) {
                    AddUrl(url);
                }
            };
            this.urlsToolStripButton.DropDownItems.Add(organize);
        }

        void urlMenu_Click(object sender, EventArgs e) {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            string url = (string)item.Tag;
            AddUrl(url);
        }
        /// <summary>
        /// Inserts a link opening in a new window at the caret; when the URL has no stored title
        /// the URL is also the link text, so a URL u gives the link text u.
        /// </summary>
        void AddUrl(string url) {
            string title = UrlsForm.GetUrlText(url);
            if (string.IsNullOrEmpty(title)) {
                title = url;
            }
            this.InsertHTML("<a href='" + url + "' target=_blank>" + title + "</a>");
            
        }

        /// <summary>
        /// Rebuilt on each opening; choosing an entry, or one picked through Organize, inserts an
        /// img element for that URL at the caret.
        /// </summary>
        private void imagesToolStripButton_DropDownOpening(object sender, EventArgs e) {
            this.imagesToolStripButton.DropDownItems.Clear();
            foreach (string url in ImagesForm.GetImages()) {
                ToolStripMenuItem item = new ToolStripMenuItem();
                item.Text = url;
                item.Tag = url;
                MyUtility.LoadImageForMenuItem(item, url);
                item.Click += new EventHandler(imageMenu_Click);
                this.imagesToolStripButton.DropDownItems.Add(item);
            }
            ToolStripMenuItem organize = new ToolStripMenuItem();
            organize.Text = "Organize";
            organize.ToolTipText = "Organize";
            organize.Image = Properties.Resources.Organize;
            organize.Click += delegate {
                string url = ImagesForm.ChooseImage(this);
                if (!string.IsNullOrEmpty(url)) {
                    this.InsertHTML("<img src='" + url + "' />");
                }
            };
            this.imagesToolStripButton.DropDownItems.Add(organize);
        }

        void imageMenu_Click(object sender, EventArgs e) {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            string url = (string)item.Tag;

            this.InsertHTML("<img src='" + url + "' />");
        }

        /// <summary>
        /// Nothing is rebuilt here, since the special-character items are added once in
        /// HtmlBox_Load.
        /// </summary>
        private void charsToolStripButton_DropDownOpening(object sender, EventArgs e) {
            
        }

        private void keyboardToolStripButton_Click(object sender, EventArgs e) {
            using (KeyboardForm form = new KeyboardForm()) {
                if (DialogResult.OK == form.ShowDialog(this)) {
                    // The selected text is passed through MyUtility.HtmlEncode before it is
                    // inserted as HTML.
                    this.InsertHTML(MyUtility.HtmlEncode(form.SelectedText));
                }
            }
        }

        private void superscriptToolStripButton_Click(object sender, EventArgs e) {
            this.Document.execCommand("SuperScript", false, null);
        }

        private void subscriptToolStripButton_Click(object sender, EventArgs e) {
            this.Document.execCommand("SubScript", false, null);
        }

        private void insertdateToolStripButton_Click(object sender, EventArgs e) {
            // Uses the current culture's short date format and inserts it at the caret.
            this.InsertHTML(DateTime.Now.ToShortDateString());
        }

        private void inserttimeToolStripButton_Click(object sender, EventArgs e) {
            this.InsertHTML(DateTime.Now.ToShortTimeString());
        }

        /// <summary>
        /// Appends the item to the lower strip, after the strip's existing items.
        /// </summary>
        public void AddButton(ToolStripItem item) {
            this.toolStrip2.Items.Add(item);
        }

    }
}
