namespace WCSQLDB
{
    /// <summary>
    /// The two folders every card database has: the root and the recycle bin.
    /// </summary>
    public static class WCSpecCategory
    {
        public const int ROOT_ID = 1;
        public const int RECYCLE_ID = 2;

        public static bool IsRoot(int id)
        {
            return id == ROOT_ID;
        }

        public static bool IsRecycle(int id)
        {
            return id == RECYCLE_ID;
        }
    }
}
