/*
 * UI tests of the HTML chat editor (HtmlBox), its toolbar and its dialogs, run in real WinForms
 * windows. Keystrokes are fed by calling HtmlControl's non-public key handlers through reflection.
 * Toolbar buttons and dialog controls are reached through private fields read with TestEnv.Field.
 * Modal prompts are answered in TestEnv.InDialog callbacks. Some tests start the whole app with
 * TestEnv.StartApp and check what a visitor reads. Dispose closes the test form and stops the app
 * after each test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using LiveSupport.Controls;
using mshtml;
using Xunit;

namespace LiveSupport.Tests
{
    /// <summary>
    /// xUnit creates a new instance for each test and calls Dispose after it, so each test gets its
    /// own form.
    /// </summary>
    public class EditorTests : IDisposable
    {
        /// <summary>
        /// Set by NewBox or by a test that builds its own form, and disposed in Dispose.
        /// </summary>
        Form _form;

        public void Dispose()
        {
            if (_form != null)
                _form.Dispose();
            TestEnv.StopApp();
        }

        static void Call(object obj, string method, object args)
        {
            // The key handlers are non-public instance methods of HtmlControl, so they are found
            // through reflection and invoked with their single event-args argument.
            typeof(HtmlControl).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(obj, new[] { args });
        }

        /// <summary>Presses keys in the editor: '\n' is Enter, '\r' Shift+Enter.</summary>
        static void Type(HtmlBox box, string keys)
        {
            HtmlControl edit = TestEnv.Field<HtmlControl>(box, "editbox");
            foreach (char c in keys)
            {
                // A newline or carriage return sends only KeyDown with Enter, adding Shift for
                // '\r'. Any other character sends KeyPress with the character and then KeyUp with
                // the upper-case character's code; for example, 'a' gives KeyUp with Keys.A.
                if (c == '\n' || c == '\r')
                {
                    Call(edit, "OnKeyDown", new KeyEventArgs(c == '\r' ? Keys.Enter | Keys.Shift : Keys.Enter));
                    continue;
                }
                Call(edit, "OnKeyPress", new KeyPressEventArgs(c));
                Call(edit, "OnKeyUp", new KeyEventArgs((Keys)char.ToUpperInvariant(c)));
            }
        }

        /// <summary>An editor in a window of its own, loaded.</summary>
        HtmlBox NewBox()
        {
            // Stored in _form so that Dispose releases the window.
            _form = new Form();
            HtmlBox box = new HtmlBox();
            box.Dock = DockStyle.Fill;
            _form.Controls.Add(box);
            // The form is shown so the editor creates its handle and loads its document before the
            // test types.
            _form.Show();
            return box;
        }

        static void Click(HtmlBox box, string button)
        {
            TestEnv.Field<ToolStripItem>(box, button).PerformClick();
        }

        /// <summary>Answers each prompt the click opens with the next value.</summary>
        static void Answer(Action click, params string[] values)
        {
            // Each prompt takes the next value and closes with OK. The callback returns true only
            // once the queue is empty, so it marks the last prompt.
            Queue<string> queue = new Queue<string>(values);
            TestEnv.InDialog<PromptForm>(click, prompt =>
            {
                prompt.Value = queue.Dequeue();
                prompt.DialogResult = DialogResult.OK;
                return queue.Count == 0;
            });
        }

        [Fact]
        public void TypedLinesReachTheVisitorAndTheVisitorsLinesAppear()
        {
            TestEnv.StartApp("alice", "alice123");
            string id = TestEnv.Visitor("visit", "name", "Ivy", "department", "Sales");
            TestEnv.Visitor("wait", "id", id);
            Assert.True(TestEnv.Pump(() => MyApp.AppClient.FindCustomer(id) != null));
            // Accepting opens a chat tab. The wanted ChannelMsg is the one whose client is not
            // AppClient, that is, the session's own connection, and the wait lasts until that
            // client is connected.
            MyApp.DoAcceptCustomer(id);
            ChannelMsg msg = null;
            Assert.True(TestEnv.Pump(() => (msg = TestEnv.All(MyApp.ChatTabGroup).OfType<ChannelMsg>().FirstOrDefault(m => m.Client != MyApp.AppClient)) != null
                && msg.Client.IsConnected()));
            HtmlBox box = TestEnv.All(msg).OfType<HtmlBox>().Single();

            // Shift+Enter adds a line break and Enter sends. The visitor reads '<' as &lt; and the
            // break as <br>, and the editor is empty after sending.
            Type(box, "a<b\rc\n");
            Assert.True(TestEnv.Pump(() => TestEnv.Visitor("read", "id", id).Contains("Alice: a&lt;b<br>c")));
            Assert.Equal("", box.HTMLContent);
            Type(box, "plain ");
            // Bold is on only while "strong" is typed. Strike pressed twice with nothing typed
            // between adds no markup.
            Click(box, "boldToolStripButton");
            Type(box, "strong");
            Click(box, "boldToolStripButton");
            Click(box, "strikeToolStripButton");
            Click(box, "strikeToolStripButton");
            Type(box, " after\n");
            Assert.True(TestEnv.Pump(() => TestEnv.Visitor("read", "id", id).Contains("Alice: plain <b>strong</b> after")));

            // The visitor's line contains tags, but the view's Text shows only the rendered words.
            TestEnv.Visitor("say", "id", id, "text", "Thanks <b>a lot</b>");
            HtmlControl view = TestEnv.Field<HtmlControl>(msg, "viewBox");
            Assert.True(TestEnv.Pump(() => view.Text.Contains("Ivy: Thanks a lot")));
        }

        [Fact]
        public void SendMessageSendsOnlyWhenEnabledIsTrue()
        {
            ChatClient client = TestEnv.Connect("bob", "bob123");
            _form = new Form();
            ChannelMsg msg = new ChannelMsg();
            _form.Controls.Add(msg);
            _form.Show();
            msg.LoadChannel(client, false);
            // The second argument must equal "True" exactly; the lower-case "true" leaves the
            // message unsent.
            msg.SendMessage("not sent", "true");
            msg.SendMessage("sent", "True");
            Assert.True(TestEnv.Pump(() => client.Messages.Any(m => m.Text == "sent")));
            Assert.DoesNotContain(client.Messages, m => m.Text == "not sent");
            client.Disconnect(true);
        }

        [Fact]
        public void EmoticonCodeBecomesItsImageAsItIsTyped()
        {
            HtmlBox box = NewBox();
            // The partial ":-" stays as text. The closing ")" completes the code and replaces it
            // with the image, and later typing goes after the image.
            Type(box, "hi :-");
            Assert.Equal("hi :-", box.HTMLContent);
            Type(box, ")");
            Assert.Equal("hi <img title=\":-)\" width=\"19\" height=\"19\" src=\"images/msn/1.gif\" meaning=\"[MSNImage=1.gif]\">", box.HTMLContent);
            Type(box, "!");
            Assert.EndsWith("!", box.HTMLContent);
        }

        /// <summary>
        /// Direct X11 calls are used so that the test form receives keyboard input even with no
        /// window manager to focus it.
        /// </summary>
        [DllImport("libX11.so.6")] static extern IntPtr XOpenDisplay(IntPtr name);
        [DllImport("libX11.so.6")] static extern int XSetInputFocus(IntPtr display, IntPtr window, int revertTo, IntPtr time);
        [DllImport("libX11.so.6")] static extern int XCloseDisplay(IntPtr display);

        [Fact]
        public void ShiftArrowsSelectAsInATextBox()
        {
            HtmlBox box = NewBox();
            Type(box, "abc def");
            // Keys go to the window with the X input focus (no window manager gives it one).
            IntPtr display = XOpenDisplay(IntPtr.Zero);
            XSetInputFocus(display, _form.Handle, 1, IntPtr.Zero);
            XCloseDisplay(display);
            TestEnv.Field<HtmlControl>(box, "editbox").Focus();
            // Three Shift+Left presses select the last three characters "def"; one Shift+Right
            // then shrinks the selection to "ef".
            SendKeys.SendWait("+{LEFT}+{LEFT}+{LEFT}");
            Assert.Equal("def", ((IHTMLTxtRange)box.Document.selection.createRange()).text);
            SendKeys.SendWait("+{RIGHT}");
            Assert.Equal("ef", ((IHTMLTxtRange)box.Document.selection.createRange()).text);
        }

        [Fact]
        public void BoldWrapsTheSelectionAndUndoTakesItBack()
        {
            HtmlBox box = NewBox();
            Type(box, "hello world");
            // Only "world" is selected, so bold wraps just that word and undo takes the markup
            // back out.
            IHTMLTxtRange range = (IHTMLTxtRange)((HTMLElement)box.Document.body).createTextRange();
            Assert.True(range.findText("world", 0, 2));
            range.select();
            Click(box, "boldToolStripButton");
            Assert.Equal("hello <b>world</b>", box.HTMLContent);
            Click(box, "undoToolStripButton");
            Assert.Equal("hello world", box.HTMLContent);
            // With the whole body selected, underline wraps the existing italic rather than
            // splitting it.
            box.HTMLContent = "<i>abc</i> def ghi";
            ((IHTMLTxtRange)((HTMLElement)box.Document.body).createTextRange()).select();
            Click(box, "underlineToolStripButton");
            Assert.Equal("<u><i>abc</i> def ghi</u>", box.HTMLContent);
        }

        [Fact]
        public void CutAndPasteMoveTheSelection()
        {
            HtmlBox box = NewBox();
            box.HTMLContent = "one <i>two</i> three";
            IHTMLTxtRange range = (IHTMLTxtRange)((HTMLElement)box.Document.body).createTextRange();
            // The selection includes the space after "two", so cutting leaves "one three" with a
            // single space. Pasting restores the italic markup as well as the text.
            range.findText("two ", 0, 0);
            range.select();
            Click(box, "cutToolStripButton");
            Assert.Equal("one three", box.TextContent);
            Click(box, "pasteToolStripButton");
            Assert.Equal("one <i>two</i> three", box.HTMLContent);
        }

        [Fact]
        public void CannedMessageIsKeptForTheAgentAndReplacesTheText()
        {
            // The snippet is saved before the app stops. The second StartApp then checks that it
            // was kept across connections.
            TestEnv.StartApp("bob", "bob123");
            using (SnippetsForm form = new SnippetsForm())
            {
                form.Show();
                // The add button opens two prompts: the snippet's name first, then its HTML.
                Answer(TestEnv.Field<Button>(form, "addButton").PerformClick, "Greeting", "Hello <b>there</b>");
            }
            TestEnv.StopApp();

            TestEnv.StartApp("bob", "bob123");
            Assert.Equal(new[] { "Greeting" }, SnippetsForm.GetSnippetNames());
            HtmlBox box = NewBox();
            box.HTMLContent = "draft";
            ToolStripDropDownButton snippets = TestEnv.Field<ToolStripDropDownButton>(box, "snippetsToolStripButton");
            snippets.ShowDropDown();
            // Choosing the snippet replaces the draft instead of inserting beside it.
            snippets.DropDownItems[0].PerformClick();
            Assert.Equal("Hello <b>there</b>", box.HTMLContent);

            using (SnippetsForm form = new SnippetsForm())
            {
                form.Show();
                TestEnv.Field<ListView>(form, "listView1").Items[0].Selected = true;
                TestEnv.Field<Button>(form, "removeButton").PerformClick();
            }
            // Removing the only snippet leaves the agent's private property null.
            Assert.Null(MyApp.AppClient.MyInfo.PrivateProperties[SnippetsForm.PropertyName]);
        }

        [Fact]
        public void CannedLinkGoesInAtTheCaret()
        {
            TestEnv.StartApp("bob", "bob123");
            // The property is cleared first so that the new link is the first drop-down item; it
            // is cleared again at the end.
            MyApp.AppClient.SetPrivateProperty(UrlsForm.PropertyName, null);
            using (UrlsForm form = new UrlsForm())
            {
                form.Show();
                // The prompts ask for the URL and then the title; the '&' in the URL appears as
                // &amp; in the href.
                Answer(TestEnv.Field<Button>(form, "addButton").PerformClick, "http://shop.test/a?b=1&c=2", "Shop");
            }
            HtmlBox box = NewBox();
            box.HTMLContent = "see ";
            ToolStripDropDownButton urls = TestEnv.Field<ToolStripDropDownButton>(box, "urlsToolStripButton");
            urls.ShowDropDown();
            urls.DropDownItems[0].PerformClick();
            Assert.Equal("see <a href=\"http://shop.test/a?b=1&amp;c=2\" target=\"_blank\">Shop</a>", box.HTMLContent);
            // A second click inserts another link at the caret after the first, and the typed "!"
            // follows both.
            urls.DropDownItems[0].PerformClick();
            Type(box, "!");
            Assert.EndsWith("Shop</a><a href=\"http://shop.test/a?b=1&amp;c=2\" target=\"_blank\">Shop</a>!", box.HTMLContent);
            MyApp.AppClient.SetPrivateProperty(UrlsForm.PropertyName, null);
        }

        [Fact]
        public void KeyboardTextIsInsertedEncoded()
        {
            HtmlBox box = NewBox();
            // Clicking "a", then checking the form's only check box and clicking "7", yields "a&";
            // the '&' shows encoded in the HTML.
            TestEnv.InDialog<KeyboardForm>(() => Click(box, "keyboardToolStripButton"), form =>
            {
                TestEnv.All(form).OfType<Button>().Single(b => b.Text == "a").PerformClick();
                TestEnv.All(form).OfType<CheckBox>().Single().Checked = true;
                TestEnv.All(form).OfType<Button>().Single(b => b.Text == "7").PerformClick();
                form.DialogResult = DialogResult.OK;
                return true;
            });
            Assert.Equal("a&amp;", box.HTMLContent);
        }

        [Fact]
        public void SpellCheckReplacementAndDeletionChangeTheEditorText()
        {
            HtmlBox box = NewBox();
            box.HTMLContent = "a <b>speling</b> error";
            // Yes replaces the word with the selected suggestion inside its bold tag. No deletes
            // the word and leaves both spaces around it.
            TestEnv.InDialog<NetSpell.SpellChecker.SuggestionForm>(() => Click(box, "spellToolStripButton"), form =>
            {
                Assert.Contains("spelling", form.Suggestions);
                TestEnv.All(form).OfType<ListBox>().Single().SelectedItem = "spelling";
                form.DialogResult = DialogResult.Yes;
                return true;
            });
            Assert.Equal("a <b>spelling</b> error", box.HTMLContent);

            box.HTMLContent = "we will surely chek it";
            TestEnv.InDialog<NetSpell.SpellChecker.SuggestionForm>(() => Click(box, "spellToolStripButton"), form =>
            {
                form.DialogResult = DialogResult.No;
                return true;
            });
            Assert.Equal("we will surely  it", box.HTMLContent);
        }

        /// <summary>
        /// Test returns true only when the text ends with an emoticon code, giving that code and
        /// its number. A code in the middle, empty text or null gives false, a null key and 0.
        /// </summary>
        [Theory]
        [InlineData("hello :-)", ":-)", 1)]
        [InlineData(":)", ":)", 1)]
        [InlineData("so ;-)", ";-)", 3)]
        [InlineData("ok :d", ":d", 4)]
        [InlineData("no :-) here", null, 0)]
        [InlineData("", null, 0)]
        [InlineData(null, null, 0)]
        public void ImageHelperFindsTheCodeTheTextEndsWith(string text, string key, int val)
        {
            string foundKey;
            int foundVal;
            Assert.Equal(key != null, ImageHelper.Test(text, out foundKey, out foundVal));
            Assert.Equal(key, foundKey);
            Assert.Equal(val, foundVal);
        }
    }
}
