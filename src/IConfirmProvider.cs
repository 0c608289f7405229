using System;

namespace LiveSupport
{
    /// <summary>
    /// Asks the user a yes/no question without blocking; the handler gets the answer later.
    /// MyApp.AsyncConfirm goes through the provider MainForm registers.
    /// </summary>
    public interface IConfirmProvider
    {
        void Confirm(string message, Action<bool> handler);
    }
}
