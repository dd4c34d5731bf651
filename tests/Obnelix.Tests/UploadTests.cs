/*
 * Writes untreated invoices, status "-1", straight into Obnelix.db, then calls
 * UploadService.UploadInvoice. The tests then poll the stored statuses: "2" once the server
 * accepted an invoice, "3" when it refused one. A refusal happens when the seller is not among the
 * logged-on user's taxpayers. The cases cover fields of the sent request, a refusal, a second
 * upload on one service instance and a stale token that forces a logon as the saved user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelreMex.Model;
using MelreMex.NetworkService;
using Xunit;
using Env = Obnelix.Tests.ExtractionServiceEnvironment;

namespace Obnelix.Tests
{
    /// <summary>
    /// MelreMex.Common's UploadService sends the untreated invoices of Obnelix.db to the REST server
    /// replacement and marks them by its reply.
    /// </summary>
    [Collection("Obnelix.db")]
    public class UploadTests
    {
        /// <summary>
        /// Builds one invoice dated today at 09:00 with one detail line, linked to it through
        /// invoiceId = id. fplx defaults to "0".
        /// </summary>
        private static void Store(string seller, string fphm, string fplx = "0")
        {
            string id = Guid.NewGuid().ToString();
            MelreMex.Sqlite.DALSQLiteFactory.Instance.CreateInvoiceStorageInstance().Create(new InvoiceInfo
            {
                Id = id, billCode = "DJ" + fphm, fpdm = "3100201130", fphm = fphm, fplx = fplx, gfmc = "上海甲贸易有限公司", gfsh = "91310101MA1GFA0001",
                kpje = "100.00", kpsl = "0.13", kpse = "13.00", kprq = DateTime.Today.ToString("yyyy-MM-dd 09:00:00"), xfmc = "上海示例科技有限公司", xfsh = seller,
                zfbz = "0", qdbz = "0", createdDate = DateTime.Now.ToString(), status = "-1",
                invoiceList = new List<InvoiceDetailInfo>
                {
                    new InvoiceDetailInfo { id = Guid.NewGuid().ToString(), invoiceId = id, spmc = "打印纸", spdw = "箱", spsl = "1", spslv = "0.13", spje = "100.00", spse = "13.00", spdj = "100.00", flbm = "1060201070000000000" },
                },
            }, false);
        }

        [Fact]
        public void UploadSendsTheUntreatedInvoicesAndMarksThemUploaded()
        {
            RestServer.Server server = Env.Server;
            string sh = Env.NewTaxpayer();
            // This user may upload only sh's invoices, which both stored invoices are.
            Env.LogOn(Env.AddServerUser("pw-upload", sh), "pw-upload");
            Store(sh, "20000001");
            Store(sh, "20000002", "2");
            try
            {
                // Statuses are polled afterwards instead of read once after the call.
                new UploadService().UploadInvoice();

                // Two invoices were stored for sh, so All cannot pass on an empty set here.
                Assert.True(Env.WaitFor(() => Env.Statuses(sh).Values.All(s => s == "2")));
                InvoiceRequest[] received = server.ReceivedInvoices.Where(i => i.xfSbh == sh).OrderBy(i => i.fpHm).ToArray();
                Assert.Equal(new[] { "20000001", "20000002" }, received.Select(i => i.fpHm));
                // fplx "0" is expected to arrive as "blueinv" and "2" as "vatinv".
                Assert.Equal(new[] { "blueinv", "vatinv" }, received.Select(i => i.fplxCode));
                // The period is the invoice's month as yyyyMM; kprq is today, so it is today's.
                Assert.Equal(DateTime.Today.ToString("yyyyMM"), received[0].ssQj);
                // The detail's spmc arrives as the name of the request's single mxList entry.
                Assert.Equal("打印纸", received[0].mxList.Single().name);
            }
            finally
            {
                Env.Remove(sh);
            }
        }

        [Fact]
        public void InvoicesTheServerRefusesAreMarkedFailed()
        {
            RestServer.Server server = Env.Server;
            string own = Env.NewTaxpayer(), foreign = Env.NewTaxpayer();
            // The user may upload only own's invoices; the one stored is the foreign seller's.
            Env.LogOn(Env.AddServerUser("pw-upload", own), "pw-upload");
            Store(foreign, "20000011");
            try
            {
                new UploadService().UploadInvoice();

                // The row exists from Store, so the lookup cannot throw. Its status turns "3" once
                // the server refuses it.
                Assert.True(Env.WaitFor(() => Env.Statuses(foreign)["20000011"] == "3"));
                // The refused invoice is not among those the server keeps.
                Assert.DoesNotContain(server.ReceivedInvoices.ToArray(), i => i.xfSbh == foreign);
            }
            finally
            {
                Env.Remove(foreign);
            }
        }

        [Fact]
        public void ASecondUploadOnTheSameServiceMarksOnlyItsOwnInvoices()
        {
            string own = Env.NewTaxpayer(), foreign = Env.NewTaxpayer();
            Env.LogOn(Env.AddServerUser("pw-upload", own), "pw-upload");
            // One instance is used for both uploads.
            UploadService upload = new UploadService();
            Store(own, "20000031");
            try
            {
                upload.UploadInvoice();
                Assert.True(Env.WaitFor(() => Env.Statuses(own)["20000031"] == "2"));
                // Stored only after the first upload finished, so the first could not include it.
                Store(foreign, "20000032");

                upload.UploadInvoice();

                Assert.True(Env.WaitFor(() => Env.Statuses(foreign)["20000032"] == "3"));
                // The first invoice keeps "2"; the second upload's refusal is not applied to it.
                Assert.Equal("2", Env.Statuses(own)["20000031"]);
            }
            finally
            {
                Env.Remove(own);
                Env.Remove(foreign);
            }
        }

        [Fact]
        public void AnExpiredTokenLeadsToANewLogonAsTheSavedUserAndTheUpload()
        {
            RestServer.Server server = Env.Server;
            string sh = Env.NewTaxpayer();
            string loginName = Env.AddServerUser("pw-saved", sh);
            // A token the server never issued, so the upload is expected to be refused until a new
            // logon.
            AppData.Token = "expired-" + Guid.NewGuid().ToString("N");
            int logons = server.Logons;
            Store(sh, "20000021");
            // The saved user is the only one in users, so any new logon uses its name and
            // password.
            using (Env.OnlySavedUser(loginName, "pw-saved"))
            try
            {
                new UploadService().UploadInvoice();

                Assert.True(Env.WaitFor(() => Env.Statuses(sh)["20000021"] == "2"));
                // One logon, and the upload is sent again only after it, with its token.
                System.Threading.Thread.Sleep(1000);
                // Exactly one new logon was made.
                Assert.Equal(logons + 1, server.Logons);
                Assert.Contains(server.ReceivedInvoices.ToArray(), i => i.xfSbh == sh && i.fpHm == "20000021");
                Assert.Equal(loginName, AppData.UserName);
            }
            finally
            {
                Env.Remove(sh);
            }
        }
    }
}
