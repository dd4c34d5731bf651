/*
 * Exercises the storages of the keyed Obnelix.db, each created through DALSQLiteFactory.Instance.
 * Covered are the users table and its added columns, user ordering and updates, customers, log
 * records and parameterised SQL. The last test builds the factory again on an older users table to
 * check the schema upgrade. Rows get Guid-based names, so leftovers from other tests can't
 * collide. Tests that change the schema put the real table back in finally.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using DalmeVel.Models;
using Repositories;
using Xunit;

namespace Obnelix.Tests
{
    /// <summary>
    /// Repositories' storages on a real, keyed Obnelix.db in the test's folder, reached through
    /// DALSQLiteFactory.Instance as the program reaches them.
    /// </summary>
    [Collection("Obnelix.db")]
    public class RepositoriesTests
    {
        /// <summary>
        /// The database file in the test folder. It is opened below through a plain
        /// SQLiteConnection with no key.
        /// </summary>
        private static readonly string DbFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Obnelix.db");

        private static User NewUser(string name, DateTime lastDate)
        {
            // The flag fields are strings, "1" or "0", not booleans.
            return new User { ID = Guid.NewGuid().ToString(), LoginName = name, Password = "pw-" + name, LastDate = lastDate, IsRememberPassword = "1", IsFirstExtraction = "0", IsInstalledInvoiceExtraction = "1" };
        }

        [Fact]
        public void DatabaseIsCreatedKeyedWithTheUserColumnsAdded()
        {
            var storage = DALSQLiteFactory.Instance.CreateCommonOperatingStroageInstance();
            DataTable columns = storage.ExecuteQuery("PRAGMA table_info(users)");
            var names = columns.Rows.Cast<DataRow>().Select(r => r[1].ToString()).ToList();
            Assert.Contains("isRememberPassword", names);
            Assert.Contains("IsFirstExtraction", names);
            Assert.Contains("IsInstalledInvoiceExtraction", names);

            // Without the key the file does not open as a database.
            using (var conn = new SQLiteConnection("Data Source=" + DbFile + ";Version=3;"))
            {
                // Open is expected to succeed; the keyed file is only expected to fail at the
                // first query, with SQLiteException.
                conn.Open();
                var cmd = new SQLiteCommand("select count(*) from sqlite_master", conn);
                Assert.Throws<SQLiteException>(() => cmd.ExecuteScalar());
            }
        }

        [Fact]
        public void UsersAreSavedReadLastFirstLookedUpAndUpdated()
        {
            IUserStorage users = DALSQLiteFactory.Instance.CreateUserStorageInstance();
            string older = "older-" + Guid.NewGuid().ToString("N"), newer = "newer-" + Guid.NewGuid().ToString("N");
            Assert.True(users.Create(NewUser(older, DateTime.Now.AddDays(-2))));
            Assert.True(users.Create(NewUser(newer, DateTime.Now.AddDays(-1))));
            // A second Create with an existing login name returns false instead of adding a row.
            Assert.False(users.Create(NewUser(newer, DateTime.Now)));

            var mine = users.GetAllUsers().Select(u => u.LoginName).Where(n => n == older || n == newer).ToArray();
            // GetAllUsers lists the latest LastDate first. Yesterday's user therefore comes before
            // the one from two days ago.
            Assert.Equal(new[] { newer, older }, mine);

            User found = users.GetUserByLoginName(older);
            Assert.Equal("pw-" + older, found.Password);
            Assert.Equal("1", found.IsInstalledInvoiceExtraction);
            Assert.Null(users.GetUserByLoginName("nobody-" + Guid.NewGuid()));

            found.Password = "changed";
            found.IsRememberPassword = "0";
            // Update must persist the password and the remember flag read back on the next lines.
            Assert.True(users.Update(found));
            found = users.GetUserByLoginName(older);
            Assert.Equal("changed", found.Password);
            Assert.Equal("0", found.IsRememberPassword);
            // Update stamps the logon time, so the updated user comes first.
            Assert.Equal(older, users.GetAllUsers().Select(u => u.LoginName).First(n => n == older || n == newer));

            Assert.True(users.Delete(older));
            // Deleting a login name that no longer exists returns false.
            Assert.False(users.Delete(older));
            // Only a cleanup step, so its result is not checked.
            users.Delete(newer);
        }

        [Fact]
        public void CustomersAreCreatedReadAndUpdatedById()
        {
            ICustomerStorage customers = DALSQLiteFactory.Instance.CreateCustomerStorageInstance();
            string id = Guid.NewGuid().ToString();
            Assert.True(customers.Create(new Customer { id = id, name = "甲公司", gsswdjNo = "91110000", TaxDate = "2026-11" }));
            Customer read = customers.GetCustomerByID(id);
            Assert.Equal("甲公司", read.name);
            Assert.Equal("91110000", read.gsswdjNo);
            Assert.Equal("2026-11", read.TaxDate);
            Assert.Contains(customers.GetAllCustomers(), c => c.id == id);
            // Creating a customer again with an id already stored returns false.
            Assert.False(customers.Create(read));

            read.name = "乙公司";
            Assert.True(customers.Update(read));
            Assert.Equal("乙公司", customers.GetCustomerByID(id).name);
            Assert.True(customers.Delete(id));
            Assert.Null(customers.GetCustomerByID(id));
        }

        [Fact]
        public void LogRecordsAreCreatedListedAndDeleted()
        {
            ILogRecordStorage logs = DALSQLiteFactory.Instance.CreateLogRecordStorageInstance();
            // The table is emptied first, so only this test's two records are listed.
            logs.DeleteLogRecord();
            Assert.True(logs.CreateLogRecord(new LogRecord { seq = "1", logType = "101", logTime = "2026-12-14 10:00:00", content = "start" }));
            Assert.True(logs.CreateLogRecord(new LogRecord { seq = "2", logType = "102", logTime = "2026-12-14 10:01:00", content = "crash" }));
            var all = logs.GetAllLogRecords();
            // Records are listed in the order they were created.
            Assert.Equal(new[] { "start", "crash" }, all.Select(l => l.content).ToArray());
            Assert.True(logs.DeleteLogRecord());
            // With no records, GetAllLogRecords returns null, not an empty list.
            Assert.Null(logs.GetAllLogRecords());
            // Deleting from an already empty table returns false.
            Assert.False(logs.DeleteLogRecord());
        }

        [Fact]
        public void CommonQueryStorageRunsParameterisedSql()
        {
            var storage = DALSQLiteFactory.Instance.CreateCommonOperatingStroageInstance();
            string taxpayer = Guid.NewGuid().ToString("N");
            // The four values fill bbSbState's columns by position, and ExecuteNonQuery returns
            // the affected row count, here 1.
            Assert.Equal(1, storage.ExecuteNonQuery("insert into bbSbState values(@id,'A100000','2026-11','1')", new[] { new SQLiteParameter("@id", taxpayer) }));
            DataTable dt = storage.ExecuteQuery("select sbState from bbSbState where taxpayerID = @id", new[] { new SQLiteParameter("@id", taxpayer) });
            // Field 0 of the first row is the sbState just inserted.
            Assert.Equal("1", dt.Rows[0][0].ToString());
            // A faulty statement is rolled back and reported as -1.
            Assert.Equal(-1, storage.ExecuteNonQuery("insert into no_such_table values(1)"));
        }

        [Fact]
        public void SecondStartKeepsDataAndKeyAndAddsAMissingColumnOnce()
        {
            var storage = DALSQLiteFactory.Instance.CreateCommonOperatingStroageInstance();
            // A users table as an older client left it, without the columns added later.
            storage.ExecuteNonQuery("ALTER TABLE users RENAME TO users_before");
            storage.ExecuteNonQuery("CREATE TABLE 'users' ('ID' TEXT, 'LoginName' TEXT PRIMARY KEY NOT NULL, 'Password' TEXT, 'LastDate' DATETIME)");
            // The one row shows that data written before the upgrade survives it.
            storage.ExecuteNonQuery("INSERT INTO users VALUES('1', 'kept', 'secret', '2026-12-01 08:00:00')");
            try
            {
                for (int start = 0; start < 2; start++)
                {
                    // Activator with true reaches the factory's non-public constructor. Each
                    // construction runs the factory's startup work as a new program start would,
                    // and the second must not add the columns again.
                    Activator.CreateInstance(typeof(DALSQLiteFactory), true);
                }

                var columns = storage.ExecuteQuery("PRAGMA table_info(users)").Rows.Cast<DataRow>().Select(r => r[1].ToString()).ToList();
                // Exactly seven columns, in this order. The added ones follow the four old ones,
                // and none appears twice.
                Assert.Equal(new[] { "ID", "LoginName", "Password", "LastDate", "isRememberPassword", "IsFirstExtraction", "IsInstalledInvoiceExtraction" }, columns);
                User kept = DALSQLiteFactory.Instance.CreateUserStorageInstance().GetUserByLoginName("kept");
                Assert.Equal("secret", kept.Password);
                // The row written before the upgrade reads "0" for the added
                // IsInstalledInvoiceExtraction column.
                Assert.Equal("0", kept.IsInstalledInvoiceExtraction);
            }
            finally
            {
                // Drops the test's table and puts the original users back, even when an assertion
                // failed.
                storage.ExecuteNonQuery("DROP TABLE users");
                storage.ExecuteNonQuery("ALTER TABLE users_before RENAME TO users");
            }
        }
    }
}
