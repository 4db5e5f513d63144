using System.Collections.Generic;
using GameUtility;

/// <summary>
/// The config tables: Load reads resource/config/&lt;name&gt;.json once and keeps it until UnLoadAll.
/// </summary>
public static class TableDatabase
{
    private static readonly Dictionary<string, Table> _tables = new Dictionary<string, Table>();

    public static TableT<T> Load<T>(string name) where T : class
    {
        if (!_tables.TryGetValue(name, out var table))
        {
            table = TableReader.Read<T>(PathUtility.ResourcesPath + "/config/" + name + ".json");
            _tables[name] = table;
        }
        return new TableT<T>(table);
    }

    public static void UnLoadAll()
    {
        _tables.Clear();
    }
}

namespace GameUtility
{
    /// <summary>
    /// Reads a config table: a JSON array of rows whose keys are T's field names. Each row is keyed
    /// by its first field (Id or Level).
    /// </summary>
    public static class TableReader
    {
        public static Table Read<T>(string path) where T : class
        {
            var rows = LitJson.JsonMapper.ToObject<T[]>(System.IO.File.ReadAllText(path));
            var keyField = typeof(T).GetFields()[0];
            var table = new Table();
            table.type = typeof(T);
            foreach (var row in rows)
            {
                table.SetSection(keyField.GetValue(row), row);
            }
            return table;
        }
    }
}
