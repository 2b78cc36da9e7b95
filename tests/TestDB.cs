/*
 * Gives each test a fresh database path in the temp folder and runs raw SQL against it. Each call
 * opens and disposes its own connection, so no connection stays open between calls.
 */
using System.IO;
using Microsoft.Data.Sqlite;

namespace GarvoVio.Tests
{
    /// <summary>
    /// A card database file of the test's own, written through plain SQL.
    /// </summary>
    public static class TestDB
    {
        public static string NewFile()
        {
            // The random name keeps separate tests and runs from sharing a file.
            return Path.Combine(Path.GetTempPath(), "GarvoVio-" + Path.GetRandomFileName() + ".db");
        }

        public static long Scalar(string file, string sql)
        {
            using (SqliteConnection conn = new SqliteConnection("Data Source=" + file))
            {
                conn.Open();
                SqliteCommand cmd = conn.CreateCommand();
                cmd.CommandText = sql;
                // The cast needs an integer first column, as COUNT(*) and ID give, which SQLite
                // returns as long.
                return (long)cmd.ExecuteScalar();
            }
        }

        public static void Execute(string file, string sql)
        {
            using (SqliteConnection conn = new SqliteConnection("Data Source=" + file))
            {
                conn.Open();
                SqliteCommand cmd = conn.CreateCommand();
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
            }
        }
    }
}
