/*
 * Runs SQL through Dapper on a new SqlConnection for each call, after Resolve swaps the database
 * placeholders, so the object keeps only the connection string and the two names and holds no
 * connection between calls. ISqlDataAccess exposes list and scalar reads; ExecScaler and
 * ExecuteAsync are reached through the class type, as SqlDB does.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using valbemexBlazor;

namespace DataAccessLib
{
    public interface ISqlDataAccess
    {
        string SqlConnectionName { get; }
        Task<List<T>> LoadDataAsync<T>(string sql, object? param);
        Task<T> ExecScalerAsync<T>(string sql, object? param);
    }

    /// <summary>
    /// Dapper over SqlConnection. "@MAIN" and "@YEAR" in the SQL text are replaced with the main
    /// and the year database name before it runs.
    /// </summary>
    public class SqlDataAccess : ISqlDataAccess
    {
        private readonly string _connectionString;
        private readonly string _mainDB;
        private readonly string _yearDB;

        public string SqlConnectionName => "KEY";

        /// <summary>
        /// Connection string and main database name from ConnectionStrings:KEY and :DKEY, read as
        /// Index reads them.
        /// </summary>
        public SqlDataAccess(IConfiguration config)
            : this(Common.StringDecode(config.GetConnectionString("KEY") ?? ""), Common.StringDecode(config.GetConnectionString("DKEY") ?? ""), null)
        {
        }

        public SqlDataAccess(string connectionString, string mainDB, string? yearDB)
        {
            _connectionString = connectionString;
            _mainDB = mainDB;
            // A null year database falls back to the main one, so the configuration constructor,
            // which passes null, makes @YEAR and @MAIN resolve to the same name.
            _yearDB = yearDB ?? mainDB;
        }

        private string Resolve(string sql) => sql.Replace("@MAIN", _mainDB).Replace("@YEAR", _yearDB);

        public async Task<List<T>> LoadDataAsync<T>(string sql, object? param)
        {
            // Dapper opens the closed connection itself for the query, and the using disposes it
            // when the method returns.
            using var cnn = new SqlConnection(_connectionString);
            return (await cnn.QueryAsync<T>(Resolve(sql), param)).ToList();
        }

        public async Task<T> ExecScalerAsync<T>(string sql, object? param)
        {
            using var cnn = new SqlConnection(_connectionString);
            return await cnn.ExecuteScalarAsync<T>(Resolve(sql), param);
        }

        public T ExecScaler<T>(string sql, object? param)
        {
            using var cnn = new SqlConnection(_connectionString);
            return cnn.ExecuteScalar<T>(Resolve(sql), param);
        }

        public async Task<int> ExecuteAsync(string sql, object? param)
        {
            using var cnn = new SqlConnection(_connectionString);
            return await cnn.ExecuteAsync(Resolve(sql), param);
        }
    }
}
