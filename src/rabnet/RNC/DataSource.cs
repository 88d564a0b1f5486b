using System;

namespace rabnet.RNC
{
    /// <summary>
    /// One database: its name and its connection string.
    /// </summary>
    public class DataSource
    {
        public String Name;
        public String Params;

        public DataSource(String name, String connectionString)
        {
            Name = name;
            Params = connectionString;
        }
    }
}
