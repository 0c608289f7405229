// Stand-in for the mshtml interop library: the browser's HTML document model, which the editor
// (HtmlBox over LiveSupport.Controls.HtmlControl) and the visitor panel (customerinfo.html) drive.
// A plain document model and no more: open/write/close parse the HTML into elements and text,
// innerHTML / innerText read and replace it, text ranges and execCommand edit it, attachEvent
// keeps handlers that the host fires. There is no layout or drawing: the host shows the text.
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace mshtml
{
    public interface IHTMLDocument2
    {
        IHTMLElement body { get; }
        IHTMLSelectionObject selection { get; }
        IHTMLWindow2 parentWindow { get; }
        object open(string url, object name, object features, object replace);
        void write(params object[] psarray);
        void close();
        bool execCommand(string cmdID, bool showUI, object value);
    }

    public interface DispHTMLDocument : IHTMLDocument2
    {
        bool attachEvent(string ev, object pdisp);
        void focus();
        IHTMLElement getElementById(string v);
    }

    public interface IHTMLElement
    {
        string innerHTML { get; set; }
        string innerText { get; set; }
        IHTMLStyle style { get; }
    }

    public interface IHTMLElement3
    {
        string contentEditable { get; set; }
    }

    public interface IHTMLStyle
    {
        string margin { get; set; }
        string display { get; set; }
    }

    public interface IHTMLSelectionObject
    {
        object createRange();
    }

    public interface IHTMLTxtRange
    {
        string text { get; set; }
        string htmlText { get; }
        IHTMLTxtRange duplicate();
        int move(string unit, int count);
        int moveStart(string unit, int count);
        int moveEnd(string unit, int count);
        void collapse(bool start = true);
        void select();
        void pasteHTML(string html);
        bool findText(string text, int count = 0, int flags = 0);
    }

    public interface IHTMLWindow2
    {
        IHTMLEventObj @event { get; }
    }

    public interface IHTMLEventObj
    {
        int keyCode { get; set; }
        bool shiftKey { get; set; }
        bool ctrlKey { get; set; }
        object returnValue { get; set; }
    }

    public class HTMLEventObj : IHTMLEventObj
    {
        public int keyCode { get; set; }
        public bool shiftKey { get; set; }
        public bool ctrlKey { get; set; }
        public object returnValue { get; set; }
    }

    public class HTMLWindow : IHTMLWindow2
    {
        public IHTMLEventObj @event { get; internal set; }
    }

    /// <summary>The document: its elements, the selection (atom offsets in the body), handlers and history.</summary>
    public class HTMLDocument : DispHTMLDocument
    {
        static readonly Regex tokens = new Regex(@"<!--.*?-->|<![^>]*>|<(/?)([a-zA-Z][a-zA-Z0-9]*)((?:[^>""']|""[^""]*""|'[^']*')*)>|[^<]+|<", RegexOptions.Singleline);
        static readonly Regex attributes = new Regex(@"([^\s=/]+)(?:\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+)))?");
        internal static readonly string[] VoidTags = { "br", "img", "meta", "link", "base", "hr", "input" };
        // What cut and copy put aside for paste, shared by every document of the process.
        static string clipboard = "";

        HTMLElement root;
        HTMLElement _body;
        StringBuilder written;
        readonly HTMLWindow window;
        readonly List<KeyValuePair<string, object>> handlers = new List<KeyValuePair<string, object>>();
        readonly List<string[]> undo = new List<string[]>(), redo = new List<string[]>();
        internal int selStart, selEnd;
        // Formatting asked for at a caret (execCommand with nothing selected) wraps what is put in next;
        // a second request takes it back, and one at the end of a run of it ends the run (see Replace).
        string pendingOpen = "", pendingClose = "";

        /// <summary>Raised after every change of the content or the selection, so the host can show it.</summary>
        public event EventHandler Changed;
        /// <summary>Raised by focus(): the host gives its view the keyboard focus.</summary>
        public event EventHandler Focused;

        public HTMLDocument()
        {
            window = new HTMLWindow();
            open(null, null, null, null);
            close();
        }

        public IHTMLElement body { get { return _body; } }
        public IHTMLWindow2 parentWindow { get { return window; } }
        public IHTMLSelectionObject selection { get { return new HTMLSelection(this); } }

        public object open(string url, object name, object features, object replace)
        {
            written = new StringBuilder();
            return this;
        }

        public void write(params object[] psarray)
        {
            written.Append(string.Concat(psarray));
        }

        /// <summary>Parses what was written; a document without a body gets one holding everything.</summary>
        public void close()
        {
            root = new HTMLElement(this, "#document");
            root.SetChildren(Parse(written.ToString()));
            _body = root.Find(e => e.tag == "body");
            if (_body == null)
            {
                _body = new HTMLElement(this, "body");
                _body.SetChildren(new List<HTMLElement>(root.nodes));
                root.SetChildren(new List<HTMLElement> { _body });
            }
            undo.Clear();
            redo.Clear();
            selStart = selEnd = 0;
            OnChanged();
        }

        public bool attachEvent(string ev, object pdisp)
        {
            // Handlers run only when the host calls fireEvent. Unlike MSHTML, which raises these
            // events from the user's keyboard and mouse input, this stub has no input of its own
            // to raise them.
            handlers.Add(new KeyValuePair<string, object>(ev, pdisp));
            return true;
        }

        /// <summary>
        /// Calls the [DispId(0)] method of every handler attached for the event, with the event in
        /// window.event; false when a handler set its returnValue to false.
        /// </summary>
        public bool fireEvent(string ev, IHTMLEventObj eventObj)
        {
            window.@event = eventObj;
            foreach (KeyValuePair<string, object> h in handlers.ToArray())
            {
                if (h.Key != ev)
                    continue;
                foreach (MethodInfo m in h.Value.GetType().GetMethods())
                {
                    DispIdAttribute id = (DispIdAttribute)Attribute.GetCustomAttribute(m, typeof(DispIdAttribute));
                    if (id != null && id.Value == 0)
                        m.Invoke(h.Value, null);
                }
            }
            return !false.Equals(eventObj.returnValue);
        }

        public void focus()
        {
            // Nothing receives focus unless the host handles Focused. MSHTML's focus moves the
            // keyboard focus to the document window itself.
            if (Focused != null)
                Focused(this, EventArgs.Empty);
        }

        public IHTMLElement getElementById(string v)
        {
            return root.Find(e => string.Equals(e.id, v, StringComparison.OrdinalIgnoreCase));
        }

        public bool execCommand(string cmdID, bool showUI, object value)
        {
            // Only the commands below do anything in this stub. Any other command, such as
            // FontName, ForeColor, JustifyLeft or SelectAll, returns false and leaves the document
            // unchanged, whereas MSHTML carries those commands out.
            switch (cmdID.ToLowerInvariant())
            {
                case "bold": return Wrap("b", "b");
                case "italic": return Wrap("i", "i");
                case "underline": return Wrap("u", "u");
                case "strikethrough": return Wrap("strike", "strike");
                case "superscript": return Wrap("sup", "sup");
                case "subscript": return Wrap("sub", "sub");
                case "createlink":
                    string url = showUI ? LinkDialog.Ask(value as string) : value as string;
                    if (string.IsNullOrEmpty(url))
                        return false;
                    if (selStart == selEnd)
                    {
                        Replace(selStart, selEnd, "<a href=\"" + Encode(url) + "\">" + Encode(url) + "</a>");
                        return true;
                    }
                    return Wrap("a href=\"" + Encode(url) + "\"", "a");
                case "copy":
                    // Copy, cut and paste use one string kept for the whole process, not the
                    // Windows clipboard that MSHTML uses. Text copied here is therefore never seen
                    // by other applications, and paste never brings in what they copied.
                    clipboard = Fragment(selStart, selEnd);
                    return true;
                case "cut":
                    clipboard = Fragment(selStart, selEnd);
                    Replace(selStart, selEnd, "");
                    return true;
                case "paste":
                    Replace(selStart, selEnd, clipboard);
                    return true;
                case "delete":
                    Replace(selStart, selStart == selEnd ? Math.Min(selEnd + 1, Length) : selEnd, "");
                    return true;
                case "undo":
                    return Restore(undo, redo);
                case "redo":
                    return Restore(redo, undo);
            }
            return false;
        }

        bool Wrap(string open, string close)
        {
            if (selStart == selEnd)
            {
                string tag = "<" + open + ">";
                pendingOpen = pendingOpen.Contains(tag) ? pendingOpen.Replace(tag, "") : pendingOpen + tag;
                pendingClose = pendingOpen.Contains(tag) ? "</" + close + ">" + pendingClose : pendingClose.Replace("</" + close + ">", "");
                return true;
            }
            // With text selected, this stub always wraps it in a new tag, even when the text
            // already has that formatting. MSHTML's bold, italic and similar commands take the
            // formatting off text that already has it.
            int s = selStart, e = selEnd;
            Replace(s, e, "<" + open + ">" + Fragment(s, e) + "</" + close + ">", true);
            Select(s, e);
            return true;
        }

        bool Restore(List<string[]> from, List<string[]> to)
        {
            if (from.Count == 0)
                return false;
            to.Add(State());
            string[] state = from[from.Count - 1];
            from.RemoveAt(from.Count - 1);
            _body.SetChildren(Parse(state[0]));
            Select(int.Parse(state[1]), int.Parse(state[2]));
            return true;
        }

        string[] State()
        {
            return new string[] { _body.innerHTML, selStart.ToString(), selEnd.ToString() };
        }

        /// <summary>Keeps the state before a change for undo (the last hundred changes).</summary>
        internal void Record()
        {
            undo.Add(State());
            if (undo.Count > 100)
                undo.RemoveAt(0);
            redo.Clear();
        }

        internal void OnChanged()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }

        // The body's content (or top's) as atoms: each character of text, each <br> and each <img> is one.
        internal List<HTMLElement> Leaves(HTMLElement top = null)
        {
            List<HTMLElement> list = new List<HTMLElement>();
            (top ?? _body).Collect(list);
            return list;
        }

        internal int Length
        {
            get { return Atoms().Length; }
        }

        /// <summary>One character per atom: a <br> is '\n', an <img> is U+FFFC.</summary>
        internal string Atoms()
        {
            StringBuilder sb = new StringBuilder();
            foreach (HTMLElement n in Leaves())
                sb.Append(n.tag == "#text" ? n.text : n.tag == "br" ? "\n" : "\uFFFC");
            return sb.ToString();
        }

        internal string RangeText(int s, int e)
        {
            return Atoms().Substring(s, e - s).Replace("\uFFFC", "").Replace("\n", "\r\n");
        }

        internal void Select(int s, int e)
        {
            int len = Length;
            s = Math.Max(0, Math.Min(s, len));
            e = Math.Max(s, Math.Min(e, len));
            if (s != selStart || e != selEnd)
                pendingOpen = pendingClose = "";
            selStart = s;
            selEnd = e;
            OnChanged();
        }

        // Splits the text atom that position p falls inside, so p lies between two nodes.
        void Split(int p)
        {
            int pos = 0;
            foreach (HTMLElement n in Leaves())
            {
                if (p > pos && p < pos + n.Size)
                {
                    HTMLElement rest = new HTMLElement(this, "#text");
                    rest.text = n.text.Substring(p - pos);
                    n.text = n.text.Substring(0, p - pos);
                    n.parent.Insert(n.parent.nodes.IndexOf(n) + 1, rest);
                    return;
                }
                pos += n.Size;
            }
        }

        /// <summary>The HTML of the atoms from s to e, with the elements around them inside the body.</summary>
        internal string Fragment(int s, int e)
        {
            Split(s);
            Split(e);
            HashSet<HTMLElement> only = new HashSet<HTMLElement>();
            int pos = 0;
            foreach (HTMLElement n in Leaves())
            {
                if (pos >= s && pos < e)
                    only.Add(n);
                pos += n.Size;
            }
            StringBuilder sb = new StringBuilder();
            foreach (HTMLElement n in _body.nodes)
                n.Write(sb, only);
            return sb.ToString();
        }

        /// <summary>
        /// Replaces the atoms from s to e with the HTML. It goes where the first replaced atom was
        /// (keeping its formatting; when outer, outside the elements the atoms fill), or after the
        /// atom before s, inside that atom's element, unless that atom ends a link or a run of
        /// formatting asked for again at the caret: then after it. The caret then stands after
        /// what went in.
        /// </summary>
        internal void Replace(int s, int e, string html, bool outer = false)
        {
            Record();
            Split(s);
            Split(e);
            List<HTMLElement> removed = new List<HTMLElement>();
            HTMLElement after = null, before = null;
            int pos = 0;
            foreach (HTMLElement n in Leaves())
            {
                if (pos >= s && pos < e)
                    removed.Add(n);
                else if (pos < s)
                    after = n;
                else if (before == null)
                    before = n;
                pos += n.Size;
            }
            HTMLElement at = removed.Count > 0 ? removed[0] : before;
            HTMLElement parent = after != null && removed.Count == 0 ? after.parent : at != null ? at.parent : _body;
            int index = after != null && removed.Count == 0 ? parent.nodes.IndexOf(after) + 1 : at != null ? parent.nodes.IndexOf(at) : parent.nodes.Count;
            while (outer && parent != _body && Leaves(parent).TrueForAll(removed.Contains))
            {
                index = parent.parent.nodes.IndexOf(parent);
                parent = parent.parent;
            }
            while (parent != _body && index == parent.nodes.Count && (parent.tag == "a" || pendingOpen.Contains("<" + parent.tag + ">")))
            {
                pendingOpen = pendingOpen.Replace("<" + parent.tag + ">", "");
                pendingClose = pendingClose.Replace("</" + parent.tag + ">", "");
                index = parent.parent.nodes.IndexOf(parent) + 1;
                parent = parent.parent;
            }
            foreach (HTMLElement n in removed)
                n.parent.nodes.Remove(n);
            foreach (HTMLElement n in Parse(string.IsNullOrEmpty(html) ? "" : pendingOpen + html + pendingClose))
            {
                parent.Insert(index++, n);
                List<HTMLElement> list = new List<HTMLElement>();
                n.Collect(list);
                foreach (HTMLElement l in list)
                    s += l.Size;
            }
            // Elements the removal left empty go too.
            foreach (HTMLElement n in removed)
            {
                for (HTMLElement p = n.parent; p != _body && p.parent != null && p.nodes.Count == 0; p = p.parent)
                    p.parent.nodes.Remove(p);
            }
            pendingOpen = pendingClose = "";
            selStart = selEnd = s;
            OnChanged();
        }

        internal static string Encode(string text)
        {
            return text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
        }

        /// <summary>A lenient parse: unknown closing tags are dropped, open ones end with their parent.</summary>
        internal List<HTMLElement> Parse(string html)
        {
            HTMLElement top = new HTMLElement(this, "#fragment");
            HTMLElement cur = top;
            foreach (Match m in tokens.Matches(html ?? ""))
            {
                if (m.Value.StartsWith("<!"))
                    continue;
                if (!m.Groups[2].Success)
                {
                    HTMLElement t = new HTMLElement(this, "#text");
                    t.text = WebUtility.HtmlDecode(m.Value);
                    cur.Insert(cur.nodes.Count, t);
                    continue;
                }
                string tag = m.Groups[2].Value.ToLowerInvariant();
                if (m.Groups[1].Value == "/")
                {
                    for (HTMLElement p = cur; p != top; p = p.parent)
                    {
                        if (p.tag == tag)
                        {
                            cur = p.parent;
                            break;
                        }
                    }
                    continue;
                }
                HTMLElement el = new HTMLElement(this, tag);
                foreach (Match a in attributes.Matches(m.Groups[3].Value))
                {
                    string v = a.Groups[2].Success ? a.Groups[2].Value : a.Groups[3].Success ? a.Groups[3].Value : a.Groups[4].Value;
                    el.setAttribute(a.Groups[1].Value, WebUtility.HtmlDecode(v));
                }
                cur.Insert(cur.nodes.Count, el);
                // Elements that HTML closes implicitly, such as a <p> or <li> followed by another
                // of its kind, stay open here, so the second nests inside the first. The MSHTML
                // parser closes the first one instead.
                if (Array.IndexOf(VoidTags, tag) < 0 && !m.Groups[3].Value.TrimEnd().EndsWith("/"))
                    cur = el;
            }
            return new List<HTMLElement>(top.nodes);
        }
    }

    public class HTMLSelection : IHTMLSelectionObject
    {
        readonly HTMLDocument doc;

        internal HTMLSelection(HTMLDocument doc)
        {
            this.doc = doc;
        }

        public object createRange()
        {
            return new HTMLTxtRange(doc, doc.selStart, doc.selEnd);
        }
    }

    /// <summary>An element, or a text node (tag "#text").</summary>
    public class HTMLElement : IHTMLElement, IHTMLElement3
    {
        static readonly string[] blocks = { "p", "div", "tr", "table", "li", "ul", "ol", "h1", "h2", "h3", "h4", "h5", "h6", "blockquote", "pre", "hr" };
        static readonly string[] unseen = { "head", "script", "style", "title" };
        internal readonly HTMLDocument doc;
        internal readonly string tag;
        internal string text;
        internal HTMLElement parent;
        internal readonly List<HTMLElement> nodes = new List<HTMLElement>();
        readonly List<string[]> attrs = new List<string[]>();
        readonly HTMLStyle _style = new HTMLStyle();

        internal HTMLElement(HTMLDocument doc, string tag)
        {
            this.doc = doc;
            this.tag = tag;
        }

        public string id { get { return getAttribute("id") as string; } }
        public IHTMLStyle style { get { return _style; } }

        public string contentEditable
        {
            get { return (getAttribute("contenteditable") as string) ?? "inherit"; }
            set { setAttribute("contenteditable", value); }
        }

        internal int Size
        {
            get { return tag == "#text" ? text.Length : 1; }
        }

        public object getAttribute(string name, int flags = 0)
        {
            if (string.Equals(name, "style", StringComparison.OrdinalIgnoreCase))
                return _style.cssText;
            foreach (string[] a in attrs)
            {
                if (string.Equals(a[0], name, StringComparison.OrdinalIgnoreCase))
                    return a[1];
            }
            return null;
        }

        public void setAttribute(string name, object value, int flags = 0)
        {
            if (string.Equals(name, "style", StringComparison.OrdinalIgnoreCase))
            {
                _style.cssText = Convert.ToString(value);
                return;
            }
            attrs.RemoveAll(a => string.Equals(a[0], name, StringComparison.OrdinalIgnoreCase));
            attrs.Add(new string[] { name.ToLowerInvariant(), Convert.ToString(value) });
        }

        public string innerHTML
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (HTMLElement n in nodes)
                    n.Write(sb, null);
                return sb.ToString();
            }
            set
            {
                doc.Record();
                SetChildren(doc.Parse(value));
                doc.Select(doc.selStart, doc.selEnd);
            }
        }

        /// <summary>The text as shown: lines for blocks and <br>, tabs between cells, no markup.</summary>
        public string innerText
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (HTMLElement n in nodes)
                    n.Show(sb, null, false);
                return sb.ToString().Trim('\r', '\n');
            }
            set { innerHTML = HTMLDocument.Encode(value ?? "").Replace("\r\n", "<br>").Replace("\n", "<br>"); }
        }

        /// <summary>A text range over the document's body (the editor's whole text).</summary>
        public object createTextRange()
        {
            return new HTMLTxtRange(doc, 0, doc.Length);
        }

        /// <summary>
        /// The document's body as text for a host to show, with images as [title]; map gets the
        /// offset in that text of each atom, then of the end of the last one.
        /// </summary>
        public string GetViewText(List<int> map)
        {
            StringBuilder sb = new StringBuilder();
            int[] end = { 0 };
            foreach (HTMLElement n in nodes)
                n.Show(sb, map, false, end);
            map.Add(end[0]);
            return sb.ToString();
        }

        void Show(StringBuilder sb, List<int> map, bool hidden, int[] end = null)
        {
            hidden = hidden || _style.display == "none" || Array.IndexOf(unseen, tag) >= 0;
            bool block = Array.IndexOf(blocks, tag) >= 0;
            if (tag == "#text")
            {
                // Line breaks and indentation between tags show nothing.
                bool layout = text.Trim().Length == 0 && text.IndexOf('\n') >= 0;
                foreach (char c in text)
                {
                    if (map != null)
                        map.Add(sb.Length);
                    if (!hidden && !layout)
                        sb.Append(c == '\r' || c == '\n' || c == '\t' ? ' ' : c);
                    if (end != null)
                        end[0] = sb.Length;
                }
                return;
            }
            if (tag == "br" || tag == "img")
            {
                if (map != null)
                    map.Add(sb.Length);
                if (!hidden)
                    sb.Append(tag == "br" ? "\r\n" : map != null ? "[" + (getAttribute("title") ?? getAttribute("alt") ?? "image") + "]" : "");
                if (end != null)
                    end[0] = sb.Length;
                return;
            }
            if (!hidden && (block || tag == "td" || tag == "th") && sb.Length > 0 && sb[sb.Length - 1] != '\n')
                sb.Append(block ? "\r\n" : "\t");
            foreach (HTMLElement n in nodes)
                n.Show(sb, map, hidden, end);
            if (!hidden && block && sb.Length > 0 && sb[sb.Length - 1] != '\n')
                sb.Append("\r\n");
        }

        internal void Write(StringBuilder sb, ICollection<HTMLElement> only)
        {
            bool leaf = tag == "#text" || tag == "br" || tag == "img";
            if (leaf && only != null && !only.Contains(this))
                return;
            if (tag == "#text")
            {
                sb.Append(text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;"));
                return;
            }
            StringBuilder inner = new StringBuilder();
            foreach (HTMLElement n in nodes)
                n.Write(inner, only);
            if (!leaf && only != null && inner.Length == 0)
                return;
            sb.Append('<').Append(tag);
            foreach (string[] a in attrs)
                sb.Append(' ').Append(a[0]).Append("=\"").Append(HTMLDocument.Encode(a[1])).Append('"');
            if (_style.cssText.Length > 0)
                sb.Append(" style=\"").Append(HTMLDocument.Encode(_style.cssText)).Append('"');
            sb.Append('>');
            if (Array.IndexOf(HTMLDocument.VoidTags, tag) < 0)
                sb.Append(inner).Append("</").Append(tag).Append('>');
        }

        internal void Collect(List<HTMLElement> list)
        {
            if (tag == "#text" || tag == "br" || tag == "img")
                list.Add(this);
            else
                foreach (HTMLElement n in nodes)
                    n.Collect(list);
        }

        internal HTMLElement Find(Predicate<HTMLElement> match)
        {
            foreach (HTMLElement n in nodes)
            {
                HTMLElement found = match(n) ? n : n.Find(match);
                if (found != null)
                    return found;
            }
            return null;
        }

        internal void SetChildren(List<HTMLElement> list)
        {
            nodes.Clear();
            foreach (HTMLElement n in list)
                Insert(nodes.Count, n);
        }

        internal void Insert(int index, HTMLElement n)
        {
            n.parent = this;
            nodes.Insert(index, n);
        }
    }

    public class HTMLStyle : IHTMLStyle
    {
        readonly List<string[]> values = new List<string[]>();

        public string margin { get { return Get("margin"); } set { Set("margin", value); } }
        public string display { get { return Get("display"); } set { Set("display", value); } }

        public string cssText
        {
            get
            {
                List<string> parts = new List<string>();
                foreach (string[] v in values)
                    parts.Add(v[0] + ": " + v[1]);
                return string.Join("; ", parts.ToArray());
            }
            set
            {
                values.Clear();
                foreach (string part in (value ?? "").Split(';'))
                {
                    int colon = part.IndexOf(':');
                    if (colon > 0)
                        Set(part.Substring(0, colon), part.Substring(colon + 1));
                }
            }
        }

        string Get(string name)
        {
            foreach (string[] v in values)
            {
                if (v[0] == name)
                    return v[1];
            }
            return null;
        }

        void Set(string name, string value)
        {
            name = name.Trim().ToLowerInvariant();
            values.RemoveAll(v => v[0] == name);
            if (!string.IsNullOrEmpty(value))
                values.Add(new string[] { name, value.Trim() });
        }
    }

    /// <summary>A range of atoms of the body, from start to end.</summary>
    public class HTMLTxtRange : IHTMLTxtRange
    {
        readonly HTMLDocument doc;
        int start, end;

        internal HTMLTxtRange(HTMLDocument doc, int start, int end)
        {
            this.doc = doc;
            this.start = start;
            this.end = end;
        }

        public string text
        {
            get { return doc.RangeText(start, end); }
            set { pasteHTML(HTMLDocument.Encode(value ?? "").Replace("\r\n", "<br>").Replace("\n", "<br>")); }
        }

        public string htmlText
        {
            get { return doc.Fragment(start, end); }
        }

        public IHTMLTxtRange duplicate()
        {
            return new HTMLTxtRange(doc, start, end);
        }

        public int move(string unit, int count)
        {
            int from = start;
            start = end = Step(start, unit, count);
            // This returns the number of atoms the position moved, not the number of units as
            // MSHTML does; moveStart and moveEnd behave the same. For example, moving one word
            // forward from 0 over "ab cd" passes "ab" and the space, so it returns 3 here where
            // MSHTML returns 1.
            return start - from;
        }

        public int moveStart(string unit, int count)
        {
            int from = start;
            start = Step(start, unit, count);
            end = Math.Max(start, end);
            return start - from;
        }

        public int moveEnd(string unit, int count)
        {
            int from = end;
            end = Step(end, unit, count);
            start = Math.Min(start, end);
            return end - from;
        }

        // Moves p by count units: "character", "word" (to the next / previous word start), or
        // anything else to the end / start of the text.
        int Step(int p, string unit, int count)
        {
            // Only "character" and "word" step by units. Any other unit, "sentence" included,
            // jumps straight to the start or end of the text, whereas MSHTML moves by sentences.
            // "textedit" behaves as it does in MSHTML.
            string atoms = doc.Atoms();
            if (unit == "character")
                return Math.Max(0, Math.Min(atoms.Length, p + count));
            if (unit != "word")
                return count < 0 ? 0 : atoms.Length;
            for (int i = 0; i < Math.Abs(count) && (count < 0 ? p > 0 : p < atoms.Length); i++)
            {
                if (count > 0)
                {
                    while (p < atoms.Length && !char.IsWhiteSpace(atoms[p]))
                        p++;
                    while (p < atoms.Length && char.IsWhiteSpace(atoms[p]))
                        p++;
                }
                else
                {
                    while (p > 0 && char.IsWhiteSpace(atoms[p - 1]))
                        p--;
                    while (p > 0 && !char.IsWhiteSpace(atoms[p - 1]))
                        p--;
                }
            }
            return p;
        }

        public void collapse(bool start = true)
        {
            if (start)
                end = this.start;
            else
                this.start = end;
        }

        public void select()
        {
            doc.Select(start, end);
        }

        /// <summary>Replaces the range with the HTML; the range and the caret then stand after it.</summary>
        public void pasteHTML(string html)
        {
            doc.Replace(start, end, html);
            start = end = doc.selStart;
        }

        /// <summary>
        /// Finds the text in the range (flags: 2 whole word, 4 match case) and moves the range onto
        /// it. A count of 0 searches the range; another searches that many characters forward from
        /// its start.
        /// </summary>
        public bool findText(string text, int count = 0, int flags = 0)
        {
            string atoms = doc.Atoms();
            StringComparison cmp = (flags & 4) != 0 ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            // A negative count gives a limit before start, so nothing is found. MSHTML instead
            // searches backward that many characters.
            int limit = count == 0 ? end : Math.Min(atoms.Length, start + count);
            for (int i = atoms.IndexOf(text, start, cmp); i >= 0 && i + text.Length <= limit; i = atoms.IndexOf(text, i + 1, cmp))
            {
                bool whole = (i == 0 || !char.IsLetterOrDigit(atoms[i - 1])) && (i + text.Length == atoms.Length || !char.IsLetterOrDigit(atoms[i + text.Length]));
                if ((flags & 2) != 0 && !whole)
                    continue;
                start = i;
                end = i + text.Length;
                return true;
            }
            return false;
        }
    }

    /// <summary>The browser's own "Hyperlink" dialog that CreateLink shows.</summary>
    class LinkDialog : Form
    {
        TextBox url = new TextBox();

        public static string Ask(string value)
        {
            using (LinkDialog form = new LinkDialog())
            {
                form.url.Text = value ?? "http://";
                return form.ShowDialog() == DialogResult.OK ? form.url.Text.Trim() : null;
            }
        }

        LinkDialog()
        {
            Text = "Hyperlink";
            ClientSize = new System.Drawing.Size(320, 70);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = MaximizeBox = false;
            url.SetBounds(10, 10, 300, 20);
            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            ok.SetBounds(150, 40, 75, 23);
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            cancel.SetBounds(235, 40, 75, 23);
            Controls.AddRange(new Control[] { url, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
