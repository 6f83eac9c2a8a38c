/*
 * Shared test scaffolding. TestDatabase builds a throwaway SQLite database folder from the app's
 * schema script and deletes it on dispose, and SessionStorageJS answers sessionStorage calls from
 * an in-memory dictionary. PageTestBase registers the services the pages use over both and
 * captures toasts. Parallel test runs are turned off for the whole assembly, so tests run one at a
 * time.
 */
using Blazored.Toast;
using Blazored.Toast.Services;
using Bunit;
using DataAccessLib;
using jalleNor.Model;
using Microsoft.AspNetCore.Components;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using valbemexBlazor;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace jalleNor.Tests
{
    /// <summary>
    /// A temporary stand-in database folder holding jalle.db made from the schema script.
    /// </summary>
    public sealed class TestDatabase : IDisposable
    {
        public string Folder { get; } = Directory.CreateTempSubdirectory("jalle").FullName;
        /// <summary>
        /// The connection string names the folder, not the file; Run opens jalle.db inside that
        /// folder directly.
        /// </summary>
        public string ConnectionString => $"Data Source={Folder}";

        public TestDatabase()
        {
            // The path climbs five levels from the build output to the repository root, so it
            // depends on the test project's place in the tree.
            string schema = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "../../../../../src/jalleNor/Database/jalle.sql"));
            Execute(schema);
        }

        public void Execute(string sql) => Run(sql, cmd => cmd.ExecuteNonQuery());

        public object? Scalar(string sql) => Run(sql, cmd => cmd.ExecuteScalar());

        private T Run<T>(string sql, Func<SqliteCommand, T> run)
        {
            // With Pooling=False the file is really closed when the connection is disposed, so
            // Dispose can delete the folder.
            using var cnn = new SqliteConnection($"Data Source={Path.Combine(Folder, "jalle.db")};Pooling=False");
            cnn.Open();
            using var cmd = cnn.CreateCommand();
            cmd.CommandText = sql;
            return run(cmd);
        }

        /// <summary>
        /// Passes the folder with "jalle" as the database name, matching the MainDB session entry
        /// the tests set.
        /// </summary>
        public SqlDataAccess DataAccess() => new(ConnectionString, "jalle", null);

        public void Dispose() => Directory.Delete(Folder, true);
    }

    /// <summary>
    /// The browser's sessionStorage, as the JS calls of Common and ProtectedSessionStorage reach it.
    /// </summary>
    public class SessionStorageJS : IJSRuntime
    {
        public Dictionary<string, string?> Items { get; } = new();

        public ValueTask<TValue> InvokeAsync<TValue>(string identifier, object?[]? args)
        {
            // The first argument is the storage key; a missing or non-string argument gives "".
            string key = args?.FirstOrDefault() as string ?? "";
            object? value = null;
            switch (identifier)
            {
                // A non-string value is stored as null.
                case "sessionStorage.setItem": Items[key] = args![1] as string; break;
                case "sessionStorage.removeItem": Items.Remove(key); break;
                case "sessionStorage.getItem": value = Items.GetValueOrDefault(key); break;
            }
            // Unknown identifiers, and getItem on an absent key, return null.
            return ValueTask.FromResult((TValue)value!);
        }

        public ValueTask<TValue> InvokeAsync<TValue>(string identifier, CancellationToken cancellationToken, object?[]? args)
            => InvokeAsync<TValue>(identifier, args);
    }

    /// <summary>
    /// A bUnit context wired as Program wires the pages, over a temporary database, with the
    /// browser session that Index and Login leave behind.
    /// </summary>
    public abstract class PageTestBase : BunitContext
    {
        protected readonly TestDatabase Db = new();
        protected readonly SessionStorageJS Session = new();

        protected PageTestBase()
        {
            // These are the same two entries that Open sets in the non-page tests.
            Session.Items["KEY"] = Db.ConnectionString;
            Session.Items["MainDB"] = "jalle";
            Services.AddSingleton<IJSRuntime>(Session);
            Services.AddBlazoredToast();
            Services.AddLocalization();
            Services.AddScoped<ISqlDB, SqlDB>();
            Services.AddScoped<ICommon_Service, Common_Service>();
            // Loose mode makes bUnit's own JS interop return defaults for unplanned calls instead
            // of failing.
            JSInterop.Mode = JSRuntimeMode.Loose;
        }

        private readonly List<RenderFragment> _toasts = new();

        /// <summary>
        /// Collects the toasts shown from here on; ToastText gives their text.
        /// </summary>
        protected void WatchToasts() => Services.GetRequiredService<IToastService>().OnShow += (_, message, _) => _toasts.Add(message);

        /// <summary>
        /// Each toast message is a RenderFragment; each one is rendered here to markup and joined
        /// with " || ".
        /// </summary>
        protected string ToastText() => string.Join(" || ", _toasts.Select(t => Render(t).Markup));

        protected override void Dispose(bool disposing)
        {
            // The context and its services are released first, and the database folder is deleted
            // after.
            base.Dispose(disposing);
            Db.Dispose();
        }
    }
}
