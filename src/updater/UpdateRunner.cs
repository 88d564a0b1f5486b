/*
 * Execute returns at once, and Run walks the sources on a background thread, so every event is
 * raised on that thread and handlers that touch controls must marshal back. SourceDone is raised
 * once, after the last source, whether or not any source failed.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using log4net;
using MySql.Data.MySqlClient;

namespace updater
{
    /// <summary>
    /// Applies the update scripts on its own thread. Each source gets every script above its
    /// revision in order, each recorded in schema_revision; an error ends that source.
    /// </summary>
    public class UpdateRunner
    {
        ILog log = LogManager.GetLogger(typeof(UpdateRunner));

        List<DataSourceInfo> sources;
        Int32 lastRev;
        Dictionary<Int32, String> scripts;

        public event ErrorHandler ExecutorError;
        public event ProgressHandler UpdateProgress;
        public event CompletedHandler SourceDone;

        public UpdateRunner(List<DataSourceInfo> sources, Int32 lastRev, Dictionary<Int32, String> scripts)
        {
            this.sources = sources;
            this.lastRev = lastRev;
            this.scripts = scripts;
        }

        public void Execute()
        {
            // A background thread does not keep the process alive once the foreground threads end.
            new Thread(Run) { IsBackground = true }.Start();
        }

        private void Run()
        {
            foreach (DataSourceInfo source in sources)
            {
                try
                {
                    using (MySqlConnection conn = new MySqlConnection(source.ConnectionString))
                    {
                        conn.Open();
                        // A source at revision 3 with lastRev 5 runs scripts 4 and 5; a source
                        // already at lastRev runs none.
                        for (Int32 rev = source.Revision + 1; rev <= lastRev; rev++)
                        {
                            // A revision absent from scripts throws here and, like a failing
                            // script, ends only this source; the revisions before it stay applied
                            // and recorded.
                            Int32 rows = new MySqlCommand(scripts[rev], conn).ExecuteNonQuery();
                            UpdateProgress?.Invoke(source.Name, rev, rows);
                            MySqlCommand record = new MySqlCommand("INSERT INTO schema_revision (revision) VALUES (@revision)", conn);
                            record.Parameters.AddWithValue("@revision", rev);
                            record.ExecuteNonQuery();
                        }
                    }
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                    ExecutorError?.Invoke(source.Name, ex);
                }
            }

            SourceDone?.Invoke();
        }
    }
}
