/*
 * Keeps one polling HTTP connection to a chat channel and mirrors the server's users, customers,
 * messages and properties in lists the UI reads. PushCTSMessage and its wrappers queue outgoing
 * commands, and Poll frames them into the body of the next request. Received splits each answer
 * into lines and decodes them with ChatUtility.SplitMsg; Handle applies each line to the local
 * state, and _InvokeChatEvent raises it as events. A connection id ties every request to one
 * Connect, and Disconnect and Fail clear it, so late answers and scheduled polls of an old
 * connection do nothing. Received schedules the next poll through AsyncManager.SetTimeout, which
 * keeps the loop going until the id changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;

namespace LiveSupport
{
    /// <summary>
    /// The name is the event group, such as CONNECTION, USER or MESSAGE, and the type is the kind
    /// within it; every call in this class passes info3 as null.
    /// </summary>
    public delegate void ChatEventHandler(string name, string type, object info1, object info2, object info3);

    /// <summary>
    /// One connection to a channel of the chat server (ChatAjax.ashx). Messages both ways are
    /// ChatUtility.JoinToMsg texts, one a line, each line Uri.EscapeDataString-ed. The client
    /// polls about once a second while connected and sends the queued CTS messages with each
    /// poll. The answer of every request comes back through AsyncManager.Wrap, so every event is
    /// raised on the thread that pumps AsyncManager.Process.
    /// </summary>
    public class ChatClient
    {
        /// <summary>The format of every time on the wire and in the server's xml answers.</summary>
        public const string TimeFormat = "yyyy-MM-dd HH:mm:ss";

        /// <summary>
        /// The address of the chat handler; Send appends the channel and connection id to it as
        /// query values.
        /// </summary>
        string _url;
        string _channel;
        /// <summary>Chosen anew by each Connect; null while not connected. Answers to requests of an
        /// older connection are dropped.</summary>
        string _connectionId;
        /// <summary>
        /// False from Connect until the server's READY line; it holds back USER and CUSTOMER events
        /// for the initial lists, and IsConnected needs it too.
        /// </summary>
        bool _ready;
        /// <summary>
        /// Messages not yet sent, in order; Poll empties the queue into each request body.
        /// </summary>
        List<string> _queue = new List<string>();
        List<ChatUser> _users = new List<ChatUser>();
        List<ChatCustomer> _customers = new List<ChatCustomer>();
        List<ChatMessage> _messages = new List<ChatMessage>();
        NameValueCollection _properties = new NameValueCollection();
        /// <summary>
        /// Built by AttachChatEvent; when the last handler of a name is detached, the name stays
        /// with a null value, which _InvokeChatEvent skips.
        /// </summary>
        Dictionary<string, ChatEventHandler> _handlers = new Dictionary<string, ChatEventHandler>();

        /// <summary>
        /// Receives every event after the handlers attached to its name.
        /// </summary>
        public event ChatEventHandler AllEvent;
        /// <summary>Raised when the first state of a connection has arrived (before CONNECTION READY).</summary>
        public event EventHandler Connected;

        public ChatClient(string url, string channel)
        {
            _url = url;
            _channel = channel;
        }

        public CookieContainer CookieContainer { get; set; }
        public bool ConnectAppearOffline { get; set; }
        public MyInfo MyInfo { get; private set; }
        public string LastDepartmentXml { get; private set; }
        /// <summary>
        /// These return copies, so a caller can enumerate them while later answers change the
        /// lists.
        /// </summary>
        public ChatUser[] Users { get { return _users.ToArray(); } }
        public ChatCustomer[] Customers { get { return _customers.ToArray(); } }
        public ChatMessage[] Messages { get { return _messages.ToArray(); } }

        public bool IsConnected()
        {
            return _connectionId != null && _ready;
        }

        /// <summary>
        /// Starts a new connection; one still open is ended first, without an event. Messages
        /// queued before are sent after CONNECT.
        /// </summary>
        public void Connect()
        {
            // The old connection gets only a DISCONNECT, in a request whose answer is ignored;
            // messages queued for it stay in the queue and go to the new connection.
            if (_connectionId != null)
            {
                Send(_connectionId, Frame(new string[] { ChatUtility.JoinToMsg("DISCONNECT", null) }), false);
            }
            // The "N" format gives 32 hex digits without hyphens, which need no escaping in the
            // query string.
            _connectionId = Guid.NewGuid().ToString("N");
            _ready = false;
            // The server sends its users, customers and messages again for the new connection, so
            // the old copies would be duplicated.
            _users.Clear();
            _customers.Clear();
            _messages.Clear();
            NameValueCollection props = new NameValueCollection();
            props["appearoffline"] = ConnectAppearOffline.ToString();
            // CONNECT goes to the front so the server sees it before anything queued earlier.
            _queue.Insert(0, ChatUtility.JoinToMsg("CONNECT", props));
            // Raised before the first poll so views can clear what the new connection will send
            // again; ChannelMsg empties its view on it.
            _InvokeChatEvent("CONNECTION", "CONNECTING", null, null);
            // This poll carries CONNECT and starts the once-a-second loop.
            Poll(_connectionId);
        }

        /// <summary>
        /// Ends the connection and raises CONNECTION DISCONNECT. With notifyServer the queued
        /// messages and a DISCONNECT go to the server, which drops the connection at once;
        /// otherwise the server drops it when it stops polling.
        /// </summary>
        public void Disconnect(bool notifyServer)
        {
            string connid = _connectionId;
            if (connid == null) return;
            // The id is cleared first, so the answer of a poll still in flight and the next
            // scheduled poll are both dropped.
            _connectionId = null;
            _ready = false;
            if (notifyServer)
            {
                _queue.Add(ChatUtility.JoinToMsg("DISCONNECT", null));
                // This uses the saved id, since the field is already null; poll is false, so no
                // answer is handled.
                Send(connid, Frame(_queue), false);
            }
            // Without notifyServer the queued messages are dropped unsent.
            _queue.Clear();
            _InvokeChatEvent("CONNECTION", "DISCONNECT", null, null);
        }

        public void AttachChatEvent(string name, ChatEventHandler handler)
        {
            ChatEventHandler old;
            _handlers.TryGetValue(name, out old);
            // On the first attach old is null, and adding a handler to null gives that handler
            // alone.
            _handlers[name] = old + handler;
        }

        public void DetachChatEvent(string name, ChatEventHandler handler)
        {
            ChatEventHandler old;
            if (_handlers.TryGetValue(name, out old))
            {
                // Removing the last handler leaves null under the name.
                _handlers[name] = old - handler;
            }
        }

        /// <summary>Raises an event to the handlers attached to its name, then to AllEvent.</summary>
        public void _InvokeChatEvent(string name, string type, object info1, object info2)
        {
            ChatEventHandler handler;
            if (_handlers.TryGetValue(name, out handler) && handler != null)
            {
                handler(name, type, info1, info2, null);
            }
            if (AllEvent != null)
            {
                AllEvent(name, type, info1, info2, null);
            }
        }

        /// <summary>A server setting from PROPERTIES, such as LS_CustomDataName; null if unset.</summary>
        public string GetProperty(string name)
        {
            return _properties[name];
        }

        public ChatUser FindUser(string userid)
        {
            foreach (ChatUser user in _users)
            {
                // User ids compare without case; the first match wins.
                if (string.Equals(user.UserId, userid, StringComparison.OrdinalIgnoreCase)) return user;
            }
            return null;
        }

        public ChatCustomer FindCustomer(string userid)
        {
            foreach (ChatCustomer cust in _customers)
            {
                if (string.Equals(cust.UserId, userid, StringComparison.OrdinalIgnoreCase)) return cust;
            }
            return null;
        }

        public bool IsMyInfo(ChatUser user)
        {
            return user != null && IsMyInfo(user.UserId);
        }

        public bool IsMyInfo(string userid)
        {
            // False until the server's first MYINFO has arrived.
            return MyInfo != null && string.Equals(MyInfo.UserId, userid, StringComparison.OrdinalIgnoreCase);
        }

        public static bool UserEquals(ChatUser a, ChatUser b)
        {
            // Two nulls are not equal; both users must exist.
            return a != null && b != null && string.Equals(a.UserId, b.UserId, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// ONLINE, AWAY, BUSY, or AppearOffline (in any case), which keeps the status and hides
        /// the agent. MyInfo changes at once; the server confirms with MYINFO.
        /// </summary>
        public void SetOnlineStatus(string status)
        {
            if (MyInfo != null)
            {
                // Appear-offline leaves OnlineStatus as it was, so going visible again needs a
                // real status.
                if (string.Equals(status, "APPEAROFFLINE", StringComparison.OrdinalIgnoreCase))
                {
                    MyInfo.AppearOffline = true;
                }
                else
                {
                    MyInfo.AppearOffline = false;
                    MyInfo.OnlineStatus = status;
                }
            }
            // Queued even before MYINFO has arrived, when only the server learns of the change.
            PushCTSMessage("SETSTATUS", null, status);
        }

        /// <summary>Stores a property of the agent's account on the server; null removes it.</summary>
        public void SetPrivateProperty(string name, string value)
        {
            if (MyInfo != null)
            {
                if (value == null)
                    MyInfo.PrivateProperties.Remove(name);
                else
                    MyInfo.PrivateProperties[name] = value;
            }
            // The change reaches the server with the next poll; until MYINFO comes back, only the
            // local copy shows it.
            PushCTSMessage("SETPRIVATEPROPERTY", null, name, value);
        }

        /// <summary>Queues a message for the server; it goes out with the next poll.</summary>
        public void PushCTSMessage(string id, NameValueCollection props, params string[] args)
        {
            // The message goes out with the next poll, about a second later, or at once with
            // Disconnect(true).
            _queue.Add(ChatUtility.JoinToMsg(id, props, args));
        }

        public void SendMessage(string html)
        {
            PushCTSMessage("MESSAGE", null, html);
        }

        /// <summary>A message only the target user (and this one) receives; props travel with it.</summary>
        public void SendWhisperMessage(string userid, string text, NameValueCollection props)
        {
            // The props are copied so that setting target does not change the caller's collection.
            NameValueCollection p = props == null ? new NameValueCollection() : new NameValueCollection(props);
            p["target"] = userid;
            PushCTSMessage("MESSAGE", p, text);
        }

        public void SendEmotion(string name)
        {
            PushCTSMessage("EMOTION", null, name);
        }

        public void AnswerGoSession(string guid, bool accept)
        {
            // The answer goes as the text "True" or "False".
            PushCTSMessage("LSAGENT_COMMAND", null, "ANSWERGOSESSION", guid, accept.ToString());
        }

        public void NewDepartment(string name)
        {
            PushCTSMessage("LSAGENT_COMMAND", null, "NEWDEPARTMENT", name);
        }

        public void RenameDepartment(string name, string newName)
        {
            PushCTSMessage("LSAGENT_COMMAND", null, "RENAMEDEPARTMENT", name, newName);
        }

        public void DeleteDepartment(string name)
        {
            PushCTSMessage("LSAGENT_COMMAND", null, "DELETEDEPARTMENT", name);
        }

        public void AddAgent(string department, string username)
        {
            PushCTSMessage("LSAGENT_COMMAND", null, "ADDAGENT", department, username);
        }

        public void RemoveAgent(string department, string userid)
        {
            PushCTSMessage("LSAGENT_COMMAND", null, "REMOVEAGENT", department, userid);
        }

        public void ChangeToOffline(string userid)
        {
            PushCTSMessage("LSAGENT_COMMAND", null, "CHANGETOOFFLINE", userid);
        }

        public void InviteToSession(string customerid, string userid)
        {
            // Invite and transfer are the same GOSESSION command; only the last argument differs.
            PushCTSMessage("LSAGENT_COMMAND", null, "GOSESSION", customerid, userid, "INVITE");
        }

        public void TransferToSession(string customerid, string userid)
        {
            PushCTSMessage("LSAGENT_COMMAND", null, "GOSESSION", customerid, userid, "TRANSFER");
        }

        static string Frame(IEnumerable<string> messages)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string msg in messages)
            {
                // Escaping keeps newlines inside a message from splitting it; for example "a b\nc"
                // becomes "a%20b%0Ac" followed by a real newline.
                sb.Append(Uri.EscapeDataString(msg)).Append('\n');
            }
            return sb.ToString();
        }

        void Poll(string connid)
        {
            // A poll scheduled for a connection that has since ended or been replaced does
            // nothing.
            if (connid != _connectionId) return;
            string body = Frame(_queue);
            // The queue is emptied before the request starts, so messages queued meanwhile wait
            // for the next poll.
            _queue.Clear();
            Send(connid, body, true);
        }

        /// <summary>
        /// POSTs the body for the connection; with poll the answer is handled, or its failure ends
        /// the connection with CONNECTION ERROR. The HTTP exchange runs on the network threads, so
        /// the pooled connection is free again before the UI thread takes the answer (a call that
        /// waited for it there would block the pump); only the result comes back through
        /// AsyncManager.Wrap.
        /// </summary>
        void Send(string connid, string body, bool poll)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_url + "?channel=" + Uri.EscapeDataString(_channel) + "&connection=" + connid);
            request.Method = "POST";
            request.ContentType = "text/plain; charset=utf-8";
            request.CookieContainer = CookieContainer;
            // The body goes out with the headers instead of waiting for a 100 Continue answer.
            request.ServicePoint.Expect100Continue = false;
            byte[] data = Encoding.UTF8.GetBytes(body);
            // The network callbacks set these before they call done, which reads them when the
            // wrapped delegate runs.
            string text = null;
            Exception error = null;
            AsyncCallback done = AsyncManager.Wrap(delegate(IAsyncResult ar)
            {
                // For DISCONNECT requests the answer and any error are ignored.
                if (!poll) return;
                if (error != null)
                    Fail(connid, "ERROR", error.Message);
                else
                    Received(connid, text);
            });
            // The stream is written, then the response is read; an exception in either stage is
            // stored, and done runs exactly once.
            request.BeginGetRequestStream(delegate(IAsyncResult ar)
            {
                try
                {
                    using (Stream stream = request.EndGetRequestStream(ar))
                    {
                        stream.Write(data, 0, data.Length);
                    }
                    request.BeginGetResponse(delegate(IAsyncResult ar2)
                    {
                        try
                        {
                            using (WebResponse response = request.EndGetResponse(ar2))
                            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                            {
                                text = reader.ReadToEnd();
                            }
                        }
                        catch (Exception x)
                        {
                            error = x;
                        }
                        // Reached after success or failure, so every completed request goes back
                        // through the wrapped delegate.
                        done(ar2);
                    }, null);
                }
                catch (Exception x)
                {
                    // The exception came from writing the body or from BeginGetResponse, so no
                    // response callback will call done.
                    error = x;
                    done(ar);
                }
            }, null);
        }

        void Fail(string connid, string type, string reason)
        {
            // Only the current connection fails; the reason goes to handlers as info1, with type
            // ERROR or NOCONNECTION.
            if (connid != _connectionId) return;
            _connectionId = null;
            _ready = false;
            _InvokeChatEvent("CONNECTION", type, reason, null);
        }

        void Received(string connid, string text)
        {
            if (connid != _connectionId) return;
            // The next poll is set before the messages are handled, so a handler that throws does
            // not stop the polling.
            AsyncManager.SetTimeout(TimeSpan.FromSeconds(1), delegate() { Poll(connid); });
            // A trailing newline leaves an empty last piece, which the next check skips.
            foreach (string line in text.Split('\n'))
            {
                if (line.Length == 0) continue;
                // A handler may have ended or restarted the connection; the rest is not for it.
                if (connid != _connectionId) return;
                string id;
                NameValueCollection props;
                string[] args;
                ChatUtility.SplitMsg(Uri.UnescapeDataString(line), out id, out props, out args);
                // Handle and the handlers can index props without checking for null.
                if (props == null) props = new NameValueCollection();
                Handle(connid, id, props, args);
                // Raised after Handle, so raw listeners see the state already applied; args go as
                // info1 and props as info2.
                _InvokeChatEvent("RAWSTCMSG", id, args, props);
            }
        }

        void Handle(string connid, string id, NameValueCollection props, string[] args)
        {
            switch (id)
            {
                case "PROPERTIES":
                    // The properties merge: keys sent again are overwritten, and keys left out
                    // keep their old values.
                    foreach (string key in props.Keys)
                    {
                        _properties[key] = props[key];
                    }
                    break;
                case "MYINFO":
                    MyInfo info = new MyInfo();
                    ReadUser(info, props);
                    // The flag must be exactly "True", as bool.ToString writes it; a missing
                    // maxcustomers gives 0, no limit.
                    info.IsAdmin = props["isadmin"] == "True";
                    info.MaxCustomers = int.Parse(props["maxcustomers"] ?? "0");
                    // The arguments are name and value pairs; for [a, 1, b] only a=1 is stored,
                    // since at i=2 the test 3 < 3 fails.
                    for (int i = 0; i + 1 < args.Length; i += 2)
                    {
                        info.PrivateProperties[args[i]] = args[i + 1];
                    }
                    MyInfo = info;
                    // MYINFO events are raised even before READY, unlike USER and CUSTOMER.
                    _InvokeChatEvent("MYINFO", "UPDATED", info, null);
                    break;
                case "USER_ADDED":
                case "USER_UPDATED":
                case "USER_REMOVED":
                    {
                        ChatUser user = new ChatUser();
                        ReadUser(user, props);
                        // The old instance is removed and a fresh one is appended, so an updated
                        // user moves to the end of the list.
                        ChatUser old = FindUser(user.UserId);
                        _users.Remove(old);
                        // Handlers get ADDED, UPDATED or REMOVED after the five-character "USER_",
                        // and old is the replaced instance or null.
                        if (id != "USER_REMOVED") _users.Add(user);
                        // The users present at connect time come before READY, without events.
                        if (_ready) _InvokeChatEvent("USER", id.Substring(5), user, old);
                    }
                    break;
                case "CUSTOMER_ADDED":
                case "CUSTOMER_UPDATED":
                case "CUSTOMER_REMOVED":
                    {
                        ChatCustomer cust = ReadCustomer(props);
                        ChatCustomer old = FindCustomer(cust.UserId);
                        _customers.Remove(old);
                        if (id != "CUSTOMER_REMOVED") _customers.Add(cust);
                        // Substring(9) strips "CUSTOMER_"; as with users, the list is updated even
                        // before READY.
                        if (_ready) _InvokeChatEvent("CUSTOMER", id.Substring(9), cust, old);
                    }
                    break;
                case "MESSAGE":
                    {
                        ChatMessage msg = new ChatMessage();
                        // A sender or target already in the user list is reused, so a whisper's
                        // names follow that user's last known state.
                        msg.Sender = MakeUser(props["sender"], props["sendername"]);
                        msg.Target = MakeUser(props["target"], props["targetname"]);
                        msg.Whisper = msg.Target != null;
                        msg.Text = args.Length > 0 ? args[0] : "";
                        msg.Time = ParseTime(props["time"]);
                        // Messages raise events even before READY, so the channel's history
                        // reaches views as it arrives.
                        _messages.Add(msg);
                        _InvokeChatEvent("MESSAGE", "ADDED", msg, null);
                    }
                    break;
                case "ITEM":
                    {
                        ChatItem item = new ChatItem();
                        item.Type = args[0];
                        // Args keeps the type as its first element.
                        item.Args = args;
                        _InvokeChatEvent("ITEM", "ADDED", item, null);
                    }
                    break;
                case "FEEDBACK":
                    {
                        SupportFeedback fb = new SupportFeedback();
                        fb.DisplayName = props["name"];
                        fb.Email = props["email"];
                        fb.Title = props["title"];
                        fb.Content = args.Length > 0 ? args[0] : "";
                        fb.Time = ParseTime(props["time"]);
                        _InvokeChatEvent("FEEDBACK", "NEW", fb, null);
                    }
                    break;
                case "SYSMSG":
                    _InvokeChatEvent("SYSMSG", "INFO", args[0], null);
                    break;
                case "LSDEPARTMENTTREE":
                    // No event is raised; callers read LastDepartmentXml when they need the tree.
                    LastDepartmentXml = args[0];
                    break;
                case "READY":
                    _ready = true;
                    // Connected runs before the CONNECTION READY event, and both run after _ready
                    // is set, so their handlers see IsConnected true.
                    if (Connected != null) Connected(this, EventArgs.Empty);
                    _InvokeChatEvent("CONNECTION", "READY", null, null);
                    break;
                case "NOCONNECTION":
                    // The server does not know this connection; the poll already scheduled then
                    // finds the id cleared and stops.
                    Fail(connid, "NOCONNECTION", "NOCONNECTION");
                    break;
            }
        }

        static void ReadUser(ChatUser user, NameValueCollection props)
        {
            user.UserId = props["userid"];
            user.UserName = props["username"];
            user.DisplayName = props["displayname"];
            user.OnlineStatus = props["onlinestatus"];
            // Like the other flags, this one is true only for the exact text "True".
            user.AppearOffline = props["appearoffline"] == "True";
        }

        ChatUser MakeUser(string userid, string name)
        {
            // A missing or empty id gives null; a message without a target is therefore no
            // whisper.
            if (string.IsNullOrEmpty(userid)) return null;
            ChatUser user = FindUser(userid);
            // An unknown user gets a new ChatUser that is not added to the list, with its id as
            // the user name.
            if (user != null) return user;
            user = new ChatUser();
            user.UserId = userid;
            user.UserName = userid;
            user.DisplayName = name;
            return user;
        }

        static ChatCustomer ReadCustomer(NameValueCollection props)
        {
            ChatCustomer c = new ChatCustomer();
            c.UserId = props["userid"];
            c.UserName = props["username"];
            c.IsAnonymous = props["isanonymous"] == "True";
            c.DisplayName = props["displayname"];
            c.Status = props["status"];
            c.Department = props["department"];
            c.AgentUserId = props["agentuserid"];
            c.AgentUserName = props["agentusername"];
            c.BeginTime = ParseTime(props["begintime"]);
            c.Email = props["email"];
            c.CustomData = props["customdata"];
            c.Question = props["question"];
            c.Platform = props["platform"];
            c.Browser = props["browser"];
            c.Culture = props["culture"];
            c.IPAddress = props["ipaddress"];
            c.Url = props["url"];
            c.Referrer = props["referrer"];
            return c;
        }

        static DateTime ParseTime(string text)
        {
            // The text must match TimeFormat exactly under the invariant culture; the result has
            // an unspecified DateTimeKind.
            return DateTime.ParseExact(text, TimeFormat, CultureInfo.InvariantCulture);
        }
    }
}
