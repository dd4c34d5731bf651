/*
 * Feeds server replies straight into InitializationService's and QcyeService's ReceiveResponse and
 * checks what the handlers leave behind. One result is the chart of accounts in the static
 * SapGlaccts. The other is a customer's sync state in Obnelix.db.
 */
using System;
using System.Collections.Generic;
using DalmeVel.Models;
using DalmeVel.Services;
using Repositories;
using Xunit;

namespace Obnelix.Tests
{
    /// <summary>
    /// DalmeVel's services where they run without AppData (it holds a WPF Window, which Mono can't load):
    /// reply handlers fed a server reply directly.
    /// </summary>
    [Collection("Obnelix.db")]
    public class DalmeVelServicesTests
    {
        [Fact]
        public void AccountListWithNoSubscriberBecomesTheSharedChart()
        {
            // The reply holds one account whose yeFx is "1". It is passed with the "export" key
            // and an empty list, and no handler is attached to the service.
            new InitializationService().ReceiveResponse("{\"success\":true,\"data\":[{\"kmMc\":\"现金\",\"yeFx\":\"1\"}]}", "export", new List<string>());

            // SapGlaccts is static, so the parsed list is read off the class, not the instance.
            // The test expects the reply's "1" to be stored as "借".
            Assert.Equal("借", InitializationService.SapGlaccts[0].yeFx);
        }

        [Fact]
        public void ImportAcceptedWithAnEmptyMessageMarksTheCustomerSynced()
        {
            ICustomerStorage customers = DALSQLiteFactory.Instance.CreateCustomerStorageInstance();
            string id = Guid.NewGuid().ToString("N");
            // The customer starts as 未同步. The id is a fresh Guid, so rows left by other tests
            // can't match it.
            Assert.True(customers.Create(new Customer { id = id, name = "上海甲贸易有限公司", QcyeState = "未同步" }));
            bool? imported = null;
            QcyeService service = new QcyeService();
            // imported starts as null, so if ImportCompleted is never raised, Assert.True on the
            // null fails.
            service.ImportCompleted += (sender, e) => imported = e.Result;

            // A reply with success true and an empty message, under the "ImportAsync" key, with
            // the list naming the customer's id.
            service.ReceiveResponse("{\"success\":true,\"message\":\"\"}", "ImportAsync", new List<string> { id });

            Assert.True(imported);
            Assert.Equal("已同步", customers.GetCustomerByID(id).QcyeState);
        }
    }
}
