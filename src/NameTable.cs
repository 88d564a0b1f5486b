using System.Collections.Generic;

using MySql.Data.MySqlClient;

/// <summary>
/// The rows (id, name) of one database table, looked up by id.
/// </summary>
internal sealed class NameTable : Dictionary<ushort, string>
{
    public void Load(MySqlConnection connection, string table)
    {
        this.Clear();
        using (var command = new MySqlCommand("SELECT id, name FROM `" + table + "`", connection))
        using (var reader = command.ExecuteReader())
        {
            while (reader.Read())
            {
                this[(ushort)reader.GetInt32(0)] = reader.GetString(1);
            }
        }
    }

    /// <summary>
    /// The name of that id, or "" when there is none.
    /// </summary>
    public string GetName(ushort key)
    {
        string name;
        return this.TryGetValue(key, out name) ? name : string.Empty;
    }
}
