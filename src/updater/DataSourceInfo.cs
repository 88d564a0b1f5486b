using System;

namespace updater
{
    /// <summary>
    /// A database that is behind: its current revision, its name and its connection string.
    /// </summary>
    public class DataSourceInfo
    {
        public Int32 Revision;
        public String Name;
        public String ConnectionString;

        public DataSourceInfo(Int32 revision, String name, String connectionString)
        {
            Revision = revision;
            Name = name;
            ConnectionString = connectionString;
        }
    }
}
