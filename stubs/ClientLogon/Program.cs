// STAND-IN, not the real thing: runs ClientDatabase.SaveUser for the program folder given, in an
// application domain whose base directory is that folder (where Obnelix.db and the program's own
// Repositories.dll are). Usage: mono ClientLogon.exe <program folder> <login name> <password>
using System;
using System.IO;

namespace ClientLogon
{
    internal static class Program
    {
        static int Main(string[] args)
        {
            string folder = Path.GetFullPath(args[0]).TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
            if (AppDomain.CurrentDomain.BaseDirectory == folder)
            {
                ClientDatabase.SaveUser(args[1], args[2]);
                Console.WriteLine("Obnelix.db in {0}: user {1} saved.", folder, args[1]);
                return 0;
            }
            AppDomain domain = AppDomain.CreateDomain("client", null, new AppDomainSetup { ApplicationBase = folder });
            return domain.ExecuteAssembly(typeof(Program).Assembly.Location, args);
        }
    }
}
