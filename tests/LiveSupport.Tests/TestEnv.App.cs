using System;
using System.Windows.Forms;
using LiveSupport;

static partial class TestEnv
{
    static MainForm _app;

    /// <summary>
    /// Does what Program does: the login dialog's Login and ConnectClient (pumped until READY),
    /// then MainForm shown. One app at a time: StopApp closes it.
    /// </summary>
    public static MainForm StartApp(string user, string password)
    {
        EnsureAsync();
        using (LoginForm login = new LoginForm())
        {
            if (!login.Login(BaseUrl, user, password))
                throw new InvalidOperationException("login failed for " + user);
            login.ConnectClient();
            if (!Pump(() => login.DialogResult == DialogResult.OK))
                throw new TimeoutException("the console did not get READY");
        }
        _app = new MainForm();
        _app.Show();
        // Runs what the controls queued on load, as Program's timer would.
        AsyncManager.Process(true, TimeSpan.FromSeconds(1));
        return _app;
    }

    public static void StopApp()
    {
        if (_app == null)
            return;
        _app.CloseAndExit();
        _app.Dispose();
        _app = null;
        // The callbacks queued while closing run against this client, not the next app's.
        AsyncManager.Process(true, TimeSpan.FromSeconds(1));
    }
}
