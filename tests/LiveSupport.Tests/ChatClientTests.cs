/*
 * Drives ChatClient instances connected through TestEnv and checks what each client sees after an
 * action taken by another client or by a visitor. Record subscribes a collector to AllEvent.
 * TestEnv.Pump polls until a condition holds, and WaitFor asserts on that result. IsUser and IsRaw
 * narrow the recorded events by name, type and first payload. Each test connects its own agents,
 * acts, waits for the effect, and then disconnects. Record is usually called after connecting, so
 * events raised during login are not in the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LiveSupport;
using Xunit;

namespace LiveSupport.Tests
{
    /// <summary>ChatClient against the in-process chat server stand-in.</summary>
    public class ChatClientTests
    {
        /// <summary>
        /// Snapshot of one AllEvent call, keeping the name, the type and the first two info
        /// arguments; the third info argument is dropped.
        /// </summary>
        class Ev
        {
            public string Name, Type;
            public object Info1, Info2;
        }

        /// <summary>
        /// The returned list holds only events raised after this call. Tests therefore call Record
        /// before the action whose events they check.
        /// </summary>
        static List<Ev> Record(ChatClient client)
        {
            List<Ev> list = new List<Ev>();
            client.AllEvent += (name, type, info1, info2, info3) => list.Add(new Ev { Name = name, Type = type, Info1 = info1, Info2 = info2 });
            return list;
        }

        /// <summary>
        /// Pump returns false when the condition never holds, which fails the test with "event not
        /// raised". Otherwise the earliest matching event in the list is returned.
        /// </summary>
        static Ev WaitFor(List<Ev> events, Func<Ev, bool> match)
        {
            Assert.True(TestEnv.Pump(() => events.Any(match)), "event not raised");
            return events.First(match);
        }

        static bool IsUser(Ev e, string type, string userid)
        {
            // The && chain casts Info1 to ChatUser only once the name and type already match.
            // Events of other kinds, whose payloads are different, never reach the cast.
            return e.Name == "USER" && e.Type == type && ((ChatUser)e.Info1).UserId == userid;
        }

        static bool IsRaw(Ev e, string id, string arg0)
        {
            // RAWSTCMSG events carry the command id as Type and a string array of arguments in
            // Info1; only the first argument is compared.
            return e.Name == "RAWSTCMSG" && e.Type == id && ((string[])e.Info1)[0] == arg0;
        }

        [Fact]
        public void Connect_LoadsTheStateAndDisconnectEndsIt()
        {
            ChatClient alice = TestEnv.Connect("alice", "alice123");
            Assert.Equal("Alice", alice.MyInfo.DisplayName);
            Assert.False(alice.MyInfo.IsAdmin);
            // Looking up "ALICE" and still finding alice's entry shows that FindUser does not
            // depend on the case of the user id.
            Assert.NotNull(alice.FindUser("ALICE"));
            Assert.True(alice.IsMyInfo(alice.FindUser("alice")));
            Assert.Equal("Order Number", alice.GetProperty("LS_CustomDataName"));
            Assert.Contains("<department name=\"Sales\"", alice.LastDepartmentXml);

            // Recording starts after Connect, so the list shows only what Disconnect(true) raises.
            List<Ev> events = Record(alice);
            alice.Disconnect(true);
            Assert.False(alice.IsConnected());
            Assert.Contains(events, e => e.Name == "CONNECTION" && e.Type == "DISCONNECT");
        }

        [Fact]
        public void WrongPassword_IsRefused()
        {
            // Login returns null for refused credentials rather than a cookie container.
            Assert.Null(TestEnv.Login("alice", "wrong"));
        }

        [Fact]
        public void OtherAgents_SeeAnAgentComeAndGo()
        {
            ChatClient bob = TestEnv.Connect("bob", "bob123");
            // Bob records before Alice connects; otherwise the ADDED event for her could be raised
            // before anyone listens.
            List<Ev> events = Record(bob);
            ChatClient alice = TestEnv.Connect("alice", "alice123");
            WaitFor(events, e => IsUser(e, "ADDED", "alice"));
            alice.Disconnect(true);
            WaitFor(events, e => IsUser(e, "REMOVED", "alice"));
            Assert.Null(bob.FindUser("alice"));
            bob.Disconnect(true);
        }

        [Fact]
        public void OwnStatus_IsSeenByAnotherAgent()
        {
            ChatClient bob = TestEnv.Connect("bob", "bob123");
            ChatClient alice = TestEnv.Connect("alice", "alice123");
            List<Ev> events = Record(bob);
            alice.SetOnlineStatus("AWAY");
            // UPDATED carries the new ChatUser in Info1 and the previous one in Info2, so Info2
            // still reports ONLINE.
            Ev ev = WaitFor(events, e => IsUser(e, "UPDATED", "alice") && ((ChatUser)e.Info1).OnlineStatus == "AWAY");
            Assert.Equal("ONLINE", ((ChatUser)ev.Info2).OnlineStatus);
            Assert.Equal("AWAY", bob.FindUser("alice").OnlineStatus);
            // Alice's own MyInfo changes only once the server's answer arrives, hence the Pump
            // instead of a direct assert.
            Assert.True(TestEnv.Pump(() => alice.MyInfo.OnlineStatus == "AWAY"));
            alice.Disconnect(true);
            bob.Disconnect(true);
        }

        [Fact]
        public void AppearOffline_InAnyCase_HidesTheAgent()
        {
            ChatClient bob = TestEnv.Connect("bob", "bob123");
            ChatClient alice = TestEnv.Connect("alice", "alice123");
            List<Ev> events = Record(bob);
            // The mixed-case "appearOffline" sets AppearOffline on MyInfo at once. The
            // OnlineStatus other agents see stays ONLINE.
            alice.SetOnlineStatus("appearOffline");
            Assert.True(alice.MyInfo.AppearOffline);
            WaitFor(events, e => IsUser(e, "UPDATED", "alice") && ((ChatUser)e.Info1).AppearOffline);
            Assert.Equal("ONLINE", bob.FindUser("alice").OnlineStatus);
            alice.Disconnect(true);
            bob.Disconnect(true);
        }

        [Fact]
        public void PrivateProperties_AreKeptAcrossConnections()
        {
            ChatClient alice = TestEnv.Connect("alice", "alice123");
            List<Ev> events = Record(alice);
            // The value contains a semicolon, so the later assert also checks that such text is
            // stored unchanged.
            alice.SetPrivateProperty("WelcomeMessageText", "Hi; how can I help?");
            alice.SetPrivateProperty("HideAgentsChat", "1");
            WaitFor(events, e => e.Name == "MYINFO");
            // Setting null clears the property; after reconnecting, the PrivateProperties indexer
            // returns null for it.
            alice.SetPrivateProperty("HideAgentsChat", null);
            // The server answers each of the three changes with MYINFO; wait for all before reconnecting.
            Assert.True(TestEnv.Pump(() => events.Count(e => e.Name == "MYINFO") >= 3));
            alice.Disconnect(true);
            // The same ChatClient object reconnects after Disconnect and reloads its state from
            // the server.
            alice.Connect();
            Assert.True(TestEnv.Pump(alice.IsConnected));
            Assert.Equal("Hi; how can I help?", alice.MyInfo.PrivateProperties["WelcomeMessageText"]);
            Assert.Null(alice.MyInfo.PrivateProperties["HideAgentsChat"]);
            alice.Disconnect(true);
        }

        [Fact]
        public void AdminCommands_ChangeTheDepartmentTreeOfEveryAgent()
        {
            ChatClient admin = TestEnv.Connect("admin", "admin123");
            ChatClient alice = TestEnv.Connect("alice", "alice123");
            Assert.True(admin.MyInfo.IsAdmin);
            List<Ev> events = Record(alice);
            // The admin's changes reach Alice as a new department tree, so the test polls her
            // LastDepartmentXml instead of waiting for one event.
            admin.NewDepartment("Billing");
            admin.AddAgent("Billing", "bob");
            Assert.True(TestEnv.Pump(() => alice.LastDepartmentXml.Contains("<department name=\"Billing\" departmentid=\"") && alice.LastDepartmentXml.Contains("<agent userid=\"bob\" name=\"Bob\" /></department>")));
            // The same tree arrives as an LSDEPARTMENTTREE raw message whose first argument equals
            // the stored XML.
            Assert.Contains(events, e => IsRaw(e, "LSDEPARTMENTTREE", alice.LastDepartmentXml));
            admin.RemoveAgent("Billing", "bob");
            admin.RenameDepartment("Billing", "Accounts");
            Assert.True(TestEnv.Pump(() => alice.LastDepartmentXml.Contains("<department name=\"Accounts\"") && !alice.LastDepartmentXml.Contains("Billing")));
            // Only the tail from "Accounts" onward is searched, because other departments earlier
            // in the XML may still list Bob.
            Assert.DoesNotContain("Bob", alice.LastDepartmentXml.Substring(alice.LastDepartmentXml.IndexOf("Accounts")));
            admin.DeleteDepartment("Accounts");
            Assert.True(TestEnv.Pump(() => !alice.LastDepartmentXml.Contains("Accounts")));

            List<Ev> adminEvents = Record(admin);
            // Adding an unknown user id answers the admin with COMMAND_RETURN, whose first
            // argument is the message key.
            admin.AddAgent("Sales", "nobody");
            WaitFor(adminEvents, e => IsRaw(e, "COMMAND_RETURN", "MESSAGE_ADDAGENT_NOUSER"));

            // An agent who is not an administrator cannot change the tree.
            alice.NewDepartment("Mine");
            // Waiting for a department the admin adds afterwards gives the server time to handle
            // Alice's request before the absence of "Mine" is checked.
            admin.NewDepartment("Marker");
            Assert.True(TestEnv.Pump(() => alice.LastDepartmentXml.Contains("Marker")));
            Assert.DoesNotContain("Mine", alice.LastDepartmentXml);
            // Removing the marker returns the tree to its starting departments for the other
            // tests.
            admin.DeleteDepartment("Marker");
            Assert.True(TestEnv.Pump(() => !alice.LastDepartmentXml.Contains("Marker")));
            alice.Disconnect(true);
            admin.Disconnect(true);
        }

        [Fact]
        public void ChangeToOffline_EndsTheOtherAgentsConnectionWithNoConnection()
        {
            ChatClient admin = TestEnv.Connect("admin", "admin123");
            ChatClient bob = TestEnv.Connect("bob", "bob123");
            List<Ev> adminEvents = Record(admin);
            List<Ev> bobEvents = Record(bob);
            admin.ChangeToOffline("bob");
            // The first CONNECTION event other than CONNECTING must be NOCONNECTION; a DISCONNECT
            // or ERROR would fail the next assert.
            Ev ev = WaitFor(bobEvents, e => e.Name == "CONNECTION" && e.Type != "CONNECTING");
            Assert.Equal("NOCONNECTION", ev.Type);
            Assert.False(bob.IsConnected());
            WaitFor(adminEvents, e => IsUser(e, "REMOVED", "bob"));
            admin.Disconnect(true);
        }

        [Fact]
        public void Whisper_ReachesTheTargetAgentOnly()
        {
            ChatClient admin = TestEnv.Connect("admin", "admin123");
            ChatClient alice = TestEnv.Connect("alice", "alice123");
            ChatClient bob = TestEnv.Connect("bob", "bob123");
            List<Ev> bobEvents = Record(bob);
            List<Ev> adminEvents = Record(admin);
            // The newline in the whisper checks that multi-line text arrives unchanged.
            alice.SendWhisperMessage("bob", "psst: line one\nline two", null);
            // The admin waits for this public message, which gives the whisper time to arrive
            // before the DoesNotContain check on the admin's events.
            alice.SendMessage("to everyone");
            Ev ev = WaitFor(bobEvents, e => e.Name == "MESSAGE" && ((ChatMessage)e.Info1).Whisper);
            ChatMessage msg = (ChatMessage)ev.Info1;
            Assert.Equal("psst: line one\nline two", msg.Text);
            Assert.Equal("Alice", msg.Sender.DisplayName);
            Assert.True(ChatClient.UserEquals(msg.Target, bob.MyInfo));
            WaitFor(adminEvents, e => e.Name == "MESSAGE" && ((ChatMessage)e.Info1).Text == "to everyone");
            Assert.DoesNotContain(adminEvents, e => e.Name == "MESSAGE" && ((ChatMessage)e.Info1).Whisper);
            // The sender's own Messages list keeps the whisper it sent.
            Assert.Contains(alice.Messages, m => m.Whisper && m.Text.StartsWith("psst"));
            admin.Disconnect(true);
            alice.Disconnect(true);
            bob.Disconnect(true);
        }

        [Fact]
        public void WaitingVisitor_IsAddedThenUpdatedThenRemoved()
        {
            ChatClient bob = TestEnv.Connect("bob", "bob123");
            List<Ev> events = Record(bob);
            // "visit" with key/value pairs creates a visitor and returns its id, used by the later
            // wait, say, read and leave calls.
            string id = TestEnv.Visitor("visit", "name", "Ann", "department", "Support", "url", "http://shop/cart");
            Ev added = WaitFor(events, e => e.Name == "CUSTOMER" && e.Type == "ADDED" && ((ChatCustomer)e.Info1).UserId == id);
            Assert.Equal("VISIT", ((ChatCustomer)added.Info1).Status);
            // Going from "visit" to "wait" raises UPDATED with the new state in Info1 and the old
            // VISIT state in Info2.
            TestEnv.Visitor("wait", "id", id, "question", "Where is my order?");
            Ev updated = WaitFor(events, e => e.Name == "CUSTOMER" && e.Type == "UPDATED" && ((ChatCustomer)e.Info1).UserId == id);
            Assert.Equal("WAIT", ((ChatCustomer)updated.Info1).Status);
            Assert.Equal("VISIT", ((ChatCustomer)updated.Info2).Status);
            Assert.Equal("Where is my order?", bob.FindCustomer(id).Question);
            TestEnv.Visitor("leave", "id", id);
            WaitFor(events, e => e.Name == "CUSTOMER" && e.Type == "REMOVED" && ((ChatCustomer)e.Info1).UserId == id);
            Assert.Null(bob.FindCustomer(id));
            bob.Disconnect(true);
        }

        [Fact]
        public void AcceptedVisitor_ChatsWithTheAgentOnTheSessionChannel()
        {
            ChatClient alice = TestEnv.Connect("alice", "alice123");
            List<Ev> events = Record(alice);
            string id = TestEnv.Visitor("visit", "name", "Ben", "department", "Sales");
            TestEnv.Visitor("wait", "id", id);
            Assert.True(TestEnv.Pump(() => alice.FindCustomer(id) != null && alice.FindCustomer(id).Status == "WAIT"));
            // Accepting is sent as a raw LSAGENT_COMMAND. The server's reply has REDIRECT as its
            // third argument, and the customer's AgentUserId becomes alice.
            alice.PushCTSMessage("LSAGENT_COMMAND", null, "ACCEPTCUSTOMER", id);
            WaitFor(events, e => e.Name == "RAWSTCMSG" && e.Type == "LSAGENT_COMMAND" && ((string[])e.Info1)[2] == "REDIRECT");
            Assert.Equal("alice", alice.FindCustomer(id).AgentUserId);

            // A second connection for the same agent joins the "SupportSession:" channel of this
            // visitor, where the visitor is listed as a user.
            ChatClient session = TestEnv.Connect("alice", "alice123", "SupportSession:" + id);
            Assert.NotNull(session.FindUser(id));
            List<Ev> sessionEvents = Record(session);
            session.SendMessage("Hello Ben");
            TestEnv.Visitor("say", "id", id, "text", "Hi Alice");
            Ev ev = WaitFor(sessionEvents, e => e.Name == "MESSAGE" && ((ChatMessage)e.Info1).Sender.UserId == id);
            Assert.Equal("Hi Alice", ((ChatMessage)ev.Info1).Text);
            // The visitor's "read" returns the transcript with each line as "DisplayName: text".
            Assert.Contains("Alice: Hello Ben", TestEnv.Visitor("read", "id", id));
            TestEnv.Visitor("leave", "id", id);
            // The visitor leaving removes them from the session channel's users.
            WaitFor(sessionEvents, e => IsUser(e, "REMOVED", id));
            session.Disconnect(true);
            alice.Disconnect(true);
        }

        [Fact]
        public void LoginCookie_HoldsAcrossARestartOfTheServer()
        {
            // A server started anew on the same data file, as after a restart, takes the first one's cookie.
            var restarted = new ChatServer.Server(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "chatserver.xml"), TestEnv.FreePort());
            // The second server gets its own free port, so it runs beside the shared one; it is
            // stopped at the end of the test.
            restarted.Start();
            ChatClient bob = new ChatClient(restarted.Url + "ChatAjax.ashx", "SupportAgent");
            // A cookie container from TestEnv.Login is enough for the restarted server to accept
            // the connection.
            bob.CookieContainer = TestEnv.Login("bob", "bob123");
            TestEnv.EnsureAsync();
            bob.Connect();
            Assert.True(TestEnv.Pump(bob.IsConnected));
            bob.Disconnect(true);
            restarted.Stop();
        }

        [Fact]
        public void ServerNotListening_GivesConnectionError()
        {
            TestEnv.EnsureAsync();
            // Nothing listens on a fresh free port, so the first CONNECTION event after CONNECTING
            // is ERROR and the client stays disconnected.
            ChatClient client = new ChatClient("http://127.0.0.1:" + TestEnv.FreePort() + "/ChatAjax.ashx", "SupportAgent");
            List<Ev> events = Record(client);
            client.Connect();
            Ev ev = WaitFor(events, e => e.Name == "CONNECTION" && e.Type != "CONNECTING");
            Assert.Equal("ERROR", ev.Type);
            Assert.False(client.IsConnected());
        }
    }
}
