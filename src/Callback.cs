namespace LiveSupport
{
    /// <summary>
    /// A queued piece of work run by AsyncManager on the thread that calls Process.
    /// </summary>
    public delegate void Callback();

    /// <summary>
    /// Decides how, and whether, a wrapped callback runs (see AsyncManager.Wrap).
    /// </summary>
    public interface ICallbackHandler
    {
        void Execute(Callback callback);
    }
}
