using System;
using System.Collections.Generic;
using System.IO;
using System.Media;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using LiveSupport.Controls;

namespace LiveSupport
{
    /// <summary>
    /// The program's shared state and the small services every control reaches: the client,
    /// the main parts, dialogs, balloons and sounds.
    /// </summary>
    public static class MyApp
    {
        public static ChatClient AppClient;
        /// <summary>
        /// The older version's client, read only by the older forms.
        /// </summary>
        public static CuteSoft.Chat.WinClient.SupportClient SupportClient = new CuteSoft.Chat.WinClient.SupportClient();
        public static MyChatTabGroup ChatTabGroup;
        public static MainForm MainForm;
        /// <summary>
        /// The server address, ending in '/'.
        /// </summary>
        public static string BaseUrl;
        /// <summary>
        /// Holds the login's auth cookie; every ChatClient sends it.
        /// </summary>
        public static CookieContainer AppCookie;
        /// <summary>
        /// Set by Log Off: when the main form closes, Program shows the login dialog again
        /// instead of exiting.
        /// </summary>
        public static bool Logoff;
        /// <summary>
        /// Where AsyncConfirm prompts go; MainForm registers its notify list.
        /// </summary>
        public static IConfirmProvider ConfirmProvider;

        static Dictionary<Type, Form> _singletons = new Dictionary<Type, Form>();
        static BalloonForm _balloon;
        static Thread _soundThread;
        /// <summary>
        /// Longer than any notification sound; the queue rings every 5 seconds.
        /// </summary>
        static readonly TimeSpan SoundLimit = TimeSpan.FromSeconds(3);

        public static void Alert(string text, string title)
        {
            Alert(null, text, title);
        }

        public static void Alert(IWin32Window owner, string text, string title)
        {
            MessageBox.Show(owner, text, title, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static bool Confirm(IWin32Window owner, string text, string title)
        {
            return MessageBox.Show(owner, text, title, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK;
        }

        /// <summary>
        /// Asks for a line of text; null when cancelled.
        /// </summary>
        public static string Prompt(IWin32Window owner, string text, string title, string defaultValue)
        {
            using (PromptForm form = new PromptForm())
            {
                form.Text = title;
                form.Message = text;
                form.Value = defaultValue;
                if (form.ShowDialog(owner) != DialogResult.OK)
                    return null;
                return form.Value;
            }
        }

        public static void AsyncConfirm(string text, Action<bool> handler)
        {
            ConfirmProvider.Confirm(text, handler);
        }

        /// <summary>
        /// Shows the toast at the corner of the screen, replacing what it showed before.
        /// </summary>
        public static void ShowBalloonInfo(string title, string text, EventHandler onClick)
        {
            if (_balloon == null || _balloon.IsDisposed)
            {
                _balloon = new BalloonForm();
            }
            _balloon.ShowInfo(title, text, onClick);
        }

        /// <summary>
        /// Adds a button to the toast shown last.
        /// </summary>
        public static void SetBalloonButton(string text, EventHandler onClick)
        {
            if (_balloon != null && !_balloon.IsDisposed)
            {
                _balloon.SetButton(text, onClick);
            }
        }

        /// <summary>
        /// Plays the sound on a thread of its own and returns at once. A sound asked for while the
        /// one before is still playing is skipped. With no sound device a sound never ends by
        /// itself and keeps its thread busy, so each sound is stopped after SoundLimit.
        /// </summary>
        public static void PlaySound(string name)
        {
            if (_soundThread != null && _soundThread.IsAlive)
                return;
            SoundPlayer player = new SoundPlayer(CombineBaseDir("sounds/" + name + ".wav"));
            _soundThread = new Thread(() =>
            {
                try
                {
                    using (player)
                    {
                        player.PlaySync();
                    }
                }
                catch (Exception)
                {
                    // A missing sound or sound device leaves the console silent.
                }
            });
            _soundThread.IsBackground = true;
            _soundThread.Start();
            AsyncManager.SetTimeout(SoundLimit, player.Stop);
        }

        public static void DoAcceptCustomer(string userid)
        {
            AppClient.PushCTSMessage("LSAGENT_COMMAND", null, "ACCEPTCUSTOMER", userid);
        }

        public static void DoInviteCustomer(string userid)
        {
            AppClient.PushCTSMessage("LSAGENT_COMMAND", null, "INVITECUSTOMER", userid);
        }

        /// <summary>
        /// True while the open conversations, the Agents tab aside, are fewer than the agent's
        /// limit; a limit of 0 means no limit.
        /// </summary>
        public static bool CanHandleMoreCustomer()
        {
            int max = AppClient.MyInfo.MaxCustomers;
            if (max <= 0)
                return true;
            int count = ChatTabGroup.GetConversationCount();
            if (ChatTabGroup.HasAgentsChat())
                count--;
            return count < max;
        }

        public static string CombineBaseDir(string file)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file);
        }

        public static CuteSoft.Chat.WinClient.ChatWebService CreateChatWebService()
        {
            return new CuteSoft.Chat.WinClient.ChatWebService();
        }

        /// <summary>
        /// Keeps one live form per type: the first call creates it, later calls bring it back
        /// until it is disposed.
        /// </summary>
        public static T ShowSingletonForm<T>() where T : Form, new()
        {
            Form form;
            if (!_singletons.TryGetValue(typeof(T), out form))
            {
                form = new T();
                _singletons.Add(typeof(T), form);
                form.Disposed += (s, e) => _singletons.Remove(typeof(T));
            }
            MyUtility.MakeVisible(form);
            return (T)form;
        }

        public static void ShowDebugForm()
        {
            ShowSingletonForm<DebugForm>();
        }

        public static void ShowPropertyGrid(string title, object obj)
        {
            Form form = new Form();
            form.Text = title;
            form.Size = new System.Drawing.Size(420, 560);
            PropertyGrid grid = new PropertyGrid();
            grid.Dock = DockStyle.Fill;
            grid.SelectedObject = new WrappedObject(obj);
            form.Controls.Add(grid);
            form.Show(MainForm);
        }
    }
}
