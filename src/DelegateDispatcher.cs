using System;
using System.Runtime.InteropServices;

namespace LiveSupport
{
    /// <summary>
    /// An event sink for the document's attachEvent: the document calls the default member
    /// ([DispId(0)]), which raises the handler with the sender and arguments given here.
    /// </summary>
    [ComVisible(true)]
    public class DelegateDispatcher
    {
        private EventHandler _handler;
        private object _sender;
        private EventArgs _args;

        public DelegateDispatcher(EventHandler handler, object sender, EventArgs args)
        {
            _handler = handler;
            _sender = sender;
            _args = args;
        }

        [DispId(0)]
        public void Invoke()
        {
            _handler(_sender, _args);
        }
    }
}
