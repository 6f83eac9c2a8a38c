/*
 * Contract for shared lookup data such as areas, cities, currencies, companies, years, users,
 * menus, settings and file paths. Several methods take an IJSRuntime, and SetJS accepts one too,
 * so implementations can work with the browser while loading this data.
 */
using Blazored.Toast.Services;
using Microsoft.JSInterop;
using System.Threading.Tasks;

namespace jalleNor.Model
{
    public interface ICommon_Service
    {
        Task SetJS(IJSRuntime js);
        Task<List<M_AREA>> GetAreaList();
        Task<List<M_CITY>> GetCityList();
        Task<List<M_STATE>> GetStateList();
        Task<List<M_COUNTRY>> GetCountryList();
        Task<List<DeptList>> GetDeptList();
        Task<List<M_CURRENCY>> GetCurrency();
        Task<List<M_CURRENCY_RATE>> GetCurrencyRate(short nCurrencyID);
        Task<M_COMPANY> GetCompany(int Id);
        Task<List<CompanyList>> GetCompanyList(IJSRuntime js);
        Task<List<M_YEAR>> GetYearList(IJSRuntime js);
        Task<List<UserList>> GetUserList(string cWhr = "");
        Task<string[]> GetUserRights(IJSRuntime js, string menuName);
        /// <summary>
        /// STD_IDs and cWhere default to empty strings, so a caller has to supply only TypeOf.
        /// </summary>
        Task<List<M_STD_LIST>> GetStdList(string TypeOf, string STD_IDs = "", string cWhere = "");
        Task<List<M_APP_SETTINGS>> GetAppSetingList(string MenuID, string NAME = "");
        /// <summary>
        /// Takes a table name, a sort field, an optional filter that defaults to empty and an ID
        /// column that defaults to "ID".
        /// </summary>
        Task<List<int>> GetIDList(string table, string sortFiled, string sqlWhere = "", string idField = "ID");
        Task<List<M_MENU>> GetMenuList(IJSRuntime js);
        Task<M_APP_SETTINGS> GetDefValue(string menu, string key);
        Task<List<M_APP_SETTINGS>> GetDefValues(string menu);
        Task<List<M_LABLE_SETUP>> GetLableSetup(string name);
        Task<List<M_USER_API>> GetUserApiList();
        Task<List<M_FILE_PATH>> GetFilePathList(string menuName);
    }
}
