using System;
using System.Linq;
using Common;
using MelreMex;
using MelreMex.Model;
using Xunit;
using Env = Obnelix.Tests.ExtractionServiceEnvironment;

namespace Obnelix.Tests
{
    /// <summary>
    /// MelreMex.Common's Extract against the invoicing program's stand-in, storing into Obnelix.db's invoice
    /// tables as the service does.
    /// </summary>
    [Collection("Obnelix.db")]
    public class ExtractionTests
    {
        /// <summary>
        /// The login name is random for each call and the password is fixed. LogOn throws if no
        /// token comes back within 20 seconds.
        /// </summary>
        private static void LogOnAsNewServerUser(string taxpayer)
        {
            Env.LogOn(Env.AddServerUser("pw-extract", taxpayer), "pw-extract");
        }

        [Fact]
        public void ExtractionStoresTheTaxpayersInvoicesOfTheDateRangeAndCancelsVoidedOnes()
        {
            // Reading Env.Server starts the REST replacement and prepares Obnelix.db on first use;
            // later reads return the same server.
            RestServer.Server server = Env.Server;
            string sh = Env.NewTaxpayer(), other = Env.NewTaxpayer();
            // With nothing stored for the taxpayer, the range runs from the first of last month to today.
            DateTime firstOfLastMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-1);
            // Four invoices test the date range. 10000001 falls today, inside the range. 10000002
            // falls on the range's first day and is voided, with fplx 2. 10000003 falls one day
            // before the range starts. 10000004 belongs to another seller. Only the first two are
            // expected back.
            Env.InstallInvoiceSoftware(sh,
                Env.Invoice(sh, "10000001", DateTime.Today.AddHours(9)),
                Env.Invoice(sh, "10000002", firstOfLastMonth.AddHours(9), zfbz: "1", fplx: "2"),
                Env.Invoice(sh, "10000003", firstOfLastMonth.AddDays(-1).AddHours(9)),
                Env.Invoice(other, "10000004", DateTime.Today.AddHours(9)));
            try
            {
                LogOnAsNewServerUser(sh);
                // Single fails unless exactly one installed program was found for this taxpayer's
                // folder.
                SoftwarePathInfo path = Util.SoftwarePaths.Single(p => p.sh == sh);

                // The extraction runs inside the constructor; its outcome is read from the
                // object's properties.
                Extract extract = new Extract(path, true, false);

                Assert.True(extract.Result);
                Assert.Equal("0", extract.Code);
                Assert.True(extract.IsConnectedDisk);
                // Extracted invoices are stored untreated, with status "-1", which the next
                // assertions check.
                var stored = MelreMex.Sqlite.DALSQLiteFactory.Instance.CreateInvoiceStorageInstance().GetUntreatedInvoices()
                    .Where(i => i.xfsh == sh).OrderBy(i => i.fphm).ToList();
                Assert.Equal(new[] { "10000001", "10000002" }, stored.Select(i => i.fphm));
                Assert.Equal("100.00", stored[0].kpje);
                Assert.Equal("13.00", stored[0].invoiceList.Single().spse);
                Assert.Equal("-1", stored[0].status);
                // The invoicing program's 专票 (0) is stored as the client's list names it (1); 普票 stays 2.
                Assert.Equal(new[] { "1", "2" }, stored.Select(i => i.fplx));
                // The voided invoice is kept with its amounts set to zero.
                Assert.Equal("1", stored[1].zfbz);
                // The voided invoice's amounts, tax and detail amount all read "0" rather than the
                // "100.00" and "13.00" written into the data file.
                Assert.Equal("0", stored[1].kpje);
                Assert.Equal("0", stored[1].kpse);
                Assert.Equal("0", stored[1].invoiceList.Single().spje);
                // The other seller's invoice, though present in the same data file, leaves no
                // stored row.
                Assert.Empty(Env.Statuses(other));
            }
            finally
            {
                Env.Remove(sh);
            }
        }

        [Fact]
        public void ExtractingAgainStoresEachInvoiceOnce()
        {
            string sh = Env.NewTaxpayer();
            // Both invoices fall today, so both runs cover them.
            Env.InstallInvoiceSoftware(sh, Env.Invoice(sh, "10000011", DateTime.Today.AddHours(8)), Env.Invoice(sh, "10000012", DateTime.Today.AddHours(9)));
            try
            {
                LogOnAsNewServerUser(sh);
                SoftwarePathInfo path = Util.SoftwarePaths.Single(p => p.sh == sh);

                // The second Extract on the same path must not store either invoice again.
                new Extract(path, true, false);
                Extract again = new Extract(path, true, false);

                Assert.True(again.Result);
                // Statuses builds a dictionary keyed by fphm, and ToDictionary throws on a
                // duplicate key. A second stored copy of either invoice therefore fails the test
                // as well.
                Assert.Equal(new[] { "10000011", "10000012" }, Env.Statuses(sh).Keys.OrderBy(k => k));
            }
            finally
            {
                Env.Remove(sh);
            }
        }
    }
}
