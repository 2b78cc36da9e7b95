using System;
using System.IO;
using WSBUtility;

namespace WSBSystem
{
    /// <summary>
    /// The system: the one object that holds the program's shared parts, created once by the
    /// program's start.
    /// </summary>
    public class WSSystem
    {
        private static WSSystem m_System = null;

        private WSGlobalObj m_GlobalObj = new WSGlobalObj();
        private WSEvent m_Event = new WSEvent();
        private WSCommand m_Command = new WSCommand();
        private WCSQLDB.WCDB m_DB = new WCSQLDB.WCDB();
        private WSProject m_CurrProject = null;

        private WSSystem()
        {
        }

        /// <summary>
        /// Creates the system the first time and keeps it; later calls return the same one.
        /// </summary>
        public static WSSystem CreateSystem()
        {
            if (m_System == null)
                m_System = new WSSystem();
            return m_System;
        }

        /// <summary>
        /// The system, or null before the program has created it.
        /// </summary>
        public static WSSystem GetSystem()
        {
            return m_System;
        }

        public WSGlobalObj GetGlobalObj()
        {
            return m_GlobalObj;
        }

        public WSEvent GetEvent()
        {
            return m_Event;
        }

        public WSCommand GetCommand()
        {
            return m_Command;
        }

        public WCSQLDB.WCDB GetDB()
        {
            return m_DB;
        }

        /// <summary>
        /// The open project, or null before one is opened.
        /// </summary>
        public WSProject GetCurrProject()
        {
            return m_CurrProject;
        }

        /// <summary>
        /// Opens the project on a card database file, which is created when missing.
        /// </summary>
        public WSProject OpenProject(string dbFile)
        {
            m_CurrProject = new WSProject(m_DB.OpenDB(dbFile));
            return m_CurrProject;
        }

        /// <summary>
        /// Appends one line, time, level, function and message, to GarvoVio.log in the program's
        /// folder.
        /// </summary>
        public void WriteLog(string function, LOG_LEVEL level, string message)
        {
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss} {1} {2} {3}", DateTime.Now, level, function, message);
            File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GarvoVio.log"), line + Environment.NewLine);
        }
    }
}
