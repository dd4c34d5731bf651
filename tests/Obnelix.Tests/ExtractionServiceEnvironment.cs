using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using MelreMex.NetworkService;
using Repositories;

namespace Obnelix.Tests
{
    /// <summary>
    /// What the invoice extraction service finds on an installed computer, set up in the tests'
    /// folder: the REST server replacement (stubs/RestServer) on 127.0.0.1 with its users file,
    /// AppData.BaseUrl pointing at it, the client's executable whose version the service reads,
    /// and installed invoicing programs (stand-in data for stubs/TaxInvoiceExchg).
    /// </summary>
    internal static class ExtractionServiceEnvironment
    {
        private static readonly object LockHelper = new object();
        private static RestServer.Server server;
        private static string usersFile;

        public static string BaseDirectory { get { return AppDomain.CurrentDomain.BaseDirectory; } }

        /// <summary>
        /// The REST server replacement, started once for all tests.
        /// </summary>
        public static RestServer.Server Server
        {
            get
            {
                lock (LockHelper)
                {
                    if (server == null)
                    {
                        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                        probe.Start();
                        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                        probe.Stop();
                        usersFile = Path.Combine(Path.GetTempPath(), "obnelix-rest-users-" + Guid.NewGuid().ToString("N") + ".txt");
                        File.WriteAllText(usersFile, "# users of the tests" + Environment.NewLine);
                        // Obnelix.db with the client's tables; invoices left by an earlier run go.
                        ClientLogon.ClientDatabase.CreateTables();
                        ICommonOperatingStorage storage = Repositories.DALSQLiteFactory.Instance.CreateCommonOperatingStroageInstance();
                        storage.ExecuteNonQuery("delete from invoice_details");
                        storage.ExecuteNonQuery("delete from invoices");
                        server = new RestServer.Server(port, usersFile);
                        server.Start();
                        AppData.BaseUrl = "http://127.0.0.1:" + port + "/api/";

                        // The service reads the client's version from ObnelixWindowsClient.exe beside
                        // it; the service's own executable stands in for the client's here.
                        string client = Path.Combine(BaseDirectory, "ObnelixWindowsClient.exe");
                        if (!File.Exists(client))
                        {
                            File.Copy(Path.Combine(BaseDirectory, "MelreMex.exe"), client);
                        }
                    }
                    return server;
                }
            }
        }

        /// <summary>
        /// A server user with its password and the taxpayer numbers whose invoices it may import.
        /// </summary>
        public static string AddServerUser(string password, params string[] taxpayers)
        {
            RestServer.Server started = Server;
            string loginName = "139" + new Random().Next(10000000, 99999999);
            File.AppendAllText(usersFile, loginName + " " + password + " " + string.Join(",", taxpayers) + Environment.NewLine);
            return loginName;
        }

        public static string NewTaxpayer()
        {
            return "91" + Guid.NewGuid().ToString("N").Substring(0, 16).ToUpper();
        }

        /// <summary>
        /// An installed invoicing program for the taxpayer holding the given invoices.
        /// </summary>
        public static string InstallInvoiceSoftware(string taxpayer, params string[] invoices)
        {
            string folder = Path.Combine(BaseDirectory, "InvoiceSoftware", taxpayer + ".0.0");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, TaxInvoiceExchg.TaxInvoiceObj.DataFile), "<invoices>" + string.Concat(invoices) + "</invoices>", Encoding.UTF8);
            return folder;
        }

        /// <summary>
        /// One invoice of the stand-in's data file, with one detail line.
        /// </summary>
        public static string Invoice(string seller, string fphm, DateTime kprq, string zfbz = "0", string kpje = "100.00", string kpse = "13.00", string fplx = "0")
        {
            return "<invoice><billCode>DJ" + fphm + "</billCode><fpdm>3100201130</fpdm><fphm>" + fphm + "</fphm><fplx>" + fplx + "</fplx>" +
                "<gfmc>上海甲贸易有限公司</gfmc><gfsh>91310101MA1GFA0001</gfsh><kpje>" + kpje + "</kpje><kpsl>0.13</kpsl><kpse>" + kpse + "</kpse>" +
                "<kprq>" + kprq.ToString("yyyy-MM-dd HH:mm:ss") + "</kprq><kpr>张开</kpr><xfmc>上海示例科技有限公司</xfmc><xfsh>" + seller + "</xfsh>" +
                "<kpjh>0</kpjh><zfbz>" + zfbz + "</zfbz><qdbz>0</qdbz>" +
                "<details><detail><spbm>1060201070000000000</spbm><spmc>打印纸</spmc><spgg>A4</spgg><spdw>箱</spdw><spsm></spsm><spsl>1</spsl>" +
                "<spslv>0.13</spslv><spje>" + kpje + "</spje><spse>" + kpse + "</spse><spdj>" + kpje + "</spdj><hsjbj>0</hsjbj><zkhbj>0</zkhbj><flbm>1060201070000000000</flbm></detail></details></invoice>";
        }

        /// <summary>
        /// Removes the taxpayer's installed invoicing program and its stored invoices.
        /// </summary>
        public static void Remove(string taxpayer)
        {
            string folder = Path.Combine(BaseDirectory, "InvoiceSoftware", taxpayer + ".0.0");
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
            ICommonOperatingStorage storage = Repositories.DALSQLiteFactory.Instance.CreateCommonOperatingStroageInstance();
            storage.ExecuteNonQuery("delete from invoice_details where invoice_id in (select id from invoices where xfsh = @xfsh)", new[] { new SQLiteParameter("@xfsh", taxpayer) });
            storage.ExecuteNonQuery("delete from invoices where xfsh = @xfsh", new[] { new SQLiteParameter("@xfsh", taxpayer) });
        }

        /// <summary>
        /// fphm → status of the taxpayer's stored invoices.
        /// </summary>
        public static Dictionary<string, string> Statuses(string taxpayer)
        {
            ICommonOperatingStorage storage = Repositories.DALSQLiteFactory.Instance.CreateCommonOperatingStroageInstance();
            return storage.ExecuteQuery("select fphm, status from invoices where xfsh = @xfsh", new[] { new SQLiteParameter("@xfsh", taxpayer) })
                .Rows.Cast<System.Data.DataRow>().ToDictionary(r => r[0].ToString(), r => r[1].ToString());
        }

        /// <summary>
        /// Obnelix.db's users are put aside and only this user is saved, as the client saves it at
        /// logon, so that it is the service's last user; disposing brings the users back as they were.
        /// </summary>
        public static IDisposable OnlySavedUser(string loginName, string password)
        {
            ICommonOperatingStorage storage = Repositories.DALSQLiteFactory.Instance.CreateCommonOperatingStroageInstance();
            storage.ExecuteNonQuery("ALTER TABLE users RENAME TO users_aside");
            storage.ExecuteNonQuery("CREATE TABLE users AS SELECT * FROM users_aside WHERE 0");
            ClientLogon.ClientDatabase.SaveUser(loginName, password);
            return new UsersBack();
        }

        private sealed class UsersBack : IDisposable
        {
            public void Dispose()
            {
                ICommonOperatingStorage storage = Repositories.DALSQLiteFactory.Instance.CreateCommonOperatingStroageInstance();
                storage.ExecuteNonQuery("DROP TABLE users");
                storage.ExecuteNonQuery("ALTER TABLE users_aside RENAME TO users");
            }
        }

        /// <summary>
        /// Logs on through the service's LogonService and waits for the token.
        /// </summary>
        public static void LogOn(string loginName, string password)
        {
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                LogonService logon = new LogonService();
                logon.LoginCompleted += (sender, e) => done.Set();
                logon.Logon(loginName, password);
                if (!done.WaitOne(TimeSpan.FromSeconds(20)))
                {
                    throw new TimeoutException("no logon");
                }
            }
        }

        public static bool WaitFor(Func<bool> condition, int seconds = 20)
        {
            DateTime until = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < until)
            {
                if (condition())
                {
                    return true;
                }
                Thread.Sleep(100);
            }
            return condition();
        }
    }
}
