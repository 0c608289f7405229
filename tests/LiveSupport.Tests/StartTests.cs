/*
 * Checks the client's start-up and main window against the chat server that TestEnv runs in this
 * process. Each test logs an agent in through StartApp, then checks one of these: the main form's
 * parts, customer capacity, notice rows, ringing threads, or timeouts set from another thread.
 * TestEnv.Visitor sends visitor actions over HTTP, and TestEnv.Pump runs client callbacks and the
 * message loop until the awaited state appears. xUnit calls Dispose after every test, which closes
 * the app so the next StartApp begins with a new main form.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using LiveSupport;
using LiveSupport.Controls;
using Xunit;

public class StartTests : IDisposable
{
    public void Dispose()
    {
        // StopApp returns at once when no app was started, as in the timeout test.
        TestEnv.StopApp();
    }

    [Fact]
    public void LoginThenMainFormWithItsFiveParts()
    {
        using (LoginForm login = new LoginForm())
        {
            // A wrong password must fail and put the form's own failure message in labelError.
            Assert.False(login.Login(TestEnv.BaseUrl, "alice", "wrong"));
            Assert.Equal(login.LoginFailedMessage, login.Controls["labelError"].Text);
            Assert.False(login.Login(TestEnv.BaseUrl.Substring("http://".Length), "alice", "alice123"));
            Assert.NotEqual("", login.Controls["labelError"].Text);
        }

        MainForm form = TestEnv.StartApp("alice", "alice123");

        // A successful StartApp leaves the server URL, the connected client and the form in
        // MyApp's statics.
        Assert.Equal(TestEnv.BaseUrl, MyApp.BaseUrl);
        Assert.True(MyApp.AppClient.IsConnected());
        Assert.Same(form, MyApp.MainForm);
        // All walks the controls depth first, so nesting does not matter; Single also fails on
        // duplicates.
        var parts = TestEnv.All(form).ToList();
        Assert.Single(parts.OfType<MyMainMenu>());
        Assert.Single(parts.OfType<MyAgentTree>());
        Assert.Single(parts.OfType<MyVisitorQueue>());
        Assert.Same(MyApp.ChatTabGroup, parts.OfType<MyChatTabGroup>().Single());
        Assert.Same(MyApp.ConfirmProvider, parts.OfType<MyNotifyList>().Single());
    }

    [Fact]
    public void CanHandleMoreCustomerLeavesOutTheAgentsTab()
    {
        TestEnv.StartApp("bob", "bob123");
        // Waits until the queued callbacks have opened bob's agents chat tab.
        Assert.True(TestEnv.Pump(() => MyApp.ChatTabGroup.HasAgentsChat()));

        // With a limit of one and only the agents tab open, there is still room, so that tab is
        // not counted as a customer.
        MyApp.AppClient.MyInfo.MaxCustomers = 1;
        Assert.True(MyApp.CanHandleMoreCustomer());

        string id = TestEnv.Visitor("visit", "name", "Ann", "department", "Support");
        Assert.True(TestEnv.Pump(() => MyApp.AppClient.FindCustomer(id) != null));
        MyApp.ChatTabGroup.OpenCustomer(MyApp.AppClient.FindCustomer(id), true, false);
        Assert.False(MyApp.CanHandleMoreCustomer());

        // A limit of zero lets the check pass again even with that customer open.
        MyApp.AppClient.MyInfo.MaxCustomers = 0;
        Assert.True(MyApp.CanHandleMoreCustomer());
        // The server is shared by all tests, so the visitor is sent away before this test ends.
        TestEnv.Visitor("leave", "id", id);
    }

    [Fact]
    public void NotifyListShowsEachNoticeAsARow()
    {
        MainForm form = TestEnv.StartApp("alice", "alice123");
        ListView list = TestEnv.All(form).OfType<MyNotifyList>().Single().Controls.OfType<ListView>().Single();

        string id = TestEnv.Visitor("visit", "name", "Cy", "department", "Sales");
        TestEnv.Visitor("wait", "id", id);
        Func<ListViewItem> row = () => list.Items.Cast<ListViewItem>().FirstOrDefault(
            i => i.SubItems.Count == 2 && i.SubItems[1].Text == "Cy is waiting for service.");
        Assert.True(TestEnv.Pump(() => row() != null));
        // The row's own text is the time, as two-digit hours, minutes and seconds.
        Assert.Matches(@"^\d\d:\d\d:\d\d$", row().Text);
        // The empty item stays last, below the newest notice.
        Assert.Equal(1, list.Items[list.Items.Count - 1].SubItems.Count);
        TestEnv.Visitor("leave", "id", id);
    }

    [Fact]
    public void RingsOfWaitingVisitorsHoldOneThreadAtMost()
    {
        TestEnv.StartApp("alice", "alice123");
        // Baseline taken after start-up, before any visitor rings.
        int threads = Process.GetCurrentProcess().Threads.Count;
        var ids = Enumerable.Range(0, 10).Select(i => TestEnv.Visitor("wait", "name", "Ring" + i, "department", "Sales")).ToList();
        Assert.True(TestEnv.Pump(() => ids.All(id => MyApp.AppClient.FindCustomer(id) != null)));
        // The condition never holds, so this only keeps the loop running for two seconds.
        TestEnv.Pump(() => false, 2000);
        // Ten ringing visitors may add at most two threads above the baseline.
        Assert.InRange(Process.GetCurrentProcess().Threads.Count, 0, threads + 2);
        ids.ForEach(id => TestEnv.Visitor("leave", "id", id));
        // A sound that never ends by itself, as with no sound device, is stopped within the bound.
        FieldInfo sound = typeof(MyApp).GetField("_soundThread", BindingFlags.NonPublic | BindingFlags.Static);
        // The private static sound thread is read by reflection and must end within eight seconds.
        Assert.True(TestEnv.Pump(() => !((Thread)sound.GetValue(null)).IsAlive, 8000));
    }

    [Fact]
    public void TimeoutsSetFromAnotherThreadAllRun()
    {
        TestEnv.EnsureAsync();
        // Three million zero-delay timeouts are set from a second thread while this thread keeps
        // processing, so setting and running overlap.
        const int count = 3000000;
        int ran = 0;
        Exception error = null;
        Thread setter = new Thread(() =>
        {
            try
            {
                for (int i = 0; i < count; i++)
                    AsyncManager.SetTimeout(TimeSpan.Zero, () => ran++);
            }
            catch (Exception x)
            {
                // The exception is kept so that this thread can assert on it.
                error = x;
            }
        });
        setter.Start();
        while (setter.IsAlive)
            AsyncManager.Process(true, TimeSpan.FromMilliseconds(10));
        // Gives what is still queued up to five more seconds; the assertions below report any
        // shortfall.
        TestEnv.Pump(() => ran == count, 5000);
        Assert.Null(error);
        Assert.Equal(count, ran);
    }
}
