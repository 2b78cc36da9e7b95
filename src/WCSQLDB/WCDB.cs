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
        /// The folders of the database, the root first.
        /// </summary>
        public List<WSBKernel.CateItem> GetCategories(int dbid)
        {
            List<WSBKernel.CateItem> categories = new List<WSBKernel.CateItem>();
            using (SqliteCommand cmd = CreateCommand(m_Connections[dbid], "SELECT ID, Name FROM Category ORDER BY ID <> $root, ID", "$root", WCSpecCategory.ROOT_ID))
            using (SqliteDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                    categories.Add(new WSBKernel.CateItem(reader.GetInt32(0), reader.GetString(1)));
            }
            return categories;
        }

        /// <summary>
        /// The cards filed in the folder, each with the list of its folders, read in one query:
        /// a row a card and folder, in card order.
        /// </summary>
        public List<WSBKernel.WSCard> GetCards(int dbid, WSBKernel.CateItem category)
        {
            List<WSBKernel.WSCard> cards = new List<WSBKernel.WSCard>();
            using (SqliteCommand cmd = CreateCommand(m_Connections[dbid], "SELECT Card.CardID, Tag, Front_Pic, Back_Pic, ID, Name FROM Card " +
                "JOIN CardCategory ON CardCategory.CardID = Card.CardID JOIN Category ON ID = CateID " +
                "WHERE Card.CardID IN (SELECT CardID FROM CardCategory WHERE CateID = $cate) ORDER BY Card.CardID, ID", "$cate", category.ID))
            using (SqliteDataReader reader = cmd.ExecuteReader())
            {
                WSBKernel.WSCard card = null;
                while (reader.Read())
                {
                    if (card == null || card.CardID != reader.GetInt32(0))
                    {
                        card = new WSBKernel.WSCard();
                        card.CardID = reader.GetInt32(0);
                        card.Tag = reader.GetString(1);
                        card.Front_Pic = reader.GetString(2);
                        card.Back_Pic = reader.GetString(3);
                        cards.Add(card);
                    }
                    card.Category.Add(new WSBKernel.CateItem(reader.GetInt32(4), reader.GetString(5)));
                }
            }
            return cards;
        }

        /// <summary>
        /// Files the card in the folder alone: its links to other folders go.
        /// </summary>
        public void MoveCard(int dbid, WSBKernel.WSCard card, WSBKernel.CateItem category)
        {
            SqliteConnection conn = m_Connections[dbid];
            Execute(conn, "DELETE FROM CardCategory WHERE CardID = $id", "$id", card.CardID);
            Execute(conn, "INSERT INTO CardCategory (CardID, CateID) VALUES ($id, $cate)", "$id", card.CardID, "$cate", category.ID);
        }

        /// <summary>
        /// Runs sql with its parameters given as name, value pairs.
        /// </summary>
        private static int Execute(SqliteConnection conn, string sql, params object[] nameValues)
        {
            using (SqliteCommand cmd = CreateCommand(conn, sql, nameValues))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        private static SqliteCommand CreateCommand(SqliteConnection conn, string sql, params object[] nameValues)
        {
            SqliteCommand cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            for (int i = 0; i + 1 < nameValues.Length; i += 2)
                cmd.Parameters.AddWithValue((string)nameValues[i], nameValues[i + 1]);
            return cmd;
        }
    }
}
