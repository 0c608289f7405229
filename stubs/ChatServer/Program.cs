using System;
using System.IO;
using System.Threading;

namespace ChatServer
{
    /// <summary>
    /// Runs the chat server stand-in: ChatServer.exe [data file]; the data file defaults to
    /// chatserver.xml beside the program and gives the port and the cookie key.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string dataFile = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "chatserver.xml");
            Server server = new Server(dataFile, 0);
            server.Start();
            Console.WriteLine("Chat server listening on " + server.Url);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
