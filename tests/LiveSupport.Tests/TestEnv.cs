/*
 * Provides the test environment shared by all tests. A ChatServer.Server is started lazily on a
 * free loopback port, using chatserver.xml from the test output directory. HTTP helpers log in
 * agents and drive visitor actions, and a pump runs AsyncManager callbacks and Windows Forms
 * messages while a test waits. Parallel test runs are turned off for the assembly because the
 * server, the AsyncManager setup and the running app are static. Connect joins the pieces: it
 * passes Login's cookies to a ChatClient, then pumps until that client is connected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using LiveSupport;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Shared test environment: the chat server stand-in running in-process on a free loopback
/// port, the AsyncManager pump, and logins of agents and visitors.
/// </summary>
public static partial class TestEnv
{
    /// <summary>
    /// Created on the first read of Server and never replaced, so every test talks to the same
    /// server.
    /// </summary>
    static ChatServer.Server _server;
    /// <summary>
    /// Makes AsyncManager.Initialize run only once per process.
    /// </summary>
    static bool _asyncStarted;

    public static ChatServer.Server Server
    {
        get
        {
            if (_server == null)
            {
                _server = new ChatServer.Server(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "chatserver.xml"), FreePort());
                _server.Start();
            }
            return _server;
        }
    }

    public static int FreePort()
    {
        // Port 0 lets the system choose an unused port; the probe is stopped so the server can
        // bind that port.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    public static string BaseUrl
    {
        get { return Server.Url; }
    }

    public static void EnsureAsync()
    {
        if (_asyncStarted) return;
        AsyncManager.Initialize();
        _asyncStarted = true;
    }

    /// <summary>Runs the client callbacks and the message loop until the condition holds or the
    /// time is up; returns the condition's last value.</summary>
    public static bool Pump(Func<bool> until, int timeoutMs = 20000)
    {
        EnsureAsync();
        DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
        // A condition that already holds returns true without any pumping.
        while (!until())
        {
            // After the deadline the condition is tested once more, so a state reached in the last
            // round still counts.
            if (DateTime.Now > end) return until();
            // Each round runs AsyncManager.Process with a 100 ms span, then pending window
            // messages, then a 10 ms sleep.
            AsyncManager.Process(true, TimeSpan.FromMilliseconds(100));
            Application.DoEvents();
            System.Threading.Thread.Sleep(10);
        }
        return true;
    }

    public static CookieContainer Login(string user, string password)
    {
        // Collects the cookies set by the login response, which Connect later hands to the client.
        CookieContainer cookies = new CookieContainer();
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(BaseUrl + "Login.ashx");
        request.Method = "POST";
        request.ContentType = "application/x-www-form-urlencoded";
        request.CookieContainer = cookies;
        // Both values are escaped, so a user name of "a b" is sent as "username=a%20b".
        byte[] data = Encoding.UTF8.GetBytes("username=" + Uri.EscapeDataString(user) + "&password=" + Uri.EscapeDataString(password));
        using (Stream stream = request.GetRequestStream())
        {
            stream.Write(data, 0, data.Length);
        }
        try
        {
            request.GetResponse().Close();
        }
        catch (WebException x)
        {
            HttpWebResponse response = x.Response as HttpWebResponse;
            // A 403 answer means the login was refused and yields null; any other failure is
            // rethrown.
            if (response != null && response.StatusCode == HttpStatusCode.Forbidden) return null;
            throw;
        }
        return cookies;
    }

    public static ChatClient Connect(string user, string password, string channel = "SupportAgent")
    {
        ChatClient client = new ChatClient(BaseUrl + "ChatAjax.ashx", channel);
        client.CookieContainer = Login(user, password);
        EnsureAsync();
        client.Connect();
        // Fails the test if the client is not connected within Pump's default 20 seconds.
        Assert.True(Pump(client.IsConnected), user + " did not connect");
        return client;
    }

    /// <summary>The text answer of Visitor.ashx?action=..; nameValues are name, value pairs.</summary>
    public static string Visitor(string action, params string[] nameValues)
    {
        StringBuilder url = new StringBuilder(BaseUrl + "Visitor.ashx?action=" + action);
        // Reads the values as pairs and ignores an odd trailing name, so ("visit", "name", "Ann")
        // becomes "...?action=visit&name=Ann".
        for (int i = 0; i + 1 < nameValues.Length; i += 2)
        {
            url.Append('&').Append(Uri.EscapeDataString(nameValues[i])).Append('=').Append(Uri.EscapeDataString(nameValues[i + 1]));
        }
        using (WebClient web = new WebClient())
        {
            web.Encoding = Encoding.UTF8;
            return web.DownloadString(url.ToString());
        }
    }

    /// <summary>Every control below parent, depth first.</summary>
    public static IEnumerable<Control> All(Control parent)
    {
        foreach (Control c in parent.Controls)
        {
            yield return c;
            // Each child is yielded before its own descendants and before its next sibling.
            foreach (Control d in All(c))
                yield return d;
        }
    }

    /// <summary>Reads a field of obj's class or of one of its bases, public or not.</summary>
    public static T Field<T>(object obj, string name)
    {
        // Walks up the base types, since a lookup by instance binding flags on the derived type
        // does not return private fields declared in its bases.
        for (Type t = obj.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            if (f != null)
                return (T)f.GetValue(obj);
        }
        throw new MissingFieldException(obj.GetType().Name, name);
    }

    /// <summary>Clicks; while the dialog it opens is up, pumps the client and runs step on the
    /// topmost one until step returns true, then closes it.</summary>
    public static void InDialog<T>(Action click, Func<T, bool> step) where T : Form
    {
        bool done = false;
        Exception error = null;
        DateTime end = DateTime.Now.AddSeconds(10);
        // If click opens the dialog modally, the ticks still fire from the dialog's message loop,
        // so step runs before click returns.
        var timer = new Timer { Interval = 50 };
        timer.Tick += delegate
        {
            // Takes the most recently opened form of type T.
            T form = Application.OpenForms.OfType<T>().LastOrDefault();
            try
            {
                AsyncManager.Process(false, TimeSpan.FromMilliseconds(10));
                // Once done is true it stays true, and step is not called again.
                done = done || (form != null && step(form));
            }
            catch (Exception x)
            {
                error = x;
            }
            // Closing on success, on error or after ten seconds ends the dialog and lets click
            // return.
            if (form != null && form.Visible && (done || error != null || DateTime.Now > end))
                form.Close();
        };
        timer.Start();
        click();
        timer.Dispose();
        // An error raised inside a tick is rethrown here, on the caller's stack.
        if (error != null)
            throw error;
        Assert.True(done);
    }
}
