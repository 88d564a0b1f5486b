/*
 * Entry point that either runs a headless database task or opens the main form. Main installs
 * fatal-error handlers, configures log4net and logs the arguments with the second one masked. It
 * then dispatches on argv[0]: one mode value runs a sync, two others run an import or a
 * conversion, and any other value must be an existing file path. For that file path, the
 * connection and table arguments are checked before the form starts, and with no arguments the
 * form starts with empty settings and a result code of 0.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using log4net;
using log4net.Config;

internal static class Program
{
    private static ILog log;

    private static string UsageText()
    {
        return StringResolver.Resolve(-1133819739);
    }

    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    /// <param name="argv">comandline param.</param>
    [STAThread]
    private static void Main(string[] argv)
    {
        // Both handlers show the error and then end the process with exit code 1, covering
        // exceptions on the UI thread and on other threads.
        AppDomain.CurrentDomain.UnhandledException +=
            OnUnhandledException;
        Application.ThreadException +=
            OnThreadException;

        // Configures log4net from the application's XML configuration, which has to happen before
        // the logger below is obtained and used.
        XmlConfigurator.Configure();
        log = LogManager.GetLogger(StringResolver.Resolve(-1133835486));

        var mode = string.Empty;
        var mysql_host = string.Empty;
        var mysql_db = string.Empty;
        var mysql_user = string.Empty;
        var mysql_pass = string.Empty;
        var mysql_port = string.Empty;
        var endpoint_port = string.Empty;
        var input_filename = string.Empty;
        var selectedTable = string.Empty;
        var res_code = 0;
        Environment.ExitCode = 0;

        // Only the copy is masked. argv[1] holds the connection string, whose fourth part is the
        // password, and the original array still carries it for parsing.
        var logged_argv = (string[])argv.Clone();
        if (logged_argv.Length > 1)
        {
            logged_argv[1] = "***";
        }

        log.Debug(StringResolver.Resolve(-1133819427) + string.Join(StringResolver.Resolve(-1133819486), logged_argv));
        if (argv.Length > 0)
        {
            // A single argument is rejected with exit code 1 before any mode is checked.
            if (argv.Length < 2)
            {
                MessageBox.Show(StringResolver.Resolve(-1133819468));
                Environment.ExitCode = 1;
                return;
            }

            mode = argv[0];

            if (mode == StringResolver.Resolve(-1133819514))
            {
                Environment.ExitCode = RunSync(argv);
                return;
            }

            // Every mode other than sync needs at least three arguments: mode, connection string
            // and table list.
            if (argv.Length < 3)
            {
                MessageBox.Show(UsageText());
                Environment.ExitCode = 1;
                return;
            }

            if (mode == StringResolver.Resolve(-1133819509))
            {
                Environment.ExitCode = RunImport(argv);
                return;
            }

            if (mode == StringResolver.Resolve(-1133819490))
            {
                Environment.ExitCode = RunConvert(argv);
                return;
            }

            // A mode matching none of the known values is treated as a file path, and a path that
            // does not exist ends with exit code 2.
            if (!File.Exists(mode))
            {
                MessageBox.Show(
                    StringResolver.Resolve(-1133819293)
                    + mode
                    + StringResolver.Resolve(-1133834910) + UsageText());
                Environment.ExitCode = 2;
                return;
            }

            var connection_string = argv[1];
            string[] connectionParts;
            try
            {
                // Expects host;db;user;pass with an optional port;endpointPort pair. Fewer than
                // four parts throws IndexOutOfRangeException, and exactly five parts throws at
                // index 5; both cases land in the catch and exit with code 1.
                connectionParts = connection_string.Split(';');
                mysql_host = connectionParts[0];
                mysql_db = connectionParts[1];
                mysql_user = connectionParts[2];
                mysql_pass = connectionParts[3];
                if (connectionParts.Length > 4)
                {
                    mysql_port = connectionParts[4];
                    endpoint_port = connectionParts[5];
                }
            }
            catch (Exception x)
            {
                log.Error(x);
                var str = StringResolver.Resolve(-1133819322) + x + StringResolver.Resolve(-1133819317) + x.Message
                          + StringResolver.Resolve(-1133834910) + UsageText();
                MessageBox.Show(str);
                Environment.ExitCode = 1;
                return;
            }

            selectedTable = argv[2];
            // The table list must split into an even number of parts, at least two: "a;b" passes,
            // "a" exits with 4 and "a;b;c" exits with 5.
            var tablePairs = selectedTable.Split(';');
            if (tablePairs.Length < 2)
            {
                MessageBox.Show(StringResolver.Resolve(-1133819309) + UsageText());
                Environment.ExitCode = 4;
                return;
            }

            if (tablePairs.Length % 2 != 0)
            {
                MessageBox.Show(StringResolver.Resolve(-1133819339) + UsageText());
                Environment.ExitCode = 5;
                return;
            }

            if (argv.Length > 3)
            {
                input_filename = argv[3];
            }

            // The result code defaults to 1 and becomes 2 only when a fifth argument equals the
            // resolved marker; it stays 0 when no arguments were given at all.
            res_code = 1;
            if (argv.Length > 4 && argv[4] == StringResolver.Resolve(-1133819373))
            {
                res_code = 2;
            }
        }

        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);

        Application.Run(
            new MainForm(
                res_code,
                mode,
                mysql_host,
                mysql_db,
                mysql_user,
                mysql_pass,
                mysql_port,
                endpoint_port,
                selectedTable,
                input_filename));
    }

    private static int RunSync(string[] argv)
    {
        var connection_string = argv[1];
        // The split and the indexing sit outside the try. A string with fewer than four parts
        // therefore throws out of RunSync and reaches the unhandled-exception handler, which shows
        // the dialog and exits with 1.
        var connectionParts = connection_string.Split(';');
        var mysql_host = connectionParts[0];
        var mysql_db = connectionParts[1];
        var mysql_user = connectionParts[2];
        var mysql_pass = connectionParts[3];

        try
        {
            RecordSynchronizer.RunSyncWithConnection(mysql_host, mysql_user, mysql_pass, mysql_db);
        }
        catch (Exception x)
        {
            log.Error(x);
            return 1;
        }

        return 0;
    }

    private static int RunImport(string[] argv)
    {
        var connection_string = argv[1];
        // All six parts are required here, including the ports at indexes 4 and 5, which are
        // optional in the form path.
        var connectionParts = connection_string.Split(';');
        var mysql_host = connectionParts[0];
        var mysql_db = connectionParts[1];
        var mysql_user = connectionParts[2];
        var mysql_pass = connectionParts[3];
        var mysql_port = connectionParts[4];
        var endpoint_port = connectionParts[5];
        // Applies the same table-list rules and exit codes 4 and 5 as the form path.
        var tablePairs = argv[2].Split(';');
        if (tablePairs.Length < 2)
        {
            return 4;
        }

        if (tablePairs.Length % 2 != 0)
        {
            return 5;
        }

        // Returns exit code 6 when Converter.temp_files_defined returns true, checked before any
        // converter is created.
        if (Converter.temp_files_defined(mysql_port, endpoint_port, mysql_db, mysql_host))
        {
            return 6;
        }

        var converter = new Converter();
        try
        {
            var retcode = converter.loadDataFromSql(
                true,
                mysql_host,
                mysql_user,
                mysql_pass,
                mysql_db,
                mysql_port,
                endpoint_port,
                false,
                false);
            // A nonzero result from the SQL load becomes the process exit code, and the file load
            // is skipped.
            if (retcode != 0)
            {
                return retcode;
            }

            converter.loadDataFromFiles(tablePairs);
        }
        catch (Exception ex)
        {
            log.Error(ex);
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Reads the user and password from parts 2 and 3, so the string needs 4 parts.
    /// </summary>
    private static int RunConvert(string[] argv)
    {
        var connection_string = argv[1];
        var connectionParts = connection_string.Split(';');
        var mysql_host = connectionParts[0];
        var mysql_db = connectionParts[1];
        var mysql_user = connectionParts[2];
        var mysql_pass = connectionParts[3];
        try
        {
            // Arguments go in user, password, database, host order, which differs from their order
            // in the connection string.
            Converter.convertData(mysql_user, mysql_pass, mysql_db, mysql_host);
        }
        catch (Exception x)
        {
            log.Error(x);
            return 1;
        }

        return 0;
    }

    private static void ShowFatal(Exception ex)
    {
        log.Fatal(ex);
        var message = StringResolver.Resolve(-1133819161) + ex.Message;
        // When the exception's Source equals the resolved value, the generic prefix-plus-message
        // text is replaced by a fixed message.
        if (ex.Source == StringResolver.Resolve(-1133819258))
        {
            message = StringResolver.Resolve(-1133819241);
        }

        MessageBox.Show(message, StringResolver.Resolve(-1133819120), MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    private static void OnThreadException(
        object sender,
        ThreadExceptionEventArgs e)
    {
        try
        {
            ShowFatal(e.Exception);
        }
        finally
        {
            // Exits with code 1 after a fatal error, also when showing the dialog throws.
            Environment.Exit(1);
        }
    }

    private static void OnUnhandledException(
        object sender,
        UnhandledExceptionEventArgs e)
    {
        try
        {
            // Casts ExceptionObject to Exception; the finally block still exits with code 1 if the
            // cast or the dialog throws.
            ShowFatal((Exception)e.ExceptionObject);
        }
        finally
        {
            Environment.Exit(1);
        }
    }
}
