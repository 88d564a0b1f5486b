/*
 * Holds one shared list of databases, filled from the application config's connection strings;
 * callers get it from GetInstance and must call LoadDataSources before reading DataSources.
 */
using System.Collections.Generic;
using System.Configuration;

namespace rabnet.RNC
{
    /// <summary>
    /// The databases to keep up to date: the config file's connection strings of provider
    /// MySql.Data.MySqlClient.
    /// </summary>
    public class DataSourceRegistry
    {
        private static readonly DataSourceRegistry instance = new DataSourceRegistry();

        public List<DataSource> DataSources = new List<DataSource>();

        public static DataSourceRegistry GetInstance()
        {
            return instance;
        }

        public void LoadDataSources()
        {
            // Clearing first lets a reload replace the list instead of adding duplicates.
            DataSources.Clear();
            foreach (ConnectionStringSettings settings in ConfigurationManager.ConnectionStrings)
            {
                if (settings.ProviderName == "MySql.Data.MySqlClient")
                {
                    DataSources.Add(new DataSource(settings.Name, settings.ConnectionString));
                }
            }
        }
    }
}
