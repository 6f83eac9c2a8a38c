/*
 * Exercises Common_Service against a fresh schema database. Each test seeds rows through
 * TestDatabase, then Open puts the connection entries into the fake session storage and passes
 * that storage to the service before any query runs.
 */
using jalleNor.Model;
using valbemexBlazor;

namespace jalleNor.Tests
{
    public class CommonServiceTests : IDisposable
    {
        private readonly TestDatabase _db = new();
        private readonly SessionStorageJS _js = new();

        public void Dispose() => _db.Dispose();

        private async Task<Common_Service> Open()
        {
            // SetJS reads these entries, so they must be in place before it is awaited.
            _js.Items["KEY"] = _db.ConnectionString;
            _js.Items["MainDB"] = "jalle";
            var service = new Common_Service(new SqlDB());
            await service.SetJS(_js);
            return service;
        }

        [Fact]
        public async Task Company_lookups_read_ids_in_order_and_the_list()
        {
            _db.Execute("INSERT INTO M_COMPANY (CMP_NAME, CITY, PHONE_1) VALUES ('Zeta', 'Surat', '1'), ('Alpha', 'Pune', '2'), ('Mid', 'Goa', '3')");
            var service = await Open();

            Assert.Equal(new[] { 1, 2, 3 }, await service.GetIDList("@MAIN.M_COMPANY", "ID", "", "ID"));
            // Ids follow insert order (Zeta 1, Alpha 2, Mid 3), and ordering by CMP_NAME gives
            // Alpha, Mid, Zeta, hence 2, 3, 1. The third argument filters rows, and only Goa's
            // row, id 3, passes.
            Assert.Equal(new[] { 2, 3, 1 }, await service.GetIDList("@MAIN.M_COMPANY", "CMP_NAME"));
            Assert.Equal(new[] { 3 }, await service.GetIDList("@MAIN.M_COMPANY", "ID", "CITY = 'Goa'"));

            var list = await service.GetCompanyList(_js);
            Assert.Equal(new[] { "Alpha", "Mid", "Zeta" }, list.Select(c => c.CMP_NAME));
            // PHONE is expected to carry the PHONE_1 column.
            Assert.Equal(("Pune", "2"), (list[0].CITY, list[0].PHONE));
        }

        [Fact]
        public async Task Std_list_by_name_and_ids()
        {
            var service = await Open();

            var languages = await service.GetStdList("LANGUAGE");
            Assert.Equal(new[] { "en-IN", "hi-IN", "gu-IN" }, languages.Select(l => l.STD_CODE));
            // The second argument is a comma-separated id list, here the first and third languages
            // the schema seeds.
            var some = await service.GetStdList("LANGUAGE", $"{languages[0].STD_ID},{languages[2].STD_ID}");
            Assert.Equal(new[] { "English", "Gujarati" }, some.Select(l => l.STD_VALUE));
            Assert.Equal("Hindi", Assert.Single(await service.GetStdList("LANGUAGE", "", "STD_CODE = 'hi-IN'")).STD_VALUE);
        }

        [Fact]
        public async Task User_rights_on_a_menu_for_the_session_user()
        {
            _db.Execute("INSERT INTO M_MENU (MENU_NAME) VALUES ('companymst'), ('countrymst');" +
                        "INSERT INTO M_USER_RIGHTS (USER_ID, MENU_ID, RIGHTS) VALUES (1, 1, 'A, E,V')");
            var service = await Open();
            // The user id is set after Open, so the rights lookup reads it from session at call
            // time; "A, E,V" comes back split on commas and trimmed.
            _js.Items["UserID"] = "1";

            Assert.Equal(new[] { "A", "E", "V" }, await service.GetUserRights(_js, "companymst"));
            Assert.Empty(await service.GetUserRights(_js, "countrymst"));
            _js.Items["UserID"] = "2";
            Assert.Empty(await service.GetUserRights(_js, "companymst"));
        }
    }
}
