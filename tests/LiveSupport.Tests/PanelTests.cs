/*
 * Checks the per-visitor panel that opens in a conversation tab when the console's agent accepts a
 * visitor: the details it renders as HTML, and the rating, nudge, notes and co-browsing actions,
 * with the visitor's side of each read through TestEnv.Visitor. Accept leaves the panel and the
 * accepted visitor in _panel and _customer for the test body. Dispose disconnects the panel's own
 * chat client before stopping the console. The last test checks IPInfo's address ranges on its
 * own.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LiveSupport.Controls;
using LiveSupport.Forms;
using Xunit;

namespace LiveSupport.Tests
{
    public class PanelTests : IDisposable
    {
        ChatCustomer _customer;
        MySupportPanel _panel;

        public void Dispose()
        {
            // Closing the console leaves the tab's session connected; it would load later tests.
            if (_panel != null)
                TestEnv.Field<ChatClient>(_panel, "_client").Disconnect(true);
            TestEnv.StopApp();
        }

        string Html(string id)
        {
            // Exactly one HtmlControl is expected; a missing element gives null instead of
            // throwing, so Pump conditions can poll before the page is built.
            var doc = TestEnv.All(_panel).OfType<HtmlControl>().Single().Document;
            var element = doc.getElementById(id);
            return element == null ? null : element.innerText;
        }

        /// <summary>What the visitor's window received. Asked off the UI thread: the server serves
        /// one request at a time and may be reading a poll that the pump has yet to write.</summary>
        string VisitorRead()
        {
            var read = System.Threading.Tasks.Task.Run(() => TestEnv.Visitor("read", "id", _customer.UserId));
            TestEnv.Pump(() => read.IsCompleted);
            // Result rethrows a failure of the request wrapped in an AggregateException.
            return read.Result;
        }

        /// <summary>A visitor waits and the signed-in agent accepts; the tab opens with its panel.</summary>
        void Accept(string name, params string[] more)
        {
            // Extra name, value pairs go after the fixed name, department and url, so a test can
            // add fields such as customdata or email.
            string id = TestEnv.Visitor("visit", new[] { "name", name, "department", "Sales", "url", "http://shop.test/cart" }.Concat(more).ToArray());
            TestEnv.Visitor("wait", "id", id);
            Assert.True(TestEnv.Pump(() => MyApp.AppClient.FindCustomer(id) != null));
            MyApp.DoAcceptCustomer(id);
            // The name without "(Offline)" shows once the tab's session has connected.
            Assert.True(TestEnv.Pump(() => (_panel = TestEnv.All(MyApp.ChatTabGroup).OfType<MySupportPanel>().FirstOrDefault()) != null
                && Html("DisplayName") == name && TestEnv.Field<ToolStripButton>(_panel, "detailsToolStripButton").Text == name));
            // _customer is the console's copy of the visitor, read once the tab is up.
            _customer = MyApp.AppClient.FindCustomer(id);
        }

        [Fact]
        public void PanelShowsTheVisitorAndOfflineOnceTheVisitorLeaves()
        {
            TestEnv.StartApp("alice", "alice123");
            Accept("Ann", "customdata", "A-17", "question", "Where is my order?");
            var details = TestEnv.Field<ToolStripButton>(_panel, "detailsToolStripButton");
            // The custom data label comes from the server's LS_CustomDataName, as the next test
            // shows by emptying it; the location is IPInfo's result for a loopback address.
            Assert.Equal("Order Number", Html("CustomDataName"));
            Assert.Equal("A-17", Html("CustomData"));
            Assert.Equal("Where is my order?", Html("Question"));
            Assert.Equal("http://shop.test/cart", Html("Url"));
            Assert.Equal("Local, Loopback", Html("Location"));

            TestEnv.Visitor("leave", "id", _customer.UserId);
            // When the visitor leaves, the button text gains (Offline) with no space before it.
            Assert.True(TestEnv.Pump(() => details.Text == "Ann(Offline)"));
        }

        [Fact]
        public void CustomDataRowIsHiddenWithoutACustomDataName()
        {
            TestEnv.StartApp("alice", "alice123");
            // As a server whose LS_CustomDataName is empty would have it.
            TestEnv.Field<System.Collections.Specialized.NameValueCollection>(MyApp.AppClient, "_properties")["LS_CustomDataName"] = "";
            Accept("Bea", "customdata", "B-2");
            var doc = TestEnv.All(_panel).OfType<HtmlControl>().Single().Document;
            // The row is hidden through its style, and the value appears nowhere in the control's
            // text.
            Assert.Equal("none", doc.getElementById("CustomDataRow").style.display);
            Assert.DoesNotContain("B-2", TestEnv.All(_panel).OfType<HtmlControl>().Single().Text);
        }

        [Fact]
        public void RatingFromTheVisitorShowsAsText()
        {
            TestEnv.StartApp("alice", "alice123");
            Accept("Cy");
            var rating = TestEnv.Field<ToolStripLabel>(_panel, "ratingLabel");
            // A rating that is not a number is refused with an error that the visitor call raises
            // as WebException; 4 then shows as the RatingLevel4 text.
            Assert.Throws<System.Net.WebException>(() => TestEnv.Visitor("rate", "id", _customer.UserId, "rating", "abc"));
            TestEnv.Visitor("rate", "id", _customer.UserId, "rating", "4");
            Assert.True(TestEnv.Pump(() => rating.Text == _panel.RatingLevel4));
        }

        [Fact]
        public void NudgeReachesTheVisitor()
        {
            TestEnv.StartApp("alice", "alice123");
            Accept("Dee");
            TestEnv.Field<ToolStripMenuItem>(_panel, "nudgeToolStripMenuItem").PerformClick();
            Assert.True(TestEnv.Pump(() => VisitorRead().Contains("Alice: [BUZZ]")));
        }

        [Fact]
        public void DetailsShowsTheVisitorsProperties()
        {
            TestEnv.StartApp("alice", "alice123");
            Accept("Eve", "email", "eve@mail.test");
            TestEnv.InDialog<CustomerDetailsForm>(TestEnv.Field<ToolStripButton>(_panel, "detailsToolStripButton").PerformClick, form =>
            {
                object shown = TestEnv.All(form).OfType<PropertyGrid>().Single().SelectedObject;
                // The grid holds a wrapper, so Email is read through its TypeConverter, as the
                // WrappedObject test does.
                return (string)TypeDescriptor.GetConverter(shown).GetProperties(shown)["Email"].GetValue(shown) == "eve@mail.test";
            });
        }

        [Fact]
        public void NoteAddedInTheNotesFormReachesEveryAgent()
        {
            TestEnv.StartApp("alice", "alice123");
            Accept("Flo");
            ChatClient admin = TestEnv.Connect("admin", "admin123");
            string adminData = null;
            // info1 of an LSAGENT_COMMAND event is a string array; for CUSTOMERDATA its item 2
            // holds the notes data that must reach this second agent.
            admin.AllEvent += (name, type, info1, info2, info3) =>
            {
                if (type == "LSAGENT_COMMAND" && ((string[])info1)[0] == "CUSTOMERDATA")
                    adminData = ((string[])info1)[2];
            };
            var notes = TestEnv.Field<ToolStripButton>(_panel, "notetextButton");
            string afterFirst = null;
            int added = 0;
            TestEnv.InDialog<CustomerDataForm>(notes.PerformClick, form =>
            {
                var list = TestEnv.All(form).OfType<ListView>().Single();
                var box = TestEnv.All(form).OfType<TextBox>().Single();
                // The predicate runs repeatedly. added counts notes typed so far, and a note is
                // typed only when the list shows every earlier one, so each of the two is added
                // once. afterFirst is read just before the second note, while the button shows the
                // first alone.
                if (added == list.Items.Count && added < 2)
                {
                    if (added == 1)
                        afterFirst = notes.Text;
                    // Twelve characters stay whole on the button; the second note is cut.
                    box.Text = added == 0 ? "Call at noon" : "Wants the blue model";
                    form.AcceptButton.PerformClick();
                    added++;
                }
                return list.Items.Count == 2 && list.Items[1].SubItems[1].Text == "Alice";
            });
            Assert.Equal("Call at noon", afterFirst);
            // The button keeps ten characters and adds two dots, so "Wants the blue model" becomes
            // "Wants the " plus "..", while the twelve of "Call at noon" stay whole. The tooltip
            // joins all notes with CRLF.
            Assert.Equal("Wants the ..", notes.Text);
            Assert.Equal("Call at noon\r\nWants the blue model", notes.ToolTipText);
            Assert.True(TestEnv.Pump(() => adminData != null && adminData.Contains("Wants the blue model")));
            admin.Disconnect(false);
        }

        [Fact]
        public void CoBrowsingStartsPushesUrlsAndStops()
        {
            TestEnv.StartApp("alice", "alice123");
            Accept("Gus");
            var pane = TestEnv.All(MyApp.ChatTabGroup).OfType<CoBrowseCtrl>().Single();
            // Pushing opens the co-browse pane on the visitor's current url and sends it to the
            // visitor as a [co-browse] line.
            _panel.GetPushItem().PerformClick();
            Assert.True(TestEnv.Pump(() => pane.Visible));
            Assert.Equal("http://shop.test/cart", pane.Url);
            Assert.True(TestEnv.Pump(() => VisitorRead().Contains("[co-browse] http://shop.test/cart")));

            pane.Url = "http://shop.test/help";
            TestEnv.All(pane).OfType<Button>().Single(b => b.Text == "Go").PerformClick();
            Assert.True(TestEnv.Pump(() => VisitorRead().Contains("[co-browse] http://shop.test/help")));
            // Navigation goes both ways: Go sends the agent's url, and the visitor's navigate call
            // moves the pane.
            TestEnv.Visitor("navigate", "id", _customer.UserId, "url", "http://shop.test/faq");
            Assert.True(TestEnv.Pump(() => pane.Url == "http://shop.test/faq"));

            TestEnv.All(pane).OfType<Button>().Single(b => b.Text == "Stop").PerformClick();
            Assert.True(TestEnv.Pump(() => !pane.Visible));
        }

        [Theory]
        [InlineData("127.0.0.0", "Local, Loopback")]
        [InlineData("127.255.255.255", "Local, Loopback")]
        [InlineData("128.0.0.0", "")]
        [InlineData("127.0.0", "")]
        [InlineData("127.0.0.300", "")]
        public void IPInfoFindsTheRangeOfAnAddress(string ip, string location)
        {
            Assert.Equal(location, new IPInfo(ip).CountryAndCity);
        }
    }
}
