// Stand-in for Microsoft SQL Server: a small TDS 7.4 server on 127.0.0.1 that the real System.Data.SqlClient connects
// to unchanged. Each database is one SQLite file <data>/<NAME>.db; the T-SQL the program sends is translated to SQLite.
// Usage: dotnet SqlServer.dll [--port 1433] [--data folder] [--seed NAME=file.sql]...
//   --seed recreates database NAME from a T-SQL script (batches separated by GO lines) before listening.
//   SQLSTUB_TRACE=1 in the environment prints every batch and sp_executesql call received.
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStub;

sealed class Database
{
    public string Name, Path;
    public SqliteConnection Conn;
    public readonly object Lock = new();
    long version = -1;
    Dictionary<string, string> types;
    HashSet<string> text;

    // Declared T-SQL type of each column ("table.column" → "nvarchar(50)"), cached until the schema changes.
    public Dictionary<string, string> ColumnTypes()
    {
        using var v = Conn.CreateCommand();
        v.CommandText = "PRAGMA schema_version";
        long ver = (long)v.ExecuteScalar();
        if (ver == version) return types;
        types = new(StringComparer.OrdinalIgnoreCase);
        var isText = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
        using var c = Conn.CreateCommand();
        c.CommandText = "SELECT m.name, p.name, p.type FROM sqlite_master m JOIN pragma_table_info(m.name) p WHERE m.type = 'table'";
        using (var r = c.ExecuteReader())
            while (r.Read())
            {
                types[r.GetString(0) + "." + r.GetString(1)] = r.GetString(2);
                bool t = Conv.FromDecl(r.GetString(2)).Type == CT.NVarChar;
                isText[r.GetString(1)] = isText.TryGetValue(r.GetString(1), out var prev) ? prev && t : t;
            }
        text = isText.Where(kv => kv.Value).Select(kv => kv.Key).ToHashSet(StringComparer.OrdinalIgnoreCase);
        version = ver;
        return types;
    }

    // Column names declared with a character type in every table that has them (for '+' → '||').
    public HashSet<string> TextColumns() { ColumnTypes(); return text; }
}

sealed class Store
{
    readonly string dir;
    readonly Dictionary<string, Database> open = new(StringComparer.OrdinalIgnoreCase);
    public Store(string folder) { dir = folder; Directory.CreateDirectory(dir); }

    static string Valid(string name) =>
        Regex.IsMatch(name ?? "", @"^[\w\-. ]+$") && !name.Contains("..") ? name : throw new SqlError(911, $"Database '{name}' does not exist. Make sure that the name is entered correctly.");

    public IEnumerable<string> Names() =>
        new[] { "master" }.Concat(Directory.GetFiles(dir, "*.db").Select(f => System.IO.Path.GetFileNameWithoutExtension(f)))
            .Distinct(StringComparer.OrdinalIgnoreCase).ToList();

    public Database Get(string name)
    {
        lock (open)
        {
            if (open.TryGetValue(name, out var d)) return d;
            var file = Directory.GetFiles(dir, "*.db").FirstOrDefault(f => System.IO.Path.GetFileNameWithoutExtension(f).Equals(name, StringComparison.OrdinalIgnoreCase));
            if (file == null && !name.Equals("master", StringComparison.OrdinalIgnoreCase)) return null;
            return Open(System.IO.Path.Combine(dir, (file == null ? "master" : System.IO.Path.GetFileNameWithoutExtension(file)) + ".db"));
        }
    }

    public Database Create(string name)
    {
        lock (open)
        {
            if (Get(Valid(name)) is Database d && !d.Name.Equals("master", StringComparison.OrdinalIgnoreCase) || name.Equals("master", StringComparison.OrdinalIgnoreCase))
                throw new SqlError(1801, $"Database '{name}' already exists. Choose a different database name.");
            return Open(System.IO.Path.Combine(dir, name + ".db"));
        }
    }

    public void Delete(string name)
    {
        lock (open)
        {
            if (open.Remove(name, out var d)) { d.Conn.Dispose(); SqliteConnection.ClearAllPools(); }
            File.Delete(System.IO.Path.Combine(dir, Valid(name) + ".db"));
        }
    }

    Database Open(string file)
    {
        string name = System.IO.Path.GetFileNameWithoutExtension(file);
        var c = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = file, Pooling = false, DefaultTimeout = 30 }.ToString());
        c.Open();
        Conv.Register(c, name);
        using (var cmd = c.CreateCommand())
        {
            string n = name.Replace("'", "''");
            const string tables = "FROM sqlite_master m WHERE m.type IN ('table','view') AND m.name NOT LIKE 'sqlite!_%' ESCAPE '!' AND m.name NOT LIKE '!_!_%' ESCAPE '!'";
            // The INFORMATION_SCHEMA views put every table and view under schema dbo and list only
            // primary keys, one constraint per table named PK_ plus the table name. SQL Server
            // reports each object's real schema, and also lists unique, foreign-key and check
            // constraints under their own names.
            cmd.CommandText = $@"
CREATE TEMP VIEW INFORMATION_SCHEMA_TABLES AS SELECT '{n}' AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, m.name COLLATE TSQL AS TABLE_NAME,
  CASE m.type WHEN 'view' THEN 'VIEW' ELSE 'BASE TABLE' END AS TABLE_TYPE {tables};
CREATE TEMP VIEW INFORMATION_SCHEMA_COLUMNS AS SELECT '{n}' AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, m.name COLLATE TSQL AS TABLE_NAME,
  p.name COLLATE TSQL AS COLUMN_NAME, p.cid + 1 AS ORDINAL_POSITION, p.dflt_value AS COLUMN_DEFAULT,
  CASE WHEN p.""notnull"" OR p.type LIKE '%identity%' THEN 'NO' ELSE 'YES' END AS IS_NULLABLE, __typename(p.type) AS DATA_TYPE,
  __typelen(p.type) AS CHARACTER_MAXIMUM_LENGTH {tables.Replace("FROM sqlite_master m", "FROM sqlite_master m JOIN pragma_table_info(m.name) p")};
CREATE TEMP VIEW INFORMATION_SCHEMA_TABLE_CONSTRAINTS AS SELECT '{n}' AS CONSTRAINT_CATALOG, 'dbo' AS CONSTRAINT_SCHEMA,
  'PK_' || m.name AS CONSTRAINT_NAME, '{n}' AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, m.name COLLATE TSQL AS TABLE_NAME,
  'PRIMARY KEY' AS CONSTRAINT_TYPE {tables} AND EXISTS (SELECT 1 FROM pragma_table_info(m.name) p WHERE p.pk > 0);
CREATE TEMP VIEW INFORMATION_SCHEMA_KEY_COLUMN_USAGE AS SELECT '{n}' AS CONSTRAINT_CATALOG, 'dbo' AS CONSTRAINT_SCHEMA,
  'PK_' || m.name AS CONSTRAINT_NAME, '{n}' AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, m.name COLLATE TSQL AS TABLE_NAME,
  p.name COLLATE TSQL AS COLUMN_NAME, p.pk AS ORDINAL_POSITION {tables.Replace("FROM sqlite_master m", "FROM sqlite_master m JOIN pragma_table_info(m.name) p")} AND p.pk > 0;";
            cmd.ExecuteNonQuery();
        }
        var d = new Database { Name = name, Path = file, Conn = c };
        open[name] = d;
        return d;
    }

    // Recreates database NAME from a T-SQL script; returns the number of failed batches (each printed).
    public int Seed(string name, string file)
    {
        Delete(name);
        Create(name);
        var s = new Session { Db = name };
        int errors = 0;
        foreach (var batch in Regex.Split(File.ReadAllText(file), @"^\s*GO\s*;?\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
        {
            if (string.IsNullOrWhiteSpace(batch)) continue;
            foreach (var r in new Engine(this, s).Run(batch, new Dictionary<string, object>()))
            {
                if (r.Error == null) continue;
                errors++;
                var text = batch.Trim();
                Console.Error.WriteLine($"seed {name}: error {r.Error.Number}: {r.Error.Message}\n  in: {(text.Length > 300 ? text[..300] + "..." : text)}");
            }
        }
        return errors;
    }
}

static class Program
{
    static int Main(string[] args)
    {
        int port = 1433;
        string data = "sqlserver-data";
        var seeds = new List<(string, string)>();
        for (int i = 0; i < args.Length; i++)
        {
            string v = i + 1 < args.Length ? args[i + 1] : null;
            switch (args[i])
            {
                case "--port": port = int.Parse(v); i++; break;
                case "--data": data = v; i++; break;
                case "--seed":
                    int eq = v?.IndexOf('=') ?? -1;
                    if (eq <= 0) { Console.Error.WriteLine("--seed needs NAME=file.sql"); return 2; }
                    seeds.Add((v[..eq], v[(eq + 1)..])); i++;
                    break;
                default: Console.Error.WriteLine("usage: SqlServer [--port 1433] [--data folder] [--seed NAME=file.sql]..."); return 2;
            }
        }
        var store = new Store(data);
        foreach (var (name, file) in seeds)
        {
            int e = store.Seed(name, file);
            Console.WriteLine($"seeded {name} from {file}" + (e > 0 ? $" ({e} errors)" : ""));
        }
        // Listens only on the loopback address, so only programs on the same machine can connect,
        // unlike SQL Server, which can take remote connections.
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{port}, data in {Path.GetFullPath(data)}");
        while (true)
        {
            var client = listener.AcceptTcpClient();
            client.NoDelay = true;
            new Thread(() => new TdsSession(client, store).Run()) { IsBackground = true }.Start();
        }
    }
}
