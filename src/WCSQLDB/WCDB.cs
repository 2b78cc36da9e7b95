using System.Collections.Generic;
using Microsoft.Data.Sqlite;

namespace WCSQLDB
{
    /// <summary>
    /// The card databases, SQLite files. Each open database is known by its DBID.
    /// </summary>
    public class WCDB
    {
        private Dictionary<int, SqliteConnection> m_Connections = new Dictionary<int, SqliteConnection>();
        private int m_NextDBID = 1;

        /// <summary>
        /// Opens a database file, creating the file, its tables and the two special folders when
        /// they are missing, and returns its DBID.
        /// </summary>
        public int OpenDB(string fileName)
        {
            SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder();
            builder.DataSource = fileName;
            SqliteConnection conn = new SqliteConnection(builder.ToString());
            conn.Open();

            Execute(conn, "CREATE TABLE IF NOT EXISTS Card (CardID INTEGER PRIMARY KEY, Tag TEXT NOT NULL DEFAULT '', " +
                "Front_Pic TEXT NOT NULL DEFAULT '', Back_Pic TEXT NOT NULL DEFAULT '');" +
                "CREATE TABLE IF NOT EXISTS Category (ID INTEGER PRIMARY KEY, Name TEXT NOT NULL);" +
                "CREATE TABLE IF NOT EXISTS CardCategory (CardID INTEGER NOT NULL, CateID INTEGER NOT NULL, PRIMARY KEY (CardID, CateID));");
            Execute(conn, "INSERT OR IGNORE INTO Category (ID, Name) VALUES ($id, $name)", "$id", WCSpecCategory.ROOT_ID, "$name", "Root");
            Execute(conn, "INSERT OR IGNORE INTO Category (ID, Name) VALUES ($id, $name)", "$id", WCSpecCategory.RECYCLE_ID, "$name", "Recycle Bin");

            int dbid = m_NextDBID++;
            m_Connections[dbid] = conn;
            return dbid;
        }

        /// <summary>
        /// Deletes the card and its folder links. Fails when the card is not in the database.
        /// </summary>
        public WSResult DeleteCard(int dbid, WSBKernel.WSCard card)
        {
            SqliteConnection conn = m_Connections[dbid];
            int deleted = Execute(conn, "DELETE FROM Card WHERE CardID = $id", "$id", card.CardID);
            Execute(conn, "DELETE FROM CardCategory WHERE CardID = $id", "$id", card.CardID);
            return new WSResult(deleted > 0);
        }

        /// <summary>
        /// Runs sql with its parameters given as name, value pairs.
        /// </summary>
        private static int Execute(SqliteConnection conn, string sql, params object[] nameValues)
        {
            using (SqliteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = sql;
                for (int i = 0; i + 1 < nameValues.Length; i += 2)
                    cmd.Parameters.AddWithValue((string)nameValues[i], nameValues[i + 1]);
                return cmd.ExecuteNonQuery();
            }
        }
    }
}
