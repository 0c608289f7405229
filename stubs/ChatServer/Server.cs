// Stand-in for the live-support chat server: a small in-memory HttpListener server that speaks the
// wire protocol of LiveSupport.ChatClient (see DESIGN.md, "Wire protocol").
//
// HTTP
//   POST Login.ashx        form username=..&password=..  -> 200 "OK" + cookie LiveSupportAuth, or 403.
//        The cookie is the user name, ":" and the hex HMACSHA256 of the user name keyed with the data
//        file's key, so it stays good across a restart of the server.
//   POST ChatAjax.ashx?channel=NAME&connection=ID  (cookie needed, else 403). Body and answer: one
//        ChatUtility.JoinToMsg message a line, each line Uri.EscapeDataString-ed. ID is chosen by the
//        client per Connect; a request of an ID the server does not know, without CONNECT, gets
//        NOCONNECTION. A connection that has not polled for 30 seconds is dropped.
//   GET  Visitor.ashx?action=A&id=..&...  (what a visitor's page sends; answers plain text, 404 for an
//        unknown visitor or a bad request):
//        visit name email department url referrer question username customdata platform browser
//              culture -> the new visitor's id (status VISIT: CUSTOMER_ADDED)
//        wait id [question]  -> "OK" (status WAIT, agent kept: the last who served it, if any:
//              CUSTOMER_UPDATED); wait without id, with the fields of visit -> the new visitor's
//              id, added already waiting (CUSTOMER_ADDED, WAIT)
//        say id text -> "OK" (a message to the session)
//        read id  -> every line the visitor's window received ("Alice: hello", notices), one a line
//        rate id rating (0-5, else 404) -> "OK"         acceptinvite id / rejectinvite id -> "OK"
//        navigate id url -> "OK" (while co-browsing: COBROWSE_UPDATE [visitor id, url] to the session)
//        feedback name email title text -> "OK"
//        leave id -> "OK"
// Times everywhere (props and xml attributes): ChatClient.TimeFormat, "yyyy-MM-dd HH:mm:ss", local.
//
// STC messages (props in {}, args in []):
//   PROPERTIES {LS_CustomDataName, LS_ShowAllCustomers, ... the settings of the data file}
//   MYINFO {userid username displayname onlinestatus appearoffline isadmin maxcustomers}
//          [private property name, value, name, value ...]
//   USER_ADDED/UPDATED/REMOVED {userid username displayname onlinestatus appearoffline}
//   CUSTOMER_ADDED/UPDATED/REMOVED {userid username isanonymous displayname status department
//          agentuserid agentusername begintime email customdata question platform browser culture
//          ipaddress url referrer}
//   MESSAGE {sender sendername [target targetname] time} [text]
//   ITEM [type, ...]  (GOSESSION: [GOSESSION, guid, customer id, customer name, target id,
//          target name, "1" transfer | "0" invite, sender name])
//   FEEDBACK {name email title time} [content]     SYSMSG [text]     LSDEPARTMENTTREE [xml]
//   READY (after the first state)   NOCONNECTION   COMMAND_RETURN [code]   LSAGENTRATING [rating]
//   LSCUSTOMER_ACCEPTINVITE [customer id]   LSCUSTOMER_REJECTINVITE [customer id]
//   COBROWSE_START / COBROWSE_STOP / COBROWSE_UPDATE [sender id, url]
//   LSAGENT_COMMAND [command, ...] answers, below.
// The first state of a connection: PROPERTIES, MYINFO, USER_ADDED for every user of the channel,
//   on SupportAgent CUSTOMER_ADDED for every visitor and LSDEPARTMENTTREE, then the MESSAGE history,
//   then READY.
//
// CTS messages: CONNECT {appearoffline}, DISCONNECT, MESSAGE {target} [html], EMOTION [name],
//   SETSTATUS [ONLINE|AWAY|BUSY|AppearOffline] (-> MYINFO, USER_UPDATED), SETPRIVATEPROPERTY
//   [name, value] (empty value removes it; -> MYINFO to every connection of the agent),
//   LSAGENT_COMMAND [command, args...]:
//   ACCEPTCUSTOMER id           -> all agents [ACCEPTCUSTOMER, id, ACCEPT], [ACCEPTCUSTOMER, id, REDIRECT]
//   INVITECUSTOMER id           -> all agents [INVITECUSTOMER, id, INVITE]; to the sender only
//                                  [INVITECUSTOMER, id, EXPIRED] (unknown) or [.., INVALIDSTATUS];
//                                  all agents [INVITECUSTOMER, id, EXPIRED] when an invited visitor leaves
//   GOSESSION id userid TRANSFER|INVITE -> target ITEM GOSESSION (above); all agents
//                                  [GOSESSION, id, target id, TRANSFER|INVITE, sender name]
//   ANSWERGOSESSION guid True|False -> on True: transfer = CUSTOMER_UPDATED with the new agent;
//                                  invite = the target joins the session record
//   LOADCUSTOMERDATA id         -> [CUSTOMERDATA, id, xml]
//   ADDCUSTOMERNOTE id text     -> all agents [CUSTOMERDATA, id, xml]
//          xml: <CustomerData><Note><NoteText>..</NoteText><CreatedBy>display name</CreatedBy>
//               <CreateTime>xml dateTime (XmlConvert, as DataSet.GetXml writes it)</CreateTime>
//               </Note>...</CustomerData>
//   COBROWSE_START | COBROWSE_STOP | COBROWSE_UPDATE url (on a session channel) -> everyone in the
//                                  session: COBROWSE_xxx [sender id, url]
//   admin only (others: ignored), each followed by LSDEPARTMENTTREE to all agents:
//   NEWDEPARTMENT name; RENAMEDEPARTMENT old new; DELETEDEPARTMENT name; ADDAGENT department username
//   (unknown account -> sender COMMAND_RETURN [MESSAGE_ADDAGENT_NOUSER]); REMOVEAGENT department
//   userid; CHANGETOOFFLINE userid (all its connections end: their next poll gets NOCONNECTION);
//   SETAGENTLIMIT userid n (also MYINFO to that agent; 0 = no limit)
//          xml: <departments><department name="" departmentid=""><agent userid="" name=""/>
//               </department></departments>
//   LOADSESSIONS mine|all [text] -> [SESSIONS, xml]  sessions that had an agent; mine = where the
//                                  sender took part; text = in the names or any message
//          xml: <sessions><session id="" customer="" agent="" begintime="" /></sessions>
//   LOADSESSION sessionid       -> [SESSION, sessionid, xml]
//          xml: <messages><message sender="" time="" text="" /></messages>
//   LOADFEEDBACKS               -> [FEEDBACKS, xml]
//          xml: <feedbacks><feedback name="" email="" title="" time="">content</feedback></feedbacks>
//   ANNOUNCEMENT text           -> SYSMSG [text] to all agents
//   LOADSERVERSTATUS            -> LSAGENT_COMMAND {agents visitors waiting sessions} [SERVERSTATUS]
//          (agents online, visitors present, visitors waiting, visitors in service)
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml;
using System.Xml.Linq;
using LiveSupport;

namespace ChatServer
{
    public class Server
    {
        const string AgentChannel = "SupportAgent";
        const string SessionPrefix = "SupportSession:";

        class Account
        {
            public string Name, Password, DisplayName;
            public bool IsAdmin;
            public int MaxCustomers;
            public NameValueCollection Private = new NameValueCollection();
        }

        class Department
        {
            public string Id, Name;
            public List<string> Agents = new List<string>();
        }

        class Connection
        {
            public string Id, Channel, Status = "ONLINE";
            public Account Agent;
            public bool AppearOffline;
            public List<string> Outbox = new List<string>();
            public DateTime LastSeen;
        }

        class Msg
        {
            public string SenderId, SenderName, TargetId, TargetName, Text;
            public DateTime Time;
        }

        class Session
        {
            public string Id, Customer, AgentId, AgentName;
            public DateTime BeginTime;
            public HashSet<string> Agents = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            public List<Msg> Messages = new List<Msg>();
        }

        class Visitor
        {
            public ChatCustomer C;
            public Session S;
            public bool CoBrowsing;
            public List<string> Lines = new List<string>();
        }

        class Note
        {
            public string Text, By;
            public DateTime Time;
        }

        class GoRequest
        {
            public string CustomerId, TargetId;
            public bool Transfer;
        }

        string _dataFile;
        int _port;
        byte[] _key;
        HttpListener _listener;
        object _lock = new object();
        int _nextId;
        NameValueCollection _settings = new NameValueCollection();
        List<Account> _accounts = new List<Account>();
        List<Department> _departments = new List<Department>();
        List<Connection> _conns = new List<Connection>();
        List<Visitor> _visitors = new List<Visitor>();
        List<Session> _sessions = new List<Session>();
        List<Msg> _agentMessages = new List<Msg>();
        Dictionary<string, List<Note>> _notes = new Dictionary<string, List<Note>>(StringComparer.OrdinalIgnoreCase);
        List<SupportFeedback> _feedbacks = new List<SupportFeedback>();
        Dictionary<string, GoRequest> _goRequests = new Dictionary<string, GoRequest>();

        /// <summary>Loads the data file; a port of 0 takes the data file's port.</summary>
        public Server(string dataFile, int port)
        {
            _dataFile = dataFile;
            XElement root = XElement.Load(dataFile);
            _port = port > 0 ? port : (int)root.Attribute("port");
            _key = Encoding.UTF8.GetBytes((string)root.Attribute("key"));
            foreach (XElement s in root.Element("settings").Elements("setting"))
            {
                _settings[(string)s.Attribute("name")] = (string)s.Attribute("value");
            }
            foreach (XElement a in root.Element("agents").Elements("agent"))
            {
                Account acc = new Account();
                acc.Name = (string)a.Attribute("username");
                acc.Password = (string)a.Attribute("password");
                acc.DisplayName = (string)a.Attribute("displayname") ?? acc.Name;
                acc.IsAdmin = (string)a.Attribute("admin") == "True";
                acc.MaxCustomers = (int?)a.Attribute("maxcustomers") ?? 0;
                _accounts.Add(acc);
            }
            foreach (XElement d in root.Element("departments").Elements("department"))
            {
                Department dept = new Department();
                dept.Id = (++_nextId).ToString();
                dept.Name = (string)d.Attribute("name");
                foreach (XElement a in d.Elements("agent"))
                {
                    dept.Agents.Add((string)a.Attribute("userid"));
                }
                _departments.Add(dept);
            }
        }

        public string Url
        {
            get { return "http://127.0.0.1:" + _port + "/"; }
        }

        public void Start()
        {
            _listener = new HttpListener();
            _listener.Prefixes.Add(Url);
            _listener.Start();
            Thread thread = new Thread(Loop);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            _listener.Stop();
            _listener.Close();
        }

        void Loop()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = _listener.GetContext();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                // Each request is served on a thread of its own, so one whose body is slow to come
                // does not hold up the others; the state is guarded by _lock once the body is read.
                Thread worker = new Thread(() => Serve(ctx));
                worker.IsBackground = true;
                worker.Start();
            }
        }

        void Serve(HttpListenerContext ctx)
        {
            try
            {
                string body;
                using (StreamReader reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                lock (_lock)
                {
                    Handle(ctx, body);
                }
            }
            catch (Exception x)
            {
                Console.WriteLine(x);
                Reply(ctx, 500, x.Message);
            }
        }

        static void Reply(HttpListenerContext ctx, int status, string text)
        {
            try
            {
                byte[] data = Encoding.UTF8.GetBytes(text);
                ctx.Response.StatusCode = status;
                // One request a connection: a kept-alive one that the listener drops later would
                // be reused by the client and reset.
                ctx.Response.KeepAlive = false;
                ctx.Response.ContentType = "text/plain; charset=utf-8";
                ctx.Response.ContentLength64 = data.Length;
                ctx.Response.OutputStream.Write(data, 0, data.Length);
                ctx.Response.Close();
            }
            catch (Exception)
            {
                // the client has gone
            }
        }

        void Handle(HttpListenerContext ctx, string body)
        {
            string path = ctx.Request.Url.AbsolutePath.ToLowerInvariant();
            if (path.EndsWith("/login.ashx"))
            {
                NameValueCollection form = HttpUtility.ParseQueryString(body);
                Account acc = FindAccount(form["username"]);
                if (acc == null || acc.Password != form["password"])
                {
                    Reply(ctx, 403, "Forbidden");
                    return;
                }
                ctx.Response.AddHeader("Set-Cookie", "LiveSupportAuth=" + Ticket(acc.Name) + "; path=/");
                Reply(ctx, 200, "OK");
            }
            else if (path.EndsWith("/chatajax.ashx"))
            {
                Cookie cookie = ctx.Request.Cookies["LiveSupportAuth"];
                Account acc = cookie == null ? null : FindAccount(cookie.Value.Substring(0, Math.Max(0, cookie.Value.LastIndexOf(':'))));
                if (acc == null || cookie.Value != Ticket(acc.Name))
                {
                    Reply(ctx, 403, "Forbidden");
                    return;
                }
                Reply(ctx, 200, Ajax(acc, ctx.Request.QueryString["channel"], ctx.Request.QueryString["connection"], body));
            }
            else if (path.EndsWith("/visitor.ashx"))
            {
                string answer = VisitorAction(ctx.Request.QueryString, ctx.Request);
                Reply(ctx, answer == null ? 404 : 200, answer ?? "NOVISITOR");
            }
            else
            {
                Reply(ctx, 404, "Not Found");
            }
        }

        /// <summary>The login cookie of a user: name:hex HMACSHA256(key, name).</summary>
        string Ticket(string name)
        {
            using (HMACSHA256 hmac = new HMACSHA256(_key))
            {
                return name + ":" + BitConverter.ToString(hmac.ComputeHash(Encoding.UTF8.GetBytes(name))).Replace("-", "");
            }
        }

        Account FindAccount(string name)
        {
            return _accounts.FirstOrDefault(a => string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        Visitor FindVisitor(string id)
        {
            return _visitors.FirstOrDefault(v => string.Equals(v.C.UserId, id, StringComparison.OrdinalIgnoreCase));
        }

        static string M(string id, NameValueCollection props, params string[] args)
        {
            return ChatUtility.JoinToMsg(id, props, args);
        }

        static NameValueCollection P(params string[] pairs)
        {
            NameValueCollection props = new NameValueCollection();
            for (int i = 0; i < pairs.Length; i += 2)
            {
                props[pairs[i]] = pairs[i + 1];
            }
            return props;
        }

        static string T(DateTime time)
        {
            return time.ToString(ChatClient.TimeFormat, System.Globalization.CultureInfo.InvariantCulture);
        }

        // ---------------------------------------------------------------- connections

        string Ajax(Account acc, string channel, string connid, string body)
        {
            DateTime now = DateTime.Now;
            foreach (Connection old in _conns.Where(c => now - c.LastSeen > TimeSpan.FromSeconds(30)).ToList())
            {
                Leave(old);
            }
            Connection conn = _conns.FirstOrDefault(c => c.Id == connid);
            foreach (string line in body.Split('\n'))
            {
                if (line.Length == 0) continue;
                string id;
                NameValueCollection props;
                string[] args;
                ChatUtility.SplitMsg(Uri.UnescapeDataString(line), out id, out props, out args);
                if (props == null) props = new NameValueCollection();
                if (id == "CONNECT")
                {
                    if (conn != null) Leave(conn);
                    conn = new Connection();
                    conn.Id = connid;
                    conn.Channel = channel;
                    conn.Agent = acc;
                    conn.AppearOffline = props["appearoffline"] == "True";
                    conn.LastSeen = now;
                    Join(conn);
                }
                else if (conn == null)
                {
                    break;
                }
                else if (id == "DISCONNECT")
                {
                    Leave(conn);
                    return "";
                }
                else
                {
                    Command(conn, id, props, args);
                }
            }
            if (conn == null || !_conns.Contains(conn))
            {
                return Uri.EscapeDataString(M("NOCONNECTION", null)) + "\n";
            }
            conn.LastSeen = now;
            StringBuilder sb = new StringBuilder();
            foreach (string msg in conn.Outbox)
            {
                sb.Append(Uri.EscapeDataString(msg)).Append('\n');
            }
            conn.Outbox.Clear();
            return sb.ToString();
        }

        Connection Shown(string channel, string userid)
        {
            return _conns.FirstOrDefault(c => c.Channel == channel && string.Equals(c.Agent.Name, userid, StringComparison.OrdinalIgnoreCase)
                && (channel == AgentChannel || !c.AppearOffline));
        }

        /// <summary>Makes a change to a connection and tells its channel how its user now looks.</summary>
        void ChangeUser(Connection conn, Action change)
        {
            bool before = Shown(conn.Channel, conn.Agent.Name) != null;
            change();
            Connection now = Shown(conn.Channel, conn.Agent.Name);
            if (now != null)
                ToChannel(conn.Channel, M(before ? "USER_UPDATED" : "USER_ADDED", UserProps(now)));
            else if (before)
                ToChannel(conn.Channel, M("USER_REMOVED", UserProps(conn)));
        }

        void Join(Connection conn)
        {
            ChangeUser(conn, () => _conns.Add(conn));
            conn.Outbox.Add(M("PROPERTIES", _settings));
            conn.Outbox.Add(MyInfoMsg(conn));
            foreach (Connection c in _conns.Where(c => c.Channel == conn.Channel))
            {
                if (Shown(c.Channel, c.Agent.Name) == c) conn.Outbox.Add(M("USER_ADDED", UserProps(c)));
            }
            if (conn.Channel == AgentChannel)
            {
                foreach (Visitor v in _visitors)
                {
                    conn.Outbox.Add(M("CUSTOMER_ADDED", CustomerProps(v.C)));
                }
                conn.Outbox.Add(M("LSDEPARTMENTTREE", null, DepartmentXml()));
                foreach (Msg m in _agentMessages) Deliver(conn, m);
            }
            else
            {
                Visitor v = SessionVisitor(conn.Channel);
                if (v != null)
                {
                    if (v.C.Status == "SERVICE") conn.Outbox.Add(M("USER_ADDED", VisitorProps(v)));
                    foreach (Msg m in v.S.Messages) Deliver(conn, m);
                }
            }
            conn.Outbox.Add(M("READY", null));
        }

        void Leave(Connection conn)
        {
            ChangeUser(conn, () => _conns.Remove(conn));
        }

        Visitor SessionVisitor(string channel)
        {
            return channel.StartsWith(SessionPrefix) ? FindVisitor(channel.Substring(SessionPrefix.Length)) : null;
        }

        void ToChannel(string channel, string msg)
        {
            foreach (Connection c in _conns.Where(c => c.Channel == channel))
            {
                c.Outbox.Add(msg);
            }
        }

        void ToAgents(string msg)
        {
            ToChannel(AgentChannel, msg);
        }

        void ToAgent(string userid, string msg)
        {
            foreach (Connection c in _conns.Where(c => c.Channel == AgentChannel && string.Equals(c.Agent.Name, userid, StringComparison.OrdinalIgnoreCase)))
            {
                c.Outbox.Add(msg);
            }
        }

        NameValueCollection UserProps(Connection c)
        {
            return P("userid", c.Agent.Name, "username", c.Agent.Name, "displayname", c.Agent.DisplayName,
                "onlinestatus", c.Status, "appearoffline", c.AppearOffline.ToString());
        }

        static NameValueCollection VisitorProps(Visitor v)
        {
            return P("userid", v.C.UserId, "username", v.C.UserName, "displayname", v.C.DisplayName,
                "onlinestatus", "ONLINE", "appearoffline", "False");
        }

        string MyInfoMsg(Connection c)
        {
            NameValueCollection props = UserProps(c);
            props["isadmin"] = c.Agent.IsAdmin.ToString();
            props["maxcustomers"] = c.Agent.MaxCustomers.ToString();
            List<string> args = new List<string>();
            foreach (string key in c.Agent.Private.Keys)
            {
                args.Add(key);
                args.Add(c.Agent.Private[key]);
            }
            return M("MYINFO", props, args.ToArray());
        }

        void SendMyInfo(Account acc)
        {
            foreach (Connection c in _conns.Where(c => c.Agent == acc))
            {
                c.Outbox.Add(MyInfoMsg(c));
            }
        }

        static NameValueCollection CustomerProps(ChatCustomer c)
        {
            return P("userid", c.UserId, "username", c.UserName, "isanonymous", c.IsAnonymous.ToString(),
                "displayname", c.DisplayName, "status", c.Status, "department", c.Department,
                "agentuserid", c.AgentUserId, "agentusername", c.AgentUserName, "begintime", T(c.BeginTime),
                "email", c.Email, "customdata", c.CustomData, "question", c.Question, "platform", c.Platform,
                "browser", c.Browser, "culture", c.Culture, "ipaddress", c.IPAddress, "url", c.Url,
                "referrer", c.Referrer);
        }

        void CustomerChanged(Visitor v, string what)
        {
            ToAgents(M("CUSTOMER_" + what, CustomerProps(v.C)));
        }

        static void Deliver(Connection c, Msg m)
        {
            if (m.TargetId != null && !string.Equals(c.Agent.Name, m.SenderId, StringComparison.OrdinalIgnoreCase)
                && !string.Equals(c.Agent.Name, m.TargetId, StringComparison.OrdinalIgnoreCase)) return;
            c.Outbox.Add(M("MESSAGE", P("sender", m.SenderId, "sendername", m.SenderName, "target", m.TargetId,
                "targetname", m.TargetName, "time", T(m.Time)), m.Text));
        }

        /// <summary>Stores a message of a channel and gives it to the channel's connections (a
        /// whisper only to its sender and target), and to the visitor's window on a session.</summary>
        void Post(string channel, Msg m)
        {
            Visitor v = SessionVisitor(channel);
            if (channel == AgentChannel)
                _agentMessages.Add(m);
            else if (v != null)
            {
                v.S.Messages.Add(m);
                if (m.TargetId == null) v.Lines.Add(m.SenderName + ": " + m.Text);
            }
            foreach (Connection c in _conns.Where(c => c.Channel == channel))
            {
                Deliver(c, m);
            }
        }

        // ---------------------------------------------------------------- client messages

        void Command(Connection conn, string id, NameValueCollection props, string[] args)
        {
            Account me = conn.Agent;
            switch (id)
            {
                case "MESSAGE":
                    {
                        Msg m = new Msg();
                        m.SenderId = me.Name;
                        m.SenderName = me.DisplayName;
                        m.Text = args.Length > 0 ? args[0] : "";
                        m.Time = DateTime.Now;
                        string target = props["target"];
                        if (!string.IsNullOrEmpty(target))
                        {
                            Account t = FindAccount(target);
                            m.TargetId = target;
                            m.TargetName = t == null ? target : t.DisplayName;
                        }
                        Post(conn.Channel, m);
                    }
                    break;
                case "EMOTION":
                    {
                        Visitor v = SessionVisitor(conn.Channel);
                        if (v != null) v.Lines.Add(me.DisplayName + ": [" + args[0] + "]");
                    }
                    break;
                case "SETSTATUS":
                    ChangeUser(conn, delegate
                    {
                        if (string.Equals(args[0], "APPEAROFFLINE", StringComparison.OrdinalIgnoreCase))
                        {
                            conn.AppearOffline = true;
                        }
                        else
                        {
                            conn.AppearOffline = false;
                            conn.Status = args[0];
                        }
                    });
                    conn.Outbox.Add(MyInfoMsg(conn));
                    break;
                case "SETPRIVATEPROPERTY":
                    if (args[1].Length == 0)
                        me.Private.Remove(args[0]);
                    else
                        me.Private[args[0]] = args[1];
                    SendMyInfo(me);
                    break;
                case "LSAGENT_COMMAND":
                    AgentCommand(conn, args);
                    break;
            }
        }

        void AgentCommand(Connection conn, string[] args)
        {
            Account me = conn.Agent;
            string cmd = args[0];
            Visitor v = args.Length > 1 ? FindVisitor(args[1]) : null;
            switch (cmd)
            {
                case "ACCEPTCUSTOMER":
                    if (v != null && v.C.Status == "WAIT")
                    {
                        SetAgent(v, me);
                        v.C.Status = "SERVICE";
                        CustomerChanged(v, "UPDATED");
                        ToAgents(M("LSAGENT_COMMAND", null, cmd, v.C.UserId, "ACCEPT"));
                        ToChannel(SessionPrefix + v.C.UserId, M("USER_ADDED", VisitorProps(v)));
                        v.Lines.Add(me.DisplayName + " has accepted your request.");
                        ToAgents(M("LSAGENT_COMMAND", null, cmd, v.C.UserId, "REDIRECT"));
                    }
                    break;
                case "INVITECUSTOMER":
                    if (v == null)
                        conn.Outbox.Add(M("LSAGENT_COMMAND", null, cmd, args[1], "EXPIRED"));
                    else if (v.C.Status != "VISIT")
                        conn.Outbox.Add(M("LSAGENT_COMMAND", null, cmd, args[1], "INVALIDSTATUS"));
                    else
                    {
                        v.C.Status = "INVITE";
                        v.C.AgentUserId = me.Name;
                        v.C.AgentUserName = me.DisplayName;
                        CustomerChanged(v, "UPDATED");
                        v.Lines.Add(me.DisplayName + " invites you to chat.");
                        ToAgents(M("LSAGENT_COMMAND", null, cmd, v.C.UserId, "INVITE"));
                    }
                    break;
                case "GOSESSION":
                    {
                        Account target = FindAccount(args[2]);
                        if (v == null || target == null) break;
                        GoRequest go = new GoRequest();
                        go.CustomerId = v.C.UserId;
                        go.TargetId = target.Name;
                        go.Transfer = args[3] == "TRANSFER";
                        string guid = Guid.NewGuid().ToString();
                        _goRequests[guid] = go;
                        ToAgent(target.Name, M("ITEM", null, "GOSESSION", guid, v.C.UserId, v.C.DisplayName,
                            target.Name, target.DisplayName, go.Transfer ? "1" : "0", me.DisplayName));
                        ToAgents(M("LSAGENT_COMMAND", null, cmd, v.C.UserId, target.Name, args[3], me.DisplayName));
                    }
                    break;
                case "ANSWERGOSESSION":
                    {
                        GoRequest go;
                        if (!_goRequests.TryGetValue(args[1], out go)) break;
                        _goRequests.Remove(args[1]);
                        Visitor gv = FindVisitor(go.CustomerId);
                        if (args[2] != "True" || gv == null) break;
                        if (go.Transfer)
                        {
                            SetAgent(gv, FindAccount(go.TargetId));
                            CustomerChanged(gv, "UPDATED");
                        }
                        else
                        {
                            gv.S.Agents.Add(go.TargetId);
                        }
                    }
                    break;
                case "LOADCUSTOMERDATA":
                    conn.Outbox.Add(M("LSAGENT_COMMAND", null, "CUSTOMERDATA", args[1], NotesXml(args[1])));
                    break;
                case "ADDCUSTOMERNOTE":
                    {
                        List<Note> notes;
                        if (!_notes.TryGetValue(args[1], out notes)) _notes[args[1]] = notes = new List<Note>();
                        Note note = new Note();
                        note.Text = args[2];
                        note.By = me.DisplayName;
                        note.Time = DateTime.Now;
                        notes.Add(note);
                        ToAgents(M("LSAGENT_COMMAND", null, "CUSTOMERDATA", args[1], NotesXml(args[1])));
                    }
                    break;
                case "COBROWSE_START":
                case "COBROWSE_STOP":
                case "COBROWSE_UPDATE":
                    {
                        string url = args.Length > 1 ? args[1] : "";
                        ToChannel(conn.Channel, M(cmd, null, me.Name, url));
                        Visitor sv = SessionVisitor(conn.Channel);
                        if (sv != null && cmd == "COBROWSE_UPDATE") sv.Lines.Add("[co-browse] " + url);
                        else if (sv != null) sv.CoBrowsing = cmd == "COBROWSE_START";
                    }
                    break;
                case "LOADSESSIONS":
                    conn.Outbox.Add(M("LSAGENT_COMMAND", null, "SESSIONS", SessionsXml(me, args[1], args.Length > 2 ? args[2] : "")));
                    break;
                case "LOADSESSION":
                    {
                        Session s = _sessions.FirstOrDefault(x => x.Id == args[1]);
                        XElement xml = new XElement("messages");
                        if (s != null)
                        {
                            foreach (Msg m in s.Messages.Where(m => m.TargetId == null))
                            {
                                xml.Add(new XElement("message", new XAttribute("sender", m.SenderName),
                                    new XAttribute("time", T(m.Time)), new XAttribute("text", m.Text)));
                            }
                        }
                        conn.Outbox.Add(M("LSAGENT_COMMAND", null, "SESSION", args[1], xml.ToString()));
                    }
                    break;
                case "LOADFEEDBACKS":
                    {
                        XElement xml = new XElement("feedbacks");
                        foreach (SupportFeedback f in _feedbacks)
                        {
                            xml.Add(new XElement("feedback", new XAttribute("name", f.DisplayName),
                                new XAttribute("email", f.Email), new XAttribute("title", f.Title),
                                new XAttribute("time", T(f.Time)), f.Content));
                        }
                        conn.Outbox.Add(M("LSAGENT_COMMAND", null, "FEEDBACKS", xml.ToString()));
                    }
                    break;
                case "ANNOUNCEMENT":
                    ToAgents(M("SYSMSG", null, args[1]));
                    break;
                case "LOADSERVERSTATUS":
                    conn.Outbox.Add(M("LSAGENT_COMMAND", P(
                        "agents", _conns.Where(c => c.Channel == AgentChannel).Select(c => c.Agent).Distinct().Count().ToString(),
                        "visitors", _visitors.Count.ToString(),
                        "waiting", _visitors.Count(x => x.C.Status == "WAIT").ToString(),
                        "sessions", _visitors.Count(x => x.C.Status == "SERVICE").ToString()), "SERVERSTATUS"));
                    break;
                default:
                    if (me.IsAdmin) AdminCommand(conn, args);
                    break;
            }
        }

        void SetAgent(Visitor v, Account agent)
        {
            v.C.AgentUserId = agent.Name;
            v.C.AgentUserName = agent.DisplayName;
            if (v.S.AgentId == null) v.S.BeginTime = DateTime.Now;
            v.S.AgentId = agent.Name;
            v.S.AgentName = agent.DisplayName;
            v.S.Agents.Add(agent.Name);
            if (!_sessions.Contains(v.S)) _sessions.Add(v.S);
        }

        void AdminCommand(Connection conn, string[] args)
        {
            Department dept = _departments.FirstOrDefault(d => string.Equals(d.Name, args[1], StringComparison.OrdinalIgnoreCase));
            switch (args[0])
            {
                case "NEWDEPARTMENT":
                    if (dept != null) return;
                    dept = new Department();
                    dept.Id = (++_nextId).ToString();
                    dept.Name = args[1];
                    _departments.Add(dept);
                    break;
                case "RENAMEDEPARTMENT":
                    if (dept == null) return;
                    dept.Name = args[2];
                    break;
                case "DELETEDEPARTMENT":
                    if (dept == null) return;
                    _departments.Remove(dept);
                    break;
                case "ADDAGENT":
                    {
                        Account acc = FindAccount(args[2]);
                        if (acc == null)
                        {
                            conn.Outbox.Add(M("COMMAND_RETURN", null, "MESSAGE_ADDAGENT_NOUSER"));
                            return;
                        }
                        if (dept == null) return;
                        if (!dept.Agents.Contains(acc.Name, StringComparer.OrdinalIgnoreCase)) dept.Agents.Add(acc.Name);
                    }
                    break;
                case "REMOVEAGENT":
                    if (dept == null) return;
                    dept.Agents.RemoveAll(a => string.Equals(a, args[2], StringComparison.OrdinalIgnoreCase));
                    break;
                case "CHANGETOOFFLINE":
                    foreach (Connection c in _conns.Where(c => string.Equals(c.Agent.Name, args[1], StringComparison.OrdinalIgnoreCase)).ToList())
                    {
                        Leave(c);
                    }
                    break;
                case "SETAGENTLIMIT":
                    {
                        Account acc = FindAccount(args[1]);
                        if (acc == null) return;
                        acc.MaxCustomers = int.Parse(args[2]);
                        SendMyInfo(acc);
                    }
                    break;
                default:
                    return;
            }
            ToAgents(M("LSDEPARTMENTTREE", null, DepartmentXml()));
        }

        string DepartmentXml()
        {
            XElement xml = new XElement("departments");
            foreach (Department d in _departments)
            {
                XElement de = new XElement("department", new XAttribute("name", d.Name), new XAttribute("departmentid", d.Id));
                foreach (string userid in d.Agents)
                {
                    Account acc = FindAccount(userid);
                    de.Add(new XElement("agent", new XAttribute("userid", userid), new XAttribute("name", acc == null ? userid : acc.DisplayName)));
                }
                xml.Add(de);
            }
            return xml.ToString(SaveOptions.DisableFormatting);
        }

        string NotesXml(string customerId)
        {
            XElement xml = new XElement("CustomerData");
            List<Note> notes;
            if (_notes.TryGetValue(customerId, out notes))
            {
                foreach (Note n in notes)
                {
                    xml.Add(new XElement("Note", new XElement("NoteText", n.Text), new XElement("CreatedBy", n.By),
                        new XElement("CreateTime", XmlConvert.ToString(n.Time, XmlDateTimeSerializationMode.Local))));
                }
            }
            return xml.ToString();
        }

        string SessionsXml(Account me, string which, string text)
        {
            XElement xml = new XElement("sessions");
            foreach (Session s in _sessions)
            {
                if (which == "mine" && !s.Agents.Contains(me.Name)) continue;
                if (text.Length > 0 && !Contains(s.Customer, text) && !Contains(s.AgentName, text)
                    && !s.Messages.Any(m => Contains(m.Text, text))) continue;
                xml.Add(new XElement("session", new XAttribute("id", s.Id), new XAttribute("customer", s.Customer),
                    new XAttribute("agent", s.AgentName), new XAttribute("begintime", T(s.BeginTime))));
            }
            return xml.ToString();
        }

        static bool Contains(string s, string text)
        {
            return s != null && s.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        // ---------------------------------------------------------------- visitors

        /// <summary>Answers a Visitor.ashx request; null for an unknown visitor or a bad request.</summary>
        string VisitorAction(NameValueCollection q, HttpListenerRequest request)
        {
            string action = q["action"];
            // A wait without an id is a visitor who opens the chat straight away: agents see it
            // ADDED already waiting.
            if (action == "visit" || (action == "wait" && q["id"] == null))
            {
                Visitor nv = new Visitor();
                ChatCustomer c = nv.C = new ChatCustomer();
                c.UserId = "v" + (++_nextId);
                c.UserName = q["username"] ?? "";
                c.IsAnonymous = c.UserName.Length == 0;
                c.DisplayName = q["name"] ?? (c.IsAnonymous ? "Guest" : c.UserName);
                c.Status = action == "visit" ? "VISIT" : "WAIT";
                c.Department = q["department"];
                c.BeginTime = DateTime.Now;
                c.Email = q["email"];
                c.CustomData = q["customdata"];
                c.Question = q["question"];
                c.Platform = q["platform"];
                c.Browser = q["browser"] ?? request.UserAgent;
                c.Culture = q["culture"];
                c.IPAddress = request.RemoteEndPoint.Address.ToString();
                c.Url = q["url"];
                c.Referrer = q["referrer"];
                nv.S = new Session();
                nv.S.Id = "s" + (++_nextId);
                nv.S.Customer = c.DisplayName;
                _visitors.Add(nv);
                CustomerChanged(nv, "ADDED");
                return c.UserId;
            }
            if (action == "feedback")
            {
                SupportFeedback f = new SupportFeedback();
                f.DisplayName = q["name"];
                f.Email = q["email"];
                f.Title = q["title"];
                f.Content = q["text"];
                f.Time = DateTime.Now;
                _feedbacks.Add(f);
                ToAgents(M("FEEDBACK", P("name", f.DisplayName, "email", f.Email, "title", f.Title, "time", T(f.Time)), f.Content));
                return "OK";
            }
            Visitor v = FindVisitor(q["id"]);
            if (v == null) return null;
            string session = SessionPrefix + v.C.UserId;
            switch (action)
            {
                case "wait":
                    v.C.Status = "WAIT";
                    v.C.AgentUserId = v.S.AgentId;
                    v.C.AgentUserName = v.S.AgentName;
                    v.C.BeginTime = DateTime.Now;
                    if (q["question"] != null) v.C.Question = q["question"];
                    CustomerChanged(v, "UPDATED");
                    break;
                case "say":
                    {
                        Msg m = new Msg();
                        m.SenderId = v.C.UserId;
                        m.SenderName = v.C.DisplayName;
                        m.Text = q["text"];
                        m.Time = DateTime.Now;
                        Post(session, m);
                    }
                    break;
                case "read":
                    return string.Join("\n", v.Lines);
                case "rate":
                    {
                        int rating;
                        if (!int.TryParse(q["rating"], out rating) || rating < 0 || rating > 5) return null;
                        ToChannel(session, M("LSAGENTRATING", null, q["rating"]));
                    }
                    break;
                case "acceptinvite":
                    if (v.C.Status != "INVITE") break;
                    SetAgent(v, FindAccount(v.C.AgentUserId));
                    v.C.Status = "SERVICE";
                    CustomerChanged(v, "UPDATED");
                    ToChannel(session, M("USER_ADDED", VisitorProps(v)));
                    ToAgents(M("LSCUSTOMER_ACCEPTINVITE", null, v.C.UserId));
                    break;
                case "rejectinvite":
                    if (v.C.Status != "INVITE") break;
                    ToAgents(M("LSCUSTOMER_REJECTINVITE", null, v.C.UserId));
                    v.C.Status = "VISIT";
                    v.C.AgentUserId = v.C.AgentUserName = null;
                    CustomerChanged(v, "UPDATED");
                    break;
                case "navigate":
                    v.C.Url = q["url"];
                    CustomerChanged(v, "UPDATED");
                    if (v.CoBrowsing) ToChannel(session, M("COBROWSE_UPDATE", null, v.C.UserId, v.C.Url));
                    break;
                case "leave":
                    if (v.C.Status == "SERVICE") ToChannel(session, M("USER_REMOVED", VisitorProps(v)));
                    // An invitation still open cannot be answered any more: the agents hear so
                    // while they still know the visitor.
                    if (v.C.Status == "INVITE") ToAgents(M("LSAGENT_COMMAND", null, "INVITECUSTOMER", v.C.UserId, "EXPIRED"));
                    _visitors.Remove(v);
                    CustomerChanged(v, "REMOVED");
                    break;
                default:
                    return null;
            }
            return "OK";
        }
    }
}
