using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using mshtml;

namespace LiveSupport.Controls
{
    /// <summary>
    /// Shows an HTML document as text (images as [title]) and, while its body is contentEditable,
    /// edits it: keys go to the document at the caret, after its onkeypress handlers have had
    /// them (a handler setting window.event.returnValue to false cancels the key), and its
    /// onkeyup handlers hear every key release.
    /// </summary>
    public class HtmlControl : TextBox
    {
        private HTMLDocument _document;
        // The offset in Text of each atom of the body, then of the end.
        private List<int> _map = new List<int>();
        private bool _showing;
        private bool _applyControlStyle;

        public HtmlControl()
        {
            Multiline = true;
            AcceptsReturn = true;
            ReadOnly = true;
            ShortcutsEnabled = false;
            BackColor = SystemColors.Window;
            ScrollBars = ScrollBars.Vertical;
        }

        /// <summary>True: the view has no border, so it blends into the control around it.</summary>
        public bool ApplyControlStyle
        {
            get { return _applyControlStyle; }
            set
            {
                _applyControlStyle = value;
                BorderStyle = value ? BorderStyle.None : BorderStyle.Fixed3D;
            }
        }

        public HTMLDocument Document
        {
            get
            {
                EnsureDocument();
                return _document;
            }
        }

        public IHTMLWindow2 Window
        {
            get { return Document.parentWindow; }
        }

        public void EnsureDocument()
        {
            if (_document != null)
                return;
            _document = new HTMLDocument();
            _document.Changed += delegate { ShowDocument(); };
            _document.Focused += delegate { Focus(); };
        }

        /// <summary>Loads the file into the document; it is parsed before this returns.</summary>
        public void LoadDocument(string path, bool wait)
        {
            IHTMLDocument2 doc = Document;
            doc.open("about:blank", null, null, null);
            doc.write(File.ReadAllText(path));
            doc.close();
        }

        private bool Editable
        {
            get { return ((IHTMLElement3)Document.body).contentEditable == "true"; }
        }

        private void ShowDocument()
        {
            _map.Clear();
            string text = ((HTMLElement)_document.body).GetViewText(_map);
            IHTMLTxtRange range = (IHTMLTxtRange)_document.selection.createRange();
            int start = _map[Offset(range, true)], end = _map[Offset(range, false)];
            _showing = true;
            if (Text != text)
                Text = text;
            // Selecting again what is selected would move the anchor to the start.
            if (SelectionStart != start || SelectionLength != end - start)
                Select(start, end - start);
            ScrollToCaret();
            _showing = false;
        }

        // The atom offset of the range's start or end: how far it moves back to the beginning.
        private static int Offset(IHTMLTxtRange range, bool start)
        {
            IHTMLTxtRange edge = range.duplicate();
            edge.collapse(start);
            return -edge.move("character", -int.MaxValue / 2);
        }

        // The atom at a text offset: the first whose text starts at or after it.
        private int AtomAt(int offset)
        {
            int i = 0;
            while (i < _map.Count - 1 && _map[i] < offset)
                i++;
            return i;
        }

        /// <summary>Makes the document's selection follow the one the user made in the view.</summary>
        private void TakeSelection()
        {
            if (_showing || _document == null)
                return;
            int start = AtomAt(SelectionStart), end = AtomAt(SelectionStart + SelectionLength);
            IHTMLTxtRange range = (IHTMLTxtRange)((HTMLElement)_document.body).createTextRange();
            range.collapse(true);
            range.moveEnd("character", end);
            range.moveStart("character", start);
            range.select();
        }

        private bool Fire(string name, int keyCode, Keys modifiers)
        {
            HTMLEventObj e = new HTMLEventObj();
            e.keyCode = keyCode;
            e.shiftKey = (modifiers & Keys.Shift) != 0;
            e.ctrlKey = (modifiers & Keys.Control) != 0;
            return Document.fireEvent(name, e);
        }

        private void Type(string html)
        {
            ((IHTMLTxtRange)Document.selection.createRange()).pasteHTML(html);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            TakeSelection();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!Editable)
                return;
            TakeSelection();
            string command = null;
            if (e.Control)
            {
                switch (e.KeyCode)
                {
                    case Keys.X: command = "Cut"; break;
                    case Keys.C: command = "Copy"; break;
                    case Keys.V: command = "Paste"; break;
                    case Keys.Z: command = "Undo"; break;
                    case Keys.Y: command = "Redo"; break;
                    case Keys.B: command = "Bold"; break;
                    case Keys.I: command = "Italic"; break;
                    case Keys.U: command = "Underline"; break;
                }
            }
            if (e.KeyCode == Keys.Delete)
                command = "Delete";
            if (command != null)
            {
                Document.execCommand(command, false, null);
            }
            else if (e.KeyCode == Keys.Back)
            {
                IHTMLTxtRange range = (IHTMLTxtRange)Document.selection.createRange();
                if (range.text.Length == 0 && range.htmlText.Length == 0)
                    range.moveStart("character", -1);
                range.text = "";
            }
            else if (e.KeyCode == Keys.Enter)
            {
                if (Fire("onkeypress", 13, e.Modifiers))
                    Type("<br>");
            }
            else
            {
                return;
            }
            e.Handled = e.SuppressKeyPress = true;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (!Editable || char.IsControl(e.KeyChar))
                return;
            e.Handled = true;
            if (Fire("onkeypress", e.KeyChar, ModifierKeys))
                Type(HTMLEncode(e.KeyChar));
        }

        private static string HTMLEncode(char c)
        {
            return System.Net.WebUtility.HtmlEncode(c.ToString());
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (!Editable)
                return;
            TakeSelection();
            Fire("onkeyup", (int)e.KeyCode, e.Modifiers);
        }
    }
}
