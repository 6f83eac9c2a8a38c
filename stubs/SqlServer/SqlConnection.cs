// Stand-in for SQL Server, which cannot run on these machines: a SqlConnection over SQLite
// (Microsoft.Data.Sqlite). Its connection string "Data Source=<folder>" names a folder; every
// <name>.db file in it is attached under <name>, so SQL reaches a table as <name>.[TABLE].
// IDENT_CURRENT('<name>.[TABLE]') returns the last identity that the table handed out.
using Microsoft.Data.Sqlite;

namespace Microsoft.Data.SqlClient
{
    public class SqlConnection : SqliteConnection
    {
        private readonly string _folder;

        public SqlConnection(string connectionString) : base("Data Source=:memory:;Pooling=False")
        {
            _folder = new SqliteConnectionStringBuilder(connectionString).DataSource;
        }

        public override void Open()
        {
            base.Open();
            foreach (var file in Directory.GetFiles(_folder, "*.db"))
            {
                using var attach = CreateCommand();
                attach.CommandText = $"ATTACH DATABASE $file AS [{Path.GetFileNameWithoutExtension(file)}]";
                attach.Parameters.AddWithValue("$file", file);
                attach.ExecuteNonQuery();
            }
            CreateFunction("IDENT_CURRENT", (string table) => IdentCurrent(table));
        }

        private long? IdentCurrent(string table)
        {
            // '<db>.[TABLE]': the identity counter of an AUTOINCREMENT table is kept in
            // <db>.sqlite_sequence.
            var parts = table.Split('.', 2);
            using var cmd = CreateCommand();
            cmd.CommandText = $"SELECT seq FROM [{parts[0]}].sqlite_sequence WHERE name = $name";
            cmd.Parameters.AddWithValue("$name", parts[1].Trim('[', ']'));
            return cmd.ExecuteScalar() as long?;
        }
    }
}
