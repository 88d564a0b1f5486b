/*
 * Fills the list with schedule entries from a MySQL query on the caller's command, one
 * ScheduleEntry per row, logging a message before the query and the entry count after it.
 */
using System.Collections.Generic;

using MySql.Data.MySqlClient;

internal sealed class EntryCollection : List<ScheduleEntry>
{
    public EntryCollection()
    {
    }

    /// <summary>
    /// Uses the caller's command object and overwrites its CommandText. The reader is closed before
    /// returning, also after an exception during reading, so the connection can be reused.
    /// </summary>
    internal void LoadEntries(MySqlCommand oCmd)
    {
        RecordSynchronizer.LogMessage(StringResolver.Resolve(-1133818881));
        oCmd.CommandText = string.Format(
            StringResolver.Resolve(-1133818936));
        var oMySqlDataReader = oCmd.ExecuteReader();
        try
        {
            while (oMySqlDataReader.Read())
            {
                // Columns are read by name and passed in constructor order: id, start slot, end
                // slot, start date, end date, type text, priority. Rows are appended after any
                // existing items because nothing clears the list first.
                this.Add(
                    new ScheduleEntry(
                        oMySqlDataReader.GetInt32(StringResolver.Resolve(-1133820924)),
                        oMySqlDataReader.GetInt32(StringResolver.Resolve(-1133820913)),
                        oMySqlDataReader.GetInt32(StringResolver.Resolve(-1133820899)),
                        oMySqlDataReader.GetDateTime(StringResolver.Resolve(-1133820691)),
                        oMySqlDataReader.GetDateTime(StringResolver.Resolve(-1133820686)),
                        oMySqlDataReader.GetString(StringResolver.Resolve(-1133820733)),
                        oMySqlDataReader.GetInt32(StringResolver.Resolve(-1133820719))));
            }
        }
        finally
        {
            oMySqlDataReader.Close();
        }

        // The logged count covers the whole list, including entries that were present before this
        // call.
        var str = StringResolver.Resolve(-1133820766);
        object[] i = { this.Count };
        RecordSynchronizer.LogFormat(str, i);
    }
}
