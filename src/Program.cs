using System;
using System.Windows.Forms;

namespace LiveSupport
{
    static class Program
    {
        /// <summary>
        /// Pumps AsyncManager on the UI thread, so every client callback runs there, then shows
        /// the login dialog, which leaves MyApp.AppClient connected, and the console, until the
        /// user exits without logging off.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            AsyncManager.Initialize();
            Timer pump = new Timer();
            pump.Interval = 50;
            pump.Tick += (s, e) => AsyncManager.Process(true, TimeSpan.FromMilliseconds(100));
            pump.Start();
            while (true)
            {
                using (LoginForm login = new LoginForm())
                {
                    if (login.ShowDialog() != DialogResult.OK)
                        return;
                }
                Application.Run(new MainForm());
                if (!MyApp.Logoff)
                    return;
                MyApp.Logoff = false;
            }
        }
    }
}
