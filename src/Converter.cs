using System;
using System.IO;

using log4net;
using MySql.Data.MySqlClient;

/// <summary>
/// Reads data files and imports their objects into the database. While an import of a target runs,
/// a temp file named after that target marks it, and a broken-off import leaves the file behind.
/// </summary>
internal sealed class Converter
{
    private static readonly ILog log = LogManager.GetLogger(typeof(Converter));

    private NameTable outlet = new NameTable();

    private NameTable doc = new NameTable();

    private string connectionString;

    private string tempFile;

    /// <summary>
    /// Gets the reports while a file is read; may be null.
    /// </summary>
    public IProgressListener Progress;

    private static string TempFileName(string port, string endpoint, string db, string host)
    {
        return Path.Combine(Path.GetTempPath(), string.Join("_", "mia_conv", host, port, db, endpoint) + ".tmp");
    }

    internal static string ConnectionText(string host, string user, string pass, string db, string port)
    {
        var builder = new MySqlConnectionStringBuilder { Server = host, UserID = user, Password = pass, Database = db };
        if (!string.IsNullOrEmpty(port))
        {
            builder.Port = uint.Parse(port);
        }

        return builder.ConnectionString;
    }

    public static bool temp_files_defined(string port, string endpoint, string db, string host)
    {
        return File.Exists(TempFileName(port, endpoint, db, host));
    }

    /// <summary>
    /// Loads the names from tables outlet and doc and, when lockTarget is set, marks the target
    /// with its temp file. Returns 0, or 3 when the connection or a load fails.
    /// </summary>
    public int loadDataFromSql(bool lockTarget, string host, string user, string pass, string db, string port, string endpoint, bool reserved1, bool reserved2)
    {
        try
        {
            this.connectionString = ConnectionText(host, user, pass, db, port);
            using (var connection = new MySqlConnection(this.connectionString))
            {
                connection.Open();
                this.outlet.Load(connection, "outlet");
                this.doc.Load(connection, "doc");
            }
        }
        catch (Exception ex)
        {
            log.Error(ex);
            return 3;
        }

        if (lockTarget)
        {
            this.tempFile = TempFileName(port, endpoint, db, host);
            File.WriteAllText(this.tempFile, DateTime.Now.ToString());
        }

        return 0;
    }

    /// <summary>
    /// Reads one data file and returns its text; objects gets its top-level objects.
    /// </summary>
    public string readDataFile(string path, out ObjectGroup objects)
    {
        using (var reader = new BinaryReader(File.OpenRead(path)))
        {
            var version = reader.ReadSingle();
            var header = new FileHeader("Header");
            header.ReadValue(reader, version);
            var document = new Document("Document");
            document.ReadValue(reader, version);
            var entries = new EntryTable("Entries");
            entries.ReadValue(reader, version);
            var items = new ItemList("Items");
            items.ReadItems(reader, version, this.Progress);
            var strings = new StringListSection(reader, version);
            var section = new ItemSection(reader, version);
            objects = new ObjectGroup("Objects", this.outlet, this.doc, this.Progress);
            objects.ReadValue(reader, version);
            var text = header.log() + document.log() + entries.log() + items.log() + strings.Describe()
                       + section.Describe() + objects.log();
            Dump.Write(text);
            return text;
        }
    }

    /// <summary>
    /// pairs holds table;file pairs. Each file's top-level objects become rows of its table, then
    /// the target's temp file is removed.
    /// </summary>
    public void loadDataFromFiles(string[] pairs)
    {
        using (var connection = new MySqlConnection(this.connectionString))
        {
            connection.Open();
            for (var i = 0; i + 1 < pairs.Length; i += 2)
            {
                ObjectGroup objects;
                this.readDataFile(pairs[i + 1], out objects);
                foreach (var entry in objects.Objects)
                {
                    var command = new MySqlCommand(
                        "INSERT INTO `" + pairs[i] + "` (o_id, o_kind, o_text) VALUES (@id, @kind, @text)", connection);
                    command.Parameters.AddWithValue("@id", entry.Id.GetValue());
                    command.Parameters.AddWithValue("@kind", entry.Kind.GetValue());
                    command.Parameters.AddWithValue("@text", entry.ObjectText());
                    command.ExecuteNonQuery();
                }

                log.InfoFormat("{0}: {1} rows into {2}", pairs[i + 1], objects.Objects.Count, pairs[i]);
            }
        }

        File.Delete(this.tempFile);
    }

    /// <summary>
    /// Creates the database when it is missing and its tables from the embedded schema.sql.
    /// </summary>
    public static void convertData(string user, string pass, string db, string host)
    {
        string schema;
        using (var reader = new StreamReader(typeof(Converter).Assembly.GetManifestResourceStream("schema.sql")))
        {
            schema = reader.ReadToEnd();
        }

        using (var connection = new MySqlConnection(ConnectionText(host, user, pass, string.Empty, null)))
        {
            connection.Open();
            new MySqlCommand("CREATE DATABASE IF NOT EXISTS `" + db + "`", connection).ExecuteNonQuery();
            connection.ChangeDatabase(db);
            new MySqlCommand(schema, connection).ExecuteNonQuery();
        }

        log.InfoFormat("Database {0} ready", db);
    }
}
