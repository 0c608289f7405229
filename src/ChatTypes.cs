using System;
using System.Collections.Specialized;

namespace LiveSupport
{
    /// <summary>
    /// A user of a channel: an agent, or on a session channel also the visitor. Each update from
    /// the server brings a new instance, so a kept reference shows the state it had then.
    /// </summary>
    public class ChatUser
    {
        public string UserId { get; set; }
        public string UserName { get; set; }
        public string DisplayName { get; set; }
        /// <summary>ONLINE, AWAY or BUSY.</summary>
        public string OnlineStatus { get; set; }
        public bool AppearOffline { get; set; }

        public override string ToString()
        {
            return DisplayName;
        }
    }

    /// <summary>
    /// The connected agent as the server sees it. PrivateProperties are kept by the server per
    /// agent account, so they come back on every connection.
    /// </summary>
    public class MyInfo : ChatUser
    {
        public bool IsAdmin { get; set; }
        /// <summary>The most conversations this agent takes at once; 0 means no limit.</summary>
        public int MaxCustomers { get; set; }
        public NameValueCollection PrivateProperties { get; set; } = new NameValueCollection();
    }

    /// <summary>
    /// A visitor of the site. Status is VISIT (browsing), WAIT (asking for help), INVITE (invited
    /// by AgentUserId) or SERVICE (in a conversation with AgentUserId).
    /// </summary>
    public class ChatCustomer
    {
        public string UserId { get; set; }
        public string UserName { get; set; }
        public bool IsAnonymous { get; set; }
        public string DisplayName { get; set; }
        public string Status { get; set; }
        public string Department { get; set; }
        public string AgentUserId { get; set; }
        public string AgentUserName { get; set; }
        public DateTime BeginTime { get; set; }
        public string Email { get; set; }
        public string CustomData { get; set; }
        public string Question { get; set; }
        public string Platform { get; set; }
        public string Browser { get; set; }
        public string Culture { get; set; }
        public string IPAddress { get; set; }
        public string Url { get; set; }
        public string Referrer { get; set; }

        public override string ToString()
        {
            return DisplayName;
        }
    }

    /// <summary>A message of a channel. Target is set, and Whisper true, for a private one.</summary>
    public class ChatMessage
    {
        public ChatUser Sender { get; set; }
        public ChatUser Target { get; set; }
        public bool Whisper { get; set; }
        public string Text { get; set; }
        public DateTime Time { get; set; }
    }

    /// <summary>A request to one agent, such as GOSESSION; Args[0] repeats the Type.</summary>
    public class ChatItem
    {
        public string Type { get; set; }
        public string[] Args { get; set; }
    }

    /// <summary>An offline message a visitor left.</summary>
    public class SupportFeedback
    {
        public string DisplayName { get; set; }
        public string Email { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public DateTime Time { get; set; }
    }
}
