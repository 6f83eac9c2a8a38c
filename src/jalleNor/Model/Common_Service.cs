/*
 * Answers the pages' lookup lists by sending fixed SQL through ISqlDB, whose @MAIN resolves to the
 * main database named in the browser session; SetJS hands the page's IJSRuntime on so that happens
 * before the first lookup. Filters go as Dapper parameters from anonymous objects, except cWhr,
 * cWhere, sqlWhere and GetIDList's table and field names, which are pasted into the text as given.
 * GetYearList and GetUserRights also read an ID from session storage.
 */
using Microsoft.JSInterop;
using valbemexBlazor;

namespace jalleNor.Model
{
    /// <summary>
    /// The lookups of ICommon_Service, each a query on its table in the main database.
    /// </summary>
    public class Common_Service : ICommon_Service
    {
        private readonly ISqlDB _db;

        public Common_Service(ISqlDB db)
        {
            _db = db;
        }

        public Task SetJS(IJSRuntime js) => _db.SetJS(js);

        public Task<List<M_AREA>> GetAreaList() => _db.GetDataAsync<M_AREA>("SELECT ID, AREA_NAME FROM @MAIN.M_AREA ORDER BY AREA_NAME");

        public Task<List<M_CITY>> GetCityList() => _db.GetDataAsync<M_CITY>("SELECT ID, CITY_NAME FROM @MAIN.M_CITY ORDER BY CITY_NAME");

        public Task<List<M_STATE>> GetStateList() => _db.GetDataAsync<M_STATE>("SELECT ID, STATE_NAME FROM @MAIN.M_STATE ORDER BY STATE_NAME");

        public Task<List<M_COUNTRY>> GetCountryList() => _db.GetDataAsync<M_COUNTRY>("SELECT * FROM @MAIN.M_COUNTRY ORDER BY COUNTRY_NAME");

        public Task<List<DeptList>> GetDeptList() => _db.GetDataAsync<DeptList>("SELECT ID, DEPT_NAME FROM @MAIN.M_DEPT ORDER BY DEPT_NAME");

        public Task<List<M_CURRENCY>> GetCurrency() => _db.GetDataAsync<M_CURRENCY>("SELECT ID, CURRENCY_NAME FROM @MAIN.M_CURRENCY ORDER BY CURRENCY_NAME");

        public Task<List<M_CURRENCY_RATE>> GetCurrencyRate(short nCurrencyID)
            => _db.GetDataAsync<M_CURRENCY_RATE>("SELECT * FROM @MAIN.M_CURRENCY_RATE WHERE CURRENCY_ID = @nCurrencyID ORDER BY RATE_DATE", new { nCurrencyID });

        /// <summary>
        /// No matching ID gives a new M_COMPANY with ID 0 and null fields, so callers never get
        /// null.
        /// </summary>
        public async Task<M_COMPANY> GetCompany(int Id)
            => (await _db.GetDataAsync<M_COMPANY>("SELECT * FROM @MAIN.M_COMPANY WHERE ID = @Id", new { Id })).FirstOrDefault() ?? new M_COMPANY();

        public Task<List<CompanyList>> GetCompanyList(IJSRuntime js)
            => _db.GetDataAsync<CompanyList>("SELECT ID, CMP_NAME, CITY, PHONE_1 AS PHONE FROM @MAIN.M_COMPANY ORDER BY CMP_NAME");

        /// <summary>
        /// The years of the company stored as CMP_ID in the browser session.
        /// </summary>
        public async Task<List<M_YEAR>> GetYearList(IJSRuntime js)
        {
            // Without a stored company the default "0" is used, so the query looks for CMP_ID 0.
            string cmpId = await Common.GetValue("CMP_ID", js, "0");
            return await _db.GetDataAsync<M_YEAR>("SELECT ID, CMP_ID, YEAR_NAME FROM @MAIN.M_YEAR WHERE CMP_ID = @cmpId ORDER BY YEAR_NAME", new { cmpId });
        }

        public Task<List<UserList>> GetUserList(string cWhr = "")
            => _db.GetDataAsync<UserList>("SELECT ID, USER_NAME, FULL_NAME FROM @MAIN.M_USER" + Where(cWhr) + " ORDER BY USER_NAME");

        /// <summary>
        /// The rights (a comma list in M_USER_RIGHTS) of the user stored as UserID in the browser
        /// session on the menu named menuName; none when the user has no row for it.
        /// </summary>
        public async Task<string[]> GetUserRights(IJSRuntime js, string menuName)
        {
            string userId = await Common.GetValue("UserID", js, "0");
            // Dapper returns null for a string when no row matches, which the next line turns into
            // an empty array.
            string rights = await _db.ExecScalerAsync<string>(
                "SELECT R.RIGHTS FROM @MAIN.M_USER_RIGHTS R INNER JOIN @MAIN.M_MENU M ON M.ID = R.MENU_ID WHERE R.USER_ID = @userId AND M.MENU_NAME = @menuName",
                new { userId, menuName });
            // Example: "ADD, EDIT,,DEL" gives ["ADD", "EDIT", "DEL"]; entries are trimmed and
            // empty ones dropped.
            return (rights ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        }

        /// <summary>
        /// The list named TypeOf; STD_IDs, a comma list of IDs, and cWhere narrow it when given.
        /// </summary>
        public Task<List<M_STD_LIST>> GetStdList(string TypeOf, string STD_IDs = "", string cWhere = "")
        {
            // An empty STD_IDs gives no IDs and "3,5" gives [3, 5]; an entry that is not a whole
            // number makes int.Parse throw before any query runs.
            int[] ids = STD_IDs.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
            // The IN clause is added only when there are IDs, and Dapper expands ids into one
            // parameter per element; cWhere sits in parentheses so an OR inside it stays under the
            // AND on LIST_NAME.
            string sql = "SELECT STD_ID, LIST_NAME, STD_CODE, STD_VALUE FROM @MAIN.M_STD_LIST WHERE LIST_NAME = @TypeOf"
                + (ids.Length > 0 ? " AND STD_ID IN @ids" : "")
                + (string.IsNullOrWhiteSpace(cWhere) ? "" : " AND (" + cWhere + ")")
                + " ORDER BY STD_ID";
            return _db.GetDataAsync<M_STD_LIST>(sql, new { TypeOf, ids });
        }

        /// <summary>
        /// An empty NAME returns every setting of the menu; NAME is sent either way but used only
        /// when its clause is added.
        /// </summary>
        public Task<List<M_APP_SETTINGS>> GetAppSetingList(string MenuID, string NAME = "")
            => _db.GetDataAsync<M_APP_SETTINGS>(
                "SELECT * FROM @MAIN.M_APP_SETTINGS WHERE MENU_ID = @MenuID" + (string.IsNullOrEmpty(NAME) ? "" : " AND NAME = @NAME") + " ORDER BY NAME",
                new { MenuID, NAME });

        public Task<List<int>> GetIDList(string table, string sortFiled, string sqlWhere = "", string idField = "ID")
            => _db.GetDataAsync<int>($"SELECT {idField} FROM {table}{Where(sqlWhere)} ORDER BY {sortFiled}");

        public Task<List<M_MENU>> GetMenuList(IJSRuntime js) => _db.GetDataAsync<M_MENU>("SELECT ID, MENU_NAME FROM @MAIN.M_MENU ORDER BY ID");

        /// <summary>
        /// The first setting named key for the menu, or a new empty one, so the caller can use it
        /// without a null check.
        /// </summary>
        public async Task<M_APP_SETTINGS> GetDefValue(string menu, string key)
            => (await GetAppSetingList(menu, key)).FirstOrDefault() ?? new M_APP_SETTINGS();

        public Task<List<M_APP_SETTINGS>> GetDefValues(string menu) => GetAppSetingList(menu);

        public Task<List<M_LABLE_SETUP>> GetLableSetup(string name)
            => _db.GetDataAsync<M_LABLE_SETUP>("SELECT ID, NAME, LABLE FROM @MAIN.M_LABLE_SETUP WHERE NAME = @name", new { name });

        public Task<List<M_USER_API>> GetUserApiList() => _db.GetDataAsync<M_USER_API>("SELECT ID, API_NAME FROM @MAIN.M_USER_API ORDER BY API_NAME");

        public Task<List<M_FILE_PATH>> GetFilePathList(string menuName)
            => _db.GetDataAsync<M_FILE_PATH>("SELECT ID, MENU_NAME, FILE_PATH FROM @MAIN.M_FILE_PATH WHERE MENU_NAME = @menuName", new { menuName });

        /// <summary>
        /// Empty or whitespace-only filters add nothing; other text follows a WHERE as given.
        /// </summary>
        private static string Where(string sqlWhere) => string.IsNullOrWhiteSpace(sqlWhere) ? "" : " WHERE " + sqlWhere;
    }
}
