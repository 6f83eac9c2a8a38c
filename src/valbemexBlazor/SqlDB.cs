/*
 * Wraps SqlDataAccess for the pages: SetJS reads the connection string and the main and year
 * database names from session storage and builds a fresh SqlDataAccess with them, and each later
 * query goes through that instance. UpdateAutoAsync builds its insert, update or delete from the
 * [Key] and [IsSave] attributes of the row type, and CopyClass and CopyClassValue copy read-write
 * properties by reflection.
 */
using System.ComponentModel.DataAnnotations;
using DataAccessLib;
using Microsoft.JSInterop;
using valbemexBlazor.Controls;
using valbemexDataAccessLib.M_Model;

namespace valbemexBlazor
{
    public interface ISqlDB
    {
        string MainDB { get; }
        Task SetJS(IJSRuntime js);
        Task<List<T>> GetDataAsync<T>(string sql, object? param = null);
        Task<T> ExecScalerAsync<T>(string sql, object? param = null);
        T ExecScaler<T>(string sql);
        Task UpdateAutoAsync<T>(string table, AEDVStatus status, T row, T oldRow);
        T CopyClass<T>(T row) where T : new();
        void CopyClassValue<T>(T target, T source);
    }

    /// <summary>
    /// The pages' database: connection string (KEY), main and year database (MainDB, YearDB) come
    /// from the browser session, so SetJS runs before any query.
    /// </summary>
    public class SqlDB : ISqlDB
    {
        /// <summary>
        /// Empty until SetJS replaces it, so a query before then uses an empty connection string.
        /// </summary>
        private SqlDataAccess _data = new("", "", null);

        public string MainDB { get; private set; } = "";

        public async Task SetJS(IJSRuntime js)
        {
            string connectionString = await Common.GetValue("KEY", js, "");
            MainDB = await Common.GetValue("MainDB", js, "");
            // A missing YearDB falls back to MainDB, so @YEAR then resolves to the main database.
            _data = new SqlDataAccess(connectionString, MainDB, await Common.GetValue("YearDB", js, MainDB));
        }

        public Task<List<T>> GetDataAsync<T>(string sql, object? param = null) => _data.LoadDataAsync<T>(sql, param);

        public Task<T> ExecScalerAsync<T>(string sql, object? param = null) => _data.ExecScalerAsync<T>(sql, param);

        public T ExecScaler<T>(string sql) => _data.ExecScaler<T>(sql, null);

        /// <summary>
        /// Inserts, updates or deletes row in table by status, writing its [IsSave] properties and
        /// finding it by its [Key]; the values go as parameters. oldRow, the row as loaded, is not
        /// needed for that.
        /// </summary>
        public async Task UpdateAutoAsync<T>(string table, AEDVStatus status, T row, T oldRow)
        {
            var properties = typeof(T).GetProperties();
            // First throws when T has no [Key] property.
            string key = properties.First(p => p.IsDefined(typeof(KeyAttribute), true)).Name;
            // The key column is written only if it also carries [IsSave].
            var columns = properties.Where(p => p.IsDefined(typeof(IsSaveAttribute), true)).Select(p => p.Name).ToList();
            // Example for M_COUNTRY in Edit: "UPDATE t SET [COUNTRY_NAME] = @COUNTRY_NAME,
            // [ENG_NAME] = @ENG_NAME, [CODE] = @CODE, [IS_ACTIVE] = @IS_ACTIVE WHERE [ID] = @ID".
            // The table is not bracketed, so "@MAIN.M_COUNTRY" resolves as in any statement.
            string? sql = status switch
            {
                AEDVStatus.Add or AEDVStatus.Adding =>
                    $"INSERT INTO {table} ({string.Join(", ", columns.Select(c => $"[{c}]"))}) VALUES ({string.Join(", ", columns.Select(c => "@" + c))})",
                AEDVStatus.Edit or AEDVStatus.Editing =>
                    $"UPDATE {table} SET {string.Join(", ", columns.Select(c => $"[{c}] = @{c}"))} WHERE [{key}] = @{key}",
                AEDVStatus.Delete or AEDVStatus.Deleting => $"DELETE FROM {table} WHERE [{key}] = @{key}",
                _ => null
            };
            // None and View build no SQL, so nothing runs; otherwise Dapper fills each @ name from
            // the row's property of that name.
            if (sql != null)
            {
                await _data.ExecuteAsync(sql, row);
            }
        }

        public T CopyClass<T>(T row) where T : new()
        {
            T copy = new();
            CopyClassValue(copy, row);
            return copy;
        }

        public void CopyClassValue<T>(T target, T source)
        {
            foreach (var property in typeof(T).GetProperties().Where(p => p.CanRead && p.CanWrite))
            {
                // The copy is shallow: properties of reference type end up pointing at the same
                // objects as in the source.
                property.SetValue(target, property.GetValue(source));
            }
        }
    }
}
