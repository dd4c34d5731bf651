/*
 * Starts InvoiceExtractionService with the same OnStart call a real service start would make.
 * Obnelix.db's users are swapped for the one server user allowed the new taxpayer. The test waits
 * until both installed invoices are stored with status "2". It then checks what the REST
 * replacement received and the user flags left in Obnelix.db. OnStop, then removal of the data,
 * then restoring the users, run in that order even when an assertion fails.
 */
using System;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using DalmeVel.Models;
using MelreMex;
using Xunit;
using Env = Obnelix.Tests.ExtractionServiceEnvironment;

namespace Obnelix.Tests
{
    /// <summary>
    /// One start of MelreMex's InvoiceExtractionService on an Obnelix.db holding a user: logon,
    /// extraction from the installed invoicing program's stand-in, upload.
    /// </summary>
    [Collection("Obnelix.db")]
    public class ServiceStartTests
    {
        [Fact]
        public void StartWithASavedUserLogsOnExtractsAndUploads()
        {
            RestServer.Server server = Env.Server;
            string sh = Env.NewTaxpayer();
            // The second invoice is voided; the server is expected to receive it with zfZt "1".
            Env.InstallInvoiceSoftware(sh, Env.Invoice(sh, "30000001", DateTime.Today.AddHours(9)), Env.Invoice(sh, "30000002", DateTime.Today.AddHours(10), zfbz: "1"));
            string loginName = Env.AddServerUser("pw-service", sh);
            // Cleared so that the later assertion shows the service itself logged on.
            MelreMex.NetworkService.AppData.UserName = null;
            InvoiceExtractionService service = new InvoiceExtractionService();
            // OnStart and OnStop are protected on ServiceBase, so they are found by reflection.
            // Invoking a virtual method this way still runs the service's override.
            MethodInfo onStart = typeof(ServiceBase).GetMethod("OnStart", BindingFlags.Instance | BindingFlags.NonPublic);
            MethodInfo onStop = typeof(ServiceBase).GetMethod("OnStop", BindingFlags.Instance | BindingFlags.NonPublic);
            // The try/finally is the using statement's body, so the service stops and the data
            // goes before the saved users are put back.
            using (Env.OnlySavedUser(loginName, "pw-service"))
            try
            {
                // OnStart takes the start arguments as one string array, here empty.
                onStart.Invoke(service, new object[] { new string[0] });

                // Count == 2 keeps the All check from passing on no rows at all.
                Assert.True(Env.WaitFor(() => Env.Statuses(sh).Count == 2 && Env.Statuses(sh).Values.All(s => s == "2")));
                Assert.Equal(loginName, MelreMex.NetworkService.AppData.UserName);
                // Ordered by invoice number, the plain invoice arrives with zfZt "0" and the
                // voided one with "1".
                Assert.Equal(new[] { "0", "1" }, server.ReceivedInvoices.Where(i => i.xfSbh == sh).OrderBy(i => i.fpHm).Select(i => i.zfZt));
                Assert.Contains(server.ReceivedExtractions.ToArray(), e => e.nsrsbh == sh);
                // Reads the flags the service left on the saved user after its run.
                User user = Repositories.DALSQLiteFactory.Instance.CreateUserStorageInstance().GetUserByLoginName(loginName);
                Assert.Equal("1", user.IsInstalledInvoiceExtraction);
                Assert.Equal("0", user.IsFirstExtraction);
            }
            finally
            {
                // Stops the service even when an assertion failed, so it doesn't keep running into
                // later tests.
                onStop.Invoke(service, null);
                Env.Remove(sh);
            }
        }
    }
}
