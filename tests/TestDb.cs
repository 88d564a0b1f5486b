using System;
using System.Diagnostics;
using System.IO;
using MySql.Data.MySqlClient;

/// <summary>
/// A fresh database on the test server, dropped at the end, and a folder for the test's files.
/// The server account comes from MIA_DB_HOST, MIA_DB_PORT, MIA_DB_USER and MIA_DB_PASS.
/// </summary>
internal sealed class TestDb : IDisposable
{
    public static readonly string Host = Setting("MIA_DB_HOST", "localhost");
    public static readonly string Port = Setting("MIA_DB_PORT", "3306");
    public static readonly string User = Setting("MIA_DB_USER", "mia_test");
    public static readonly string Pass = Setting("MIA_DB_PASS", "mia_test");

    public readonly string Name = "mia_t" + Guid.NewGuid().ToString("N").Substring(0, 12);
    public readonly string Folder = Path.Combine(Path.GetTempPath(), "mia_conv_tests", Guid.NewGuid().ToString("N"));

    public TestDb()
    {
        Directory.CreateDirectory(Folder);
    }

    private static string Setting(string name, string fallback)
    {
        return Environment.GetEnvironmentVariable(name) ?? fallback;
    }

    /// <summary>The connection text of the command line: host;db;user;pass;port;endpoint.</summary>
    public string Target(string pass = null)
    {
        return string.Join(";", Host, Name, User, pass ?? Pass, Port, "7001");
    }

    public string ConnectionString
    {
        get { return Converter.ConnectionText(Host, User, Pass, Name, Port); }
    }

    public string File(string name)
    {
        return Path.Combine(Folder, name);
    }

    /// <summary>Runs the SQL and returns the first column of the first row.</summary>
    public object Scalar(string sql)
    {
        using (var connection = new MySqlConnection(ConnectionString))
        {
            connection.Open();
            return new MySqlCommand(sql, connection).ExecuteScalar();
        }
    }

    public void Names()
    {
        Scalar("INSERT INTO outlet VALUES (1, 'Outlet One'), (3, 'Outlet Three'); INSERT INTO doc VALUES (2, 'Doc Two'), (4, 'Doc Four')");
    }

    /// <summary>
    /// Runs the built program as a user does, in the test folder (its temp folder too), and
    /// returns its exit code; answer presses Return while it runs, to close its dialogs.
    /// </summary>
    public int Run(bool answer, params string[] args)
    {
        var info = new ProcessStartInfo("mono")
        {
            Arguments = "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mia_conv.exe") + "\" \"" + string.Join("\" \"", args) + "\"",
            WorkingDirectory = Folder,
            UseShellExecute = false,
        };
        info.EnvironmentVariables["TMPDIR"] = Folder;
        info.EnvironmentVariables["PWD"] = Folder;
        using (var process = Process.Start(info))
        {
            for (var waited = 0; !process.WaitForExit(1000); waited++)
            {
                if (waited > 60)
                {
                    process.Kill();
                    throw new TimeoutException(info.Arguments);
                }

                if (answer)
                {
                    Process.Start("xdotool", "key Return").WaitForExit();
                }
            }

            return process.ExitCode;
        }
    }

    public void Dispose()
    {
        using (var connection = new MySqlConnection(Converter.ConnectionText(Host, User, Pass, string.Empty, Port)))
        {
            connection.Open();
            new MySqlCommand("DROP DATABASE IF EXISTS `" + Name + "`", connection).ExecuteNonQuery();
        }

        Directory.Delete(Folder, true);
    }
}
