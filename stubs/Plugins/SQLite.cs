// Stand-in for the SQLite kit the game uses (SQLiteDB, SQLiteQuery), working through
// Microsoft.Data.Sqlite. The empty namespace below exists for LanguageManager's using.
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace Mono.Data.SqliteClient
{
    /// <summary>Only makes the namespace that LanguageManager imports exist.</summary>
    public static class SqliteClientNamespace
    {
    }
}

public class SQLiteDB
{
    internal SqliteConnection connection;

    /// <summary>Opens an existing database file for reading and writing.</summary>
    public void Open(string path)
    {
        if (!File.Exists(path))
            throw new FileNotFoundException("No database at " + path, path);
        var builder = new SqliteConnectionStringBuilder { DataSource = path, Mode = SqliteOpenMode.ReadWrite, Pooling = false };
        connection = new SqliteConnection(builder.ToString());
        connection.Open();
    }

    public void Close()
    {
        connection.Dispose();
    }
}

public class SQLiteQuery
{
    readonly SqliteCommand command;
    SqliteDataReader reader;
    bool hasRow;

    /// <summary>Prepares the statement; each '?' (none sit inside the game's string literals)
    /// becomes a parameter, bound in order by Bind.</summary>
    public SQLiteQuery(SQLiteDB db, string sql)
    {
        int count = 0;
        command = db.connection.CreateCommand();
        command.CommandText = Regex.Replace(sql, @"\?", match => "@p" + ++count);
        command.Prepare();
    }

    public void Bind(int value)
    {
        command.Parameters.AddWithValue("@p" + (command.Parameters.Count + 1), value);
    }

    public void Bind(string value)
    {
        command.Parameters.AddWithValue("@p" + (command.Parameters.Count + 1), value);
    }

    /// <summary>Runs the statement on the first call; true while a row is available.</summary>
    public bool Step()
    {
        if (reader == null)
            reader = command.ExecuteReader();
        hasRow = reader.Read();
        return hasRow;
    }

    public string GetString(string column)
    {
        if (!hasRow)
            return null;
        int i = reader.GetOrdinal(column);
        return reader.IsDBNull(i) ? null : reader.GetString(i);
    }

    public int GetInteger(string column)
    {
        if (!hasRow)
            return 0;
        int i = reader.GetOrdinal(column);
        return reader.IsDBNull(i) ? 0 : reader.GetInt32(i);
    }

    public void Release()
    {
        if (reader != null)
            reader.Dispose();
        command.Dispose();
    }
}
