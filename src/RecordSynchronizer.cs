using log4net;
using MySql.Data.MySqlClient;

/// <summary>
/// The sync mode: loads the schedule entries over one connection. Its query is a hidden string,
/// so no sync rule and no write-back are made here.
/// </summary>
internal static class RecordSynchronizer
{
    private static readonly ILog log = LogManager.GetLogger(typeof(RecordSynchronizer));

    public static void RunSyncWithConnection(string host, string user, string pass, string db)
    {
        using (var connection = new MySqlConnection(Converter.ConnectionText(host, user, pass, db, null)))
        {
            connection.Open();
            var entries = new EntryCollection();
            entries.LoadEntries(new MySqlCommand { Connection = connection });
            connection.Close();
        }
    }

    public static void LogMessage(string message)
    {
        log.Info(message);
    }

    public static void LogFormat(string format, params object[] args)
    {
        log.InfoFormat(format, args);
    }
}
