/*
 * Tests the data layer directly against a schema database. It covers M_UserService over
 * SqlDataAccess, including its answer when the database name is wrong. It also covers SqlDB opened
 * from session entries: UpdateAutoAsync writes rows by status, and the @YEAR prefix resolves to
 * the main database when no year database is set.
 */
using jalleNor.Authentication.Model;
using jalleNor.Model;
using valbemexBlazor;
using valbemexBlazor.Controls;

namespace jalleNor.Tests
{
    public class DataAccessTests : IDisposable
    {
        private readonly TestDatabase _db = new();

        public void Dispose() => _db.Dispose();

        [Fact]
        public async Task UserService_counts_and_finds_users_with_their_role()
        {
            var service = new M_UserService(_db.DataAccess());

            // The schema seeds one user, admin, with role Admin.
            Assert.Equal(1, await service.NoOfUser());
            var admin = await service.GetByUserName("admin");
            Assert.Equal("Admin", admin!.Role);
            Assert.Equal("admin", admin.PASSWORD);

            var unknown = await service.GetByUserName("nobody");
            // An unknown name yields an empty user object rather than null.
            Assert.Equal(0, unknown!.ID);
            Assert.Null(unknown.USER_NAME);
        }

        [Fact]
        public async Task UserService_gives_null_and_the_message_when_the_query_fails()
        {
            // "missing" names a database absent from the folder, so the query fails.
            var service = new M_UserService(new DataAccessLib.SqlDataAccess(_db.ConnectionString, "missing", null));

            Assert.Null(await service.GetByUserName("admin"));
            Assert.Contains("missing", service.errMsg);
        }

        private async Task<SqlDB> OpenSqlDB(string? yearDB = null)
        {
            var js = new SessionStorageJS();
            js.Items["KEY"] = _db.ConnectionString;
            js.Items["MainDB"] = "jalle";
            // Leaving YearDB unset is what makes @YEAR fall back to the main database.
            if (yearDB != null)
            {
                js.Items["YearDB"] = yearDB;
            }
            var sqlDB = new SqlDB();
            await sqlDB.SetJS(js);
            return sqlDB;
        }

        [Fact]
        public async Task UpdateAuto_adds_edits_and_deletes_by_key_and_reads_back_the_identity()
        {
            var sqlDB = await OpenSqlDB();
            // The apostrophe checks that the value reaches SQL intact.
            var row = new M_COUNTRY { COUNTRY_NAME = "O'Land", CODE = "OL", IS_ACTIVE = true };

            await sqlDB.UpdateAutoAsync("@YEAR.[M_COUNTRY]", AEDVStatus.Adding, row, row);
            row.ID = sqlDB.ExecScaler<short>("SELECT IDENT_CURRENT('@YEAR.[M_COUNTRY]')");
            Assert.Equal(1, row.ID);

            var edited = sqlDB.CopyClass(row);
            edited.CODE = "OX";
            // Edit takes the changed copy as the new values and the untouched row as the original.
            // CopyClass returns a separate object, so row.CODE stays "OL".
            await sqlDB.UpdateAutoAsync("@MAIN.[M_COUNTRY]", AEDVStatus.Edit, edited, row);
            var stored = Assert.Single(await sqlDB.GetDataAsync<M_COUNTRY>("SELECT * FROM @MAIN.M_COUNTRY"));
            Assert.Equal(("O'Land", "OX", true), (stored.COUNTRY_NAME, stored.CODE, stored.IS_ACTIVE));
            Assert.Equal("OL", row.CODE);

            await sqlDB.UpdateAutoAsync("@MAIN.[M_COUNTRY]", AEDVStatus.Deleting, edited, row);
            Assert.Equal(0, await sqlDB.ExecScalerAsync<int>("SELECT COUNT(1) FROM @MAIN.M_COUNTRY"));
            // The identity stays with the last one handed out, as after a delete in SQL Server.
            Assert.Equal(1, sqlDB.ExecScaler<short>("SELECT IDENT_CURRENT('@MAIN.[M_COUNTRY]')"));
        }

        [Fact]
        public async Task Year_database_falls_back_to_the_main_one()
        {
            _db.Execute("INSERT INTO M_COUNTRY (COUNTRY_NAME) VALUES ('India')");

            var sqlDB = await OpenSqlDB();
            Assert.Equal("jalle", sqlDB.MainDB);
            Assert.Equal("India", (await sqlDB.GetDataAsync<M_COUNTRY>("SELECT * FROM @YEAR.M_COUNTRY"))[0].COUNTRY_NAME);

            var elsewhere = await OpenSqlDB("y2026");
            // A YearDB with no database behind it makes the query throw.
            await Assert.ThrowsAnyAsync<Exception>(() => elsewhere.GetDataAsync<M_COUNTRY>("SELECT * FROM @YEAR.M_COUNTRY"));
        }
    }
}
