namespace WSBSystem
{
    /// <summary>
    /// An open project: a card database.
    /// </summary>
    public class WSProject
    {
        public WSProject(int dbid)
        {
            DBID = dbid;
        }

        /// <summary>
        /// The handle of the project's database in WCDB.
        /// </summary>
        public int DBID { get; private set; }
    }
}
