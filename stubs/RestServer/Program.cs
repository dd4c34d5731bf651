// STAND-IN, not the real thing: starts the REST server replacement (see Server.cs) on 127.0.0.1.
// Usage: mono RestServer.exe <port> [users file, default users.txt beside the program]
using System;
using System.IO;
using System.Threading;

namespace RestServer
{
    internal static class Program
    {
        static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            string usersFile = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "users.txt");
            Server server = new Server(port, usersFile);
            server.Start();
            Console.WriteLine("REST server replacement on http://127.0.0.1:{0}/ (users: {1})", port, usersFile);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
