// Stand-in for CuteSoft.Chat.WinClient, the chat server maker's client library that the older-version
// forms (CustomersForm, OperatorsForm, CustomerForm, and Note.cs outside the build) were written
// against. A plain in-memory client: it holds the customers, operators, sessions and notes, changes
// them on the calls the forms make and raises the matching chat events. No server is behind it.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace CuteSoft.Chat.WinClient
{
    public delegate void SupportChatEventHandler(string name, string type, object info1, object info2, object info3);

    public class SupportOperator
    {
        public int UserId { get; set; }
        public string DisplayName { get; set; }
        public bool IsReady { get; set; }
    }

    public class SupportMyInfo : SupportOperator
    {
        public NameValueCollection PrivateProperties { get; } = new NameValueCollection();
    }

    public class SupportCustomer
    {
        public Guid CustomerId { get; set; } = Guid.NewGuid();
        /// <summary>0 for an anonymous customer.</summary>
        public int UserId { get; set; }
        public string DisplayName { get; set; }
        /// <summary>VISIT, WAIT, INVITE, SERVICE or NOASK.</summary>
        public string Status { get; set; } = "VISIT";
        public DateTime BeginTime { get; set; } = DateTime.Now;
        public NameValueCollection PublicProperties { get; set; } = new NameValueCollection();
        /// <summary>0 while no operator serves the customer.</summary>
        public int OperatorId { get; set; }
        public string OperatorName { get; set; }
        public string Culture { get; set; }
        public string IPAddress { get; set; }
        public string PathAndQuery { get; set; }

        public SupportCustomer Clone()
        {
            SupportCustomer c = (SupportCustomer)MemberwiseClone();
            c.PublicProperties = new NameValueCollection(PublicProperties);
            return c;
        }
    }

    public class SupportSession
    {
        public int LocationId { get; set; }
        public Guid CustomerId { get; set; }
        public List<int> OperatorIds { get; } = new List<int>();
    }

    public class SupportNote
    {
        public int NoteId { get; set; }
        public string OperatorName { get; set; }
        public DateTime UpdateTime { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public string Color { get; set; }
    }

    /// <summary>
    /// The library's web service proxy; the sessions it answers with are those the clients of this
    /// process opened.
    /// </summary>
    public class ChatWebService
    {
        internal static readonly List<SupportSession> Sessions = new List<SupportSession>();

        public SupportSession[] LSGetCustomerSessions(Guid customerId)
        {
            lock (Sessions)
            {
                return Sessions.FindAll(s => s.CustomerId == customerId).ToArray();
            }
        }
    }

    public class SupportClient
    {
        static int lastLocationId;
        int lastNoteId;
        readonly Dictionary<string, SupportChatEventHandler> handlers = new Dictionary<string, SupportChatEventHandler>();

        public SupportMyInfo MyInfo { get; set; } = new SupportMyInfo { UserId = 1, DisplayName = Environment.UserName, IsReady = true };
        public List<SupportCustomer> Customers { get; } = new List<SupportCustomer>();
        public List<SupportOperator> Operators { get; } = new List<SupportOperator>();
        public List<SupportNote> Notes { get; } = new List<SupportNote>();

        /// <summary>Handlers for one event name (CUSTOMER, OPERATOR, NOTE, ACCEPTWAIT, MYINFO ...).</summary>
        public void AttachChatEvent(string name, SupportChatEventHandler handler)
        {
            handlers.TryGetValue(name, out SupportChatEventHandler h);
            handlers[name] = h + handler;
        }

        public void DetachChatEvent(string name, SupportChatEventHandler handler)
        {
            if (handlers.TryGetValue(name, out SupportChatEventHandler h))
                handlers[name] = h - handler;
        }

        void InvokeChatEvent(string name, string type, object info1, object info2, object info3)
        {
            handlers.TryGetValue(name, out SupportChatEventHandler h);
            h?.Invoke(name, type, info1, info2, info3);
        }

        /// <summary>No server: the local clock is the server's.</summary>
        public DateTime GetServerTime()
        {
            return DateTime.Now;
        }

        /// <summary>
        /// Replaces the customer with a changed copy and raises CUSTOMER UPDATE (new, old).
        /// </summary>
        SupportCustomer ChangeCustomer(Guid customerId, Action<SupportCustomer> change)
        {
            int i = Customers.FindIndex(c => c.CustomerId == customerId);
            if (i < 0)
                return null;
            SupportCustomer old = Customers[i];
            SupportCustomer cust = old.Clone();
            change(cust);
            Customers[i] = cust;
            InvokeChatEvent("CUSTOMER", "UPDATE", cust, old, null);
            return cust;
        }

        SupportOperator FindOperator(int userId)
        {
            return userId == MyInfo.UserId ? MyInfo : Operators.Find(o => o.UserId == userId);
        }

        SupportSession FindSession(int locationId)
        {
            lock (ChatWebService.Sessions)
            {
                return ChatWebService.Sessions.Find(s => s.LocationId == locationId);
            }
        }

        /// <summary>
        /// Takes a waiting customer: it goes to SERVICE with this operator in a new session. Raises
        /// ACCEPTWAIT READY (customer, location id, tag), or ERROR (customer, reason, tag).
        /// </summary>
        public void AcceptWait(SupportCustomer customer, object tag)
        {
            SupportCustomer current = Customers.Find(c => c.CustomerId == customer.CustomerId);
            if (current == null || current.Status != "WAIT")
            {
                InvokeChatEvent("ACCEPTWAIT", "ERROR", customer, current == null ? "the customer has left" : "the customer is not waiting", tag);
                return;
            }
            SupportSession session = new SupportSession { LocationId = System.Threading.Interlocked.Increment(ref lastLocationId), CustomerId = customer.CustomerId };
            session.OperatorIds.Add(MyInfo.UserId);
            lock (ChatWebService.Sessions)
            {
                ChatWebService.Sessions.Add(session);
            }
            SupportCustomer cust = ChangeCustomer(customer.CustomerId, c =>
            {
                c.Status = "SERVICE";
                c.OperatorId = MyInfo.UserId;
                c.OperatorName = MyInfo.DisplayName;
            });
            InvokeChatEvent("ACCEPTWAIT", "READY", cust, session.LocationId, tag);
        }

        /// <summary>A visiting customer is invited by this operator.</summary>
        public void InviteCustomer(Guid customerId)
        {
            if (Customers.Exists(c => c.CustomerId == customerId && c.Status == "VISIT"))
                ChangeCustomer(customerId, c => c.Status = "INVITE");
        }

        /// <summary>The customer (and its session) goes to another operator.</summary>
        public void TransferCustomer(Guid customerId, int operatorId, int locationId)
        {
            SupportOperator op = FindOperator(operatorId);
            ChangeCustomer(customerId, c =>
            {
                c.OperatorId = operatorId;
                c.OperatorName = op == null ? null : op.DisplayName;
            });
        }

        /// <summary>Adds an operator to the customer's session; raises OPERATOR INVITE.</summary>
        public void InviteOperator(int operatorId, Guid customerId, int locationId)
        {
            SupportSession session = FindSession(locationId);
            if (session != null && !session.OperatorIds.Contains(operatorId))
                session.OperatorIds.Add(operatorId);
            InvokeChatEvent("OPERATOR", "INVITE", FindOperator(operatorId), customerId, locationId);
        }

        /// <summary>Hands the customer's session over to the operator; raises OPERATOR TRANSFER.</summary>
        public void TransferOperator(int operatorId, Guid customerId, int locationId)
        {
            SupportSession session = FindSession(locationId);
            if (session != null)
            {
                session.OperatorIds.Clear();
                session.OperatorIds.Add(operatorId);
            }
            InvokeChatEvent("OPERATOR", "TRANSFER", FindOperator(operatorId), customerId, locationId);
        }

        public void CreateNote(string title, string content, string color)
        {
            SupportNote note = new SupportNote { NoteId = ++lastNoteId, OperatorName = MyInfo.DisplayName, UpdateTime = DateTime.Now, Title = title, Content = content, Color = color };
            Notes.Add(note);
            InvokeChatEvent("NOTE", "ADD", note, null, null);
        }

        public void UpdateNote(SupportNote note)
        {
            int i = Notes.FindIndex(n => n.NoteId == note.NoteId);
            if (i < 0)
                return;
            note.UpdateTime = DateTime.Now;
            Notes[i] = note;
            InvokeChatEvent("NOTE", "UPDATE", note, null, null);
        }

        public void DeleteNote(int noteId)
        {
            SupportNote note = Notes.Find(n => n.NoteId == noteId);
            if (note != null && Notes.Remove(note))
                InvokeChatEvent("NOTE", "REMOVE", note, null, null);
        }
    }
}
