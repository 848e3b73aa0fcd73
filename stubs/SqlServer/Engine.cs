// Stand-in for Microsoft SQL Server: runs a T-SQL batch against the SQLite file of the session's database
// (statements, IF/ELSE blocks, DDL emulation: CREATE/ALTER/DROP TABLE, SELECT INTO, identity columns, primary keys).
using System.Data;
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStub;

sealed class Session
{
    public string Db, LoginDb;
    public bool FmtOnly, Browse, NoCount;
    public void Reset() { FmtOnly = Browse = NoCount = false; Db = LoginDb; }
}

sealed class SqlError : Exception
{
    public readonly int Number; public readonly byte Class;
    public SqlError(int number, string message, byte cls = 16) : base(message) { Number = number; Class = cls; }
}

enum CT { Int, Bit, Float, Decimal, DateTime, NVarChar, Binary }

sealed class Col
{
    public string Name, BaseTable, BaseColumn;
    public CT Type; public int Len; public byte Prec, Scale;
    public bool Identity, Key, NotNull;
}

sealed class Result
{
    public List<Col> Cols; public List<object[]> Rows;
    public ushort CurCmd; public long Count = -1;
    public SqlError Error; public string NewDb; public bool Browse;
}

sealed class ColDef
{
    public string Name, Type, Default;
    public bool NotNull, Identity, Unique;
}

partial class Engine
{
    readonly Store store;
    readonly Session s;
    Database db;
    Dictionary<string, object> pars;
    readonly List<Database> attach = new();
    static readonly HashSet<int> StatementLevel = new() { 515, 547, 2601, 2627, 8152 };

    public Engine(Store st, Session se) { store = st; s = se; }

    public List<Result> Run(string sql, Dictionary<string, object> p)
    {
        pars = p;
        var res = new List<Result>();
        db = store.Get(s.Db) ?? store.Get("master");
        List<Node> nodes;
        try { nodes = new Parser(Tsql.Lex(sql)).Block(false); }
        catch (Exception e) { res.Add(new Result { Error = e as SqlError ?? new SqlError(102, "Incorrect syntax: " + e.Message) }); return res; }
        foreach (var n in nodes)
        {
            try { lock (db.Lock) Exec(n, res); }
            catch (Exception e)
            {
                var err = e as SqlError ?? new SqlError(50000, "Statement not supported by this server: " + e.Message);
                res.Add(new Result { Error = err });
                if (!StatementLevel.Contains(err.Number)) break;
            }
        }
        return res;
    }

    void Exec(Node n, List<Result> res)
    {
        switch (n)
        {
            case BlockNode b: foreach (var x in b.Body) Exec(x, res); break;
            case IfNode f:
                attach.Clear();
                if (Convert.ToInt64(Scalar("SELECT CASE WHEN " + Translate(f.Cond) + " THEN 1 ELSE 0 END")) == 1) Exec(f.Then, res);
                else if (f.Else != null) Exec(f.Else, res);
                break;
            case StmtNode st: var r = Stmt(st.T); if (r != null) res.Add(r); break;
        }
    }

    Result Stmt(List<Tok> t)
    {
        attach.Clear();
        if (t[0].K != TK.Word) throw new SqlError(102, $"Incorrect syntax near '{t[0].V}'.");
        string k = t[0].V.ToUpperInvariant();
        bool Has(int i, string w) => i < t.Count && t[i].Is(w);
        switch (k)
        {
            case "SET":
                // Only three SET options are kept, and only in the form SET name ON/OFF; any other
                // option, such as ANSI_NULLS or a SET with a longer value, is accepted and
                // ignored, where SQL Server would apply it.
                if (t.Count > 1 && t[1].K == TK.Param) throw new SqlError(137, $"Must declare the scalar variable \"{t[1].V}\".");
                if (t.Count == 3)
                {
                    bool on = t[2].Is("ON");
                    if (t[1].Is("FMTONLY")) s.FmtOnly = on;
                    else if (t[1].Is("NO_BROWSETABLE")) s.Browse = on;
                    else if (t[1].Is("NOCOUNT")) s.NoCount = on;
                }
                return null;
            // These statements do nothing here: ROLLBACK undoes no earlier change, BEGIN opens no
            // transaction and PRINT sends no message, unlike SQL Server; GO is taken as a
            // statement rather than a batch separator.
            case "GO": case "PRINT": case "COMMIT": case "ROLLBACK": case "BEGIN":
                return null;
            case "USE":
                {
                    int i = 1;
                    string name = Tsql.ObjName(t, ref i);
                    var d = store.Get(name) ?? throw new SqlError(911, $"Database '{name}' does not exist. Make sure that the name is entered correctly.");
                    db = d; s.Db = d.Name;
                    return new Result { NewDb = d.Name };
                }
            case "CREATE":
                if (Has(1, "TABLE")) return CreateTable(t);
                if (Has(1, "DATABASE")) { int i = 2; store.Create(Tsql.ObjName(t, ref i)); return Done(); }
                if (t.FindIndex(x => x.Is("INDEX")) is int ix && ix > 0 && ix <= 3) return CreateIndex(t, ix);
                if (Has(1, "VIEW")) return Query(Translate(t), 0);
                break;
            case "ALTER":
                if (Has(1, "TABLE")) return AlterTable(t);
                break;
            case "DROP": return Drop(t);
            case "TRUNCATE":
                if (Has(1, "TABLE")) { int i = 2; return Query("DELETE FROM " + Tsql.Q(Tsql.ObjName(t, ref i)), 0); }
                break;
            case "EXEC": case "EXECUTE":
                // Every EXEC fails with 2812, system procedures included, where SQL Server would
                // run any procedure that exists.
                throw new SqlError(2812, $"Could not find stored procedure '{(t.Count > 1 ? t[1].V : "")}'.");
            case "SELECT":
                {
                    int into = Tsql.Find(t, 1, t.Count, x => x.Is("INTO"));
                    return into > 0 ? SelectInto(t, into) : Query(Translate(t), 0xC1);
                }
            case "WITH": return Query(Translate(t), 0xC1);
            case "INSERT": return Query(Translate(t), 0xC3);
            case "DELETE": return Query(Translate(t), 0xC4);
            case "UPDATE": return Query(Translate(t), 0xC5);
            case "DECLARE": case "WHILE": case "RETURN": case "MERGE":
                // Variables, loops, RETURN and MERGE are refused, so a batch can use @names only
                // as parameters passed in by the caller, unlike SQL Server, which runs them.
                throw new SqlError(50000, $"'{t[0].V}' is not supported by this server.");
        }
        throw new SqlError(102, $"Incorrect syntax near '{t[0].V}'.");
    }

    static Result Done() => new() { Count = -1 };

    // Runs one SQLite statement; a statement returning columns becomes a result set.
    Result Query(string sql, ushort cmd)
    {
        // Under SET FMTONLY ON, statements other than SELECT and WITH return no result at all, and
        // SELECT returns columns without rows.
        if (s.FmtOnly && cmd != 0xC1) return null;
        return Sql(c =>
        {
            using var r = c.ExecuteReader();
            if (r.FieldCount == 0) return new Result { CurCmd = cmd, Count = cmd >= 0xC3 ? r.RecordsAffected : -1 };
            var schema = r.GetSchemaTable();
            var rows = new List<object[]>();
            if (!s.FmtOnly)
                while (r.Read()) { var row = new object[r.FieldCount]; r.GetValues(row); rows.Add(row); }
            var cols = new List<Col>();
            var types = db.ColumnTypes();
            for (int i = 0; i < r.FieldCount; i++)
            {
                var sr = schema.Rows[i];
                string decl = sr["DataTypeName"] as string;
                if (decl is "INTEGER" or "REAL" or "TEXT" or "BLOB") decl = null;
                if (sr["BaseCatalogName"] as string == "main" && types.TryGetValue(sr["BaseTableName"] + "." + sr["BaseColumnName"], out var full)) decl = full;
                var col = Conv.Infer(decl, rows, i);
                col.Name = r.GetName(i);
                col.BaseTable = sr["BaseTableName"] as string is { Length: > 0 } bt && !bt.StartsWith("INFORMATION_SCHEMA_") ? bt : null;
                col.BaseColumn = col.BaseTable == null ? null : sr["BaseColumnName"] as string;
                col.Key = col.BaseTable != null && sr["IsKey"] is true;
                col.NotNull = col.Key || col.Identity || sr["AllowDBNull"] is false;
                cols.Add(col);
            }
            return new Result { Cols = cols, Rows = rows, CurCmd = 0xC1, Count = rows.Count, Browse = s.Browse };
        }, sql);
    }

    object Scalar(string sql) => Sql(c => c.ExecuteScalar(), sql);

    int X(string sql) => Sql(c => c.ExecuteNonQuery(), sql);

    T Sql<T>(Func<SqliteCommand, T> f, string sql)
    {
        var attached = new List<Database>();
        try
        {
            foreach (var a in attach)
            {
                using var ac = db.Conn.CreateCommand();
                ac.CommandText = $"ATTACH DATABASE @f AS {Tsql.Q(a.Name)}";
                ac.Parameters.AddWithValue("@f", a.Path);
                ac.ExecuteNonQuery();
                attached.Add(a);
            }
            using var c = db.Conn.CreateCommand();
            c.CommandText = sql;
            foreach (var kv in pars) c.Parameters.AddWithValue(kv.Key, Conv.ToSqlite(kv.Value));
            return f(c);
        }
        catch (SqliteException e) { throw Map(e); }
        catch (InvalidOperationException e) when (e.Message.Contains("Must add values"))
        {
            throw new SqlError(137, $"Must declare the scalar variable \"{Regex.Match(e.Message, "@\\w+").Value}\".");
        }
        finally
        {
            foreach (var a in attached)
            {
                using var dc = db.Conn.CreateCommand();
                dc.CommandText = $"DETACH DATABASE {Tsql.Q(a.Name)}";
                dc.ExecuteNonQuery();
            }
        }
    }

    SqlError Map(SqliteException e)
    {
        var m = Regex.Match(e.Message, "'(.*)'\\.?$", RegexOptions.Singleline) is { Success: true } mm ? mm.Groups[1].Value : e.Message;
        Match g;
        if ((g = Regex.Match(m, @"no such table: (?:\w+\.)?(\S+)")).Success) return new SqlError(208, $"Invalid object name '{g.Groups[1].Value}'.");
        if ((g = Regex.Match(m, @"no such column: (\S+)")).Success) return new SqlError(207, $"Invalid column name '{g.Groups[1].Value.Split('.')[^1]}'.");
        if ((g = Regex.Match(m, "near \"(.*)\": syntax error")).Success) return new SqlError(102, $"Incorrect syntax near '{g.Groups[1].Value}'.");
        if (m.Contains("syntax error") || m.Contains("incomplete input")) return new SqlError(102, "Incorrect syntax near the end of the statement.");
        if ((g = Regex.Match(m, @"(?:UNIQUE|PRIMARY KEY) constraint failed: (\w+)")).Success)
            return new SqlError(2627, $"Violation of PRIMARY KEY constraint 'PK_{g.Groups[1].Value}'. Cannot insert duplicate key in object 'dbo.{g.Groups[1].Value}'.", 14);
        if ((g = Regex.Match(m, @"NOT NULL constraint failed: (\w+)\.(\w+)")).Success)
            return new SqlError(515, $"Cannot insert the value NULL into column '{g.Groups[2].Value}', table '{db.Name}.dbo.{g.Groups[1].Value}'; column does not allow nulls. The statement has been terminated.");
        if ((g = Regex.Match(m, @"(?:table|index) ""?(\S+?)""? already exists")).Success) return new SqlError(2714, $"There is already an object named '{g.Groups[1].Value}' in the database.");
        if ((g = Regex.Match(m, @"ambiguous column name: (\S+)")).Success) return new SqlError(209, $"Ambiguous column name '{g.Groups[1].Value}'.");
        if ((g = Regex.Match(m, @"no such function: (\S+)")).Success) return new SqlError(195, $"'{g.Groups[1].Value}' is not a recognized built-in function name.");
        if (m.StartsWith("Conversion failed")) return new SqlError(m.Contains("date") ? 241 : 245, m);
        if (m.StartsWith("Error converting")) return new SqlError(8114, m);
        return new SqlError(50000, m);
    }

    // ---- DDL ----

    bool TableExists(string name) => Convert.ToInt64(Sql(c => { c.CommandText = "SELECT count(*) FROM sqlite_master WHERE type IN ('table','view') AND name = @__n COLLATE NOCASE"; c.Parameters.AddWithValue("@__n", name); return c.ExecuteScalar(); }, "")) > 0;

    (List<ColDef> cols, List<string> pk, string name) TableCols(string name)
    {
        return Sql(c =>
        {
            c.CommandText = "SELECT m.name, p.name, p.type, p.\"notnull\", p.dflt_value, p.pk FROM sqlite_master m JOIN pragma_table_info(m.name) p WHERE m.type = 'table' AND m.name = @__n COLLATE NOCASE ORDER BY p.cid";
            c.Parameters.AddWithValue("@__n", name);
            var cols = new List<ColDef>();
            var pk = new SortedDictionary<long, string>();
            string real = null;
            using var r = c.ExecuteReader();
            while (r.Read())
            {
                real = r.GetString(0);
                var type = r.GetString(2);
                cols.Add(new ColDef { Name = r.GetString(1), Type = type, NotNull = r.GetInt64(3) != 0, Default = r.IsDBNull(4) ? null : r.GetString(4), Identity = type.Contains("identity") });
                if (r.GetInt64(5) > 0) pk[r.GetInt64(5)] = r.GetString(1);
            }
            if (real == null) throw new SqlError(4902, $"Cannot find the object \"{name}\" because it does not exist or you do not have permissions.");
            return (cols, pk.Values.ToList(), real);
        }, "");
    }

    static string ColSql(ColDef c) =>
        Tsql.Q(c.Name) + " " + c.Type + (c.NotNull && !c.Identity ? " NOT NULL" : "") + (c.Default != null ? " DEFAULT (" + c.Default + ")" : "")
        + (Conv.FromDecl(c.Type).Type == CT.NVarChar ? " COLLATE TSQL" : "");

    static string BuildCreate(string name, List<ColDef> cols, List<string> pk) =>
        $"CREATE TABLE {Tsql.Q(name)} ({string.Join(", ", cols.Select(ColSql))}{(pk.Count > 0 ? ", PRIMARY KEY (" + string.Join(", ", pk.Select(Tsql.Q)) + ")" : "")})";

    // Triggers that emulate IDENTITY columns and keep datetime values in one text form ("yyyy-MM-dd HH:mm:ss").
    void Triggers(string name)
    {
        DropTriggers(name);
        var cols = TableCols(name).cols;
        string tn = Tsql.Q(name);
        foreach (var c in cols.Where(c => c.Identity))
        {
            string cn = Tsql.Q(c.Name);
            // Each new value is one more than the current maximum, so a seed and increment given
            // in IDENTITY(...) are ignored and a deleted top value is handed out again, where SQL
            // Server keeps counting from its seed.
            X($"CREATE TRIGGER {Tsql.Q("__identity_" + name + "_" + c.Name)} AFTER INSERT ON {tn} FOR EACH ROW WHEN NEW.{cn} IS NULL " +
              $"BEGIN UPDATE {tn} SET {cn} = (SELECT ifnull(max({cn}), 0) + 1 FROM {tn}) WHERE rowid = NEW.rowid; END");
        }
        var dts = cols.Where(c => Conv.FromDecl(c.Type).Type == CT.DateTime).ToList();
        if (dts.Count == 0) return;
        string set = string.Join(", ", dts.Select(c => $"{Tsql.Q(c.Name)} = __dtnorm(NEW.{Tsql.Q(c.Name)}, '{c.Type}')"));
        X($"CREATE TRIGGER {Tsql.Q("__dt_i_" + name)} AFTER INSERT ON {tn} FOR EACH ROW BEGIN UPDATE {tn} SET {set} WHERE rowid = NEW.rowid; END");
        X($"CREATE TRIGGER {Tsql.Q("__dt_u_" + name)} AFTER UPDATE OF {string.Join(", ", dts.Select(c => Tsql.Q(c.Name)))} ON {tn} FOR EACH ROW BEGIN UPDATE {tn} SET {set} WHERE rowid = NEW.rowid; END");
    }

    void DropTriggers(string name)
    {
        var names = Sql(c =>
        {
            c.CommandText = "SELECT name FROM sqlite_master WHERE type = 'trigger' AND name LIKE '!_!_%' ESCAPE '!' AND tbl_name = @__n COLLATE NOCASE";
            c.Parameters.AddWithValue("@__n", name);
            using var r = c.ExecuteReader();
            var l = new List<string>();
            while (r.Read()) l.Add(r.GetString(0));
            return l;
        }, "");
        foreach (var n in names) X($"DROP TRIGGER {Tsql.Q(n)}");
    }

    static List<string> KeyCols(List<Tok> it, int from)
    {
        int lp = it.FindIndex(from, x => x.K == TK.LP);
        if (lp < 0) throw new SqlError(102, "Incorrect syntax near 'KEY'.");
        int rp = Tsql.Match(it, lp);
        return Tsql.SplitTop(it, lp + 1, rp).Select(x => x[0].V).ToList();
    }

    ColDef ParseColDef(List<Tok> it, List<string> pk)
    {
        var c = new ColDef { Name = it[0].V };
        int p = 1;
        c.Type = Tsql.TypeName(it, ref p);
        while (p < it.Count)
        {
            var x = it[p];
            // The seed and increment in parentheses are skipped unread.
            if (x.Is("IDENTITY")) { c.Identity = true; p++; if (p < it.Count && it[p].K == TK.LP) p = Tsql.Match(it, p) + 1; }
            else if (x.Is("NOT") && p + 1 < it.Count && it[p + 1].Is("NULL")) { c.NotNull = true; p += 2; }
            else if (x.Is("NULL") || x.Is("CLUSTERED") || x.Is("NONCLUSTERED") || x.Is("ROWGUIDCOL") || x.Is("SPARSE") || x.Is("ASC") || x.Is("DESC")) p++;
            else if (x.Is("CONSTRAINT") || x.Is("COLLATE") || x.Is("ON")) p += 2;
            else if (x.Is("PRIMARY")) { pk.Add(c.Name); p += 2; }
            else if (x.Is("UNIQUE")) { c.Unique = true; p++; }
            else if (x.Is("DEFAULT"))
            {
                int s0 = ++p;
                if (p < it.Count && it[p].K == TK.LP) p = Tsql.Match(it, p) + 1;
                else { if (p < it.Count && it[p].V == "-") p++; p++; if (p < it.Count && it[p].K == TK.LP) p = Tsql.Match(it, p) + 1; }
                c.Default = Translate(it.GetRange(s0, Math.Min(p, it.Count) - s0));
            }
            else if (x.Is("CHECK") || x.Is("WITH")) { p++; if (p < it.Count && it[p].K == TK.LP) p = Tsql.Match(it, p) + 1; }
            else if (x.Is("REFERENCES") || x.Is("FOREIGN")) break;
            else throw new SqlError(102, $"Incorrect syntax near '{x.V}'.");
        }
        if (c.Identity) c.Type += " identity";
        return c;
    }

    Result CreateTable(List<Tok> t)
    {
        int i = 2;
        string name = Tsql.ObjName(t, ref i);
        if (i >= t.Count || t[i].K != TK.LP) throw new SqlError(102, $"Incorrect syntax near '{name}'.");
        int rp = Tsql.Match(t, i);
        var cols = new List<ColDef>();
        var pk = new List<string>();
        var uniques = new List<List<string>>();
        foreach (var it in Tsql.SplitTop(t, i + 1, rp))
        {
            int p = it[0].Is("CONSTRAINT") ? 2 : 0;
            if (it[p].Is("PRIMARY")) pk.AddRange(KeyCols(it, p));
            else if (it[p].Is("UNIQUE")) uniques.Add(KeyCols(it, p));
            else if (!(it[p].Is("FOREIGN") || it[p].Is("CHECK"))) cols.Add(ParseColDef(it, pk));
        }
        if (TableExists(name)) throw new SqlError(2714, $"There is already an object named '{name}' in the database.");
        X(BuildCreate(name, cols, pk));
        foreach (var c in cols.Where(c => c.Unique)) uniques.Add(new() { c.Name });
        for (int k = 0; k < uniques.Count; k++)
            X($"CREATE UNIQUE INDEX {Tsql.Q(name + "_UQ" + k)} ON {Tsql.Q(name)} ({string.Join(", ", uniques[k].Select(Tsql.Q))})");
        Triggers(name);
        return Done();
    }

    Result CreateIndex(List<Tok> t, int ix)
    {
        bool unique = t.Take(ix).Any(x => x.Is("UNIQUE"));
        string iname = t[ix + 1].V;
        int i = ix + 3;
        string table = Tsql.ObjName(t, ref i);
        int rp = Tsql.Match(t, i);
        var keys = t.GetRange(i + 1, rp - i - 1);
        // The index is stored under the table name, an underscore and the given name, so that DROP
        // INDEX name ON table can find it; DROP INDEX without ON looks for the bare name instead.
        X($"CREATE {(unique ? "UNIQUE " : "")}INDEX {Tsql.Q(table + "_" + iname)} ON {Tsql.Q(table)} ({Tsql.Emit(keys)})");
        return Done();
    }

    Result Drop(List<Tok> t)
    {
        if (t.Count < 3) throw new SqlError(102, "Incorrect syntax near 'DROP'.");
        string what = t[1].V.ToUpperInvariant();
        int i = 2;
        bool ifExists = t[i].Is("IF") && i + 1 < t.Count && t[i + 1].Is("EXISTS");
        if (ifExists) i += 2;
        while (i < t.Count)
        {
            string name = Tsql.ObjName(t, ref i);
            if (what == "INDEX")
            {
                string table = null;
                if (i + 1 < t.Count && t[i].Is("ON")) { i++; table = Tsql.ObjName(t, ref i); }
                X($"DROP INDEX IF EXISTS {Tsql.Q(table == null ? name : table + "_" + name)}");
            }
            else if (what is "TABLE" or "VIEW")
            {
                if (!TableExists(name))
                {
                    if (ifExists) { i++; continue; }
                    throw new SqlError(3701, $"Cannot drop the {what.ToLowerInvariant()} '{name}', because it does not exist or you do not have permission.", 11);
                }
                X($"DROP {what} {Tsql.Q(TableCols(name).name)}");
            }
            else throw new SqlError(50000, $"DROP {what} is not supported by this server.");
            if (i < t.Count && t[i].K == TK.Comma) i++; else break;
        }
        return Done();
    }

    Result AlterTable(List<Tok> t)
    {
        int i = 2;
        var (cols, pk, name) = TableCols(Tsql.ObjName(t, ref i));
        if (i >= t.Count) throw new SqlError(102, $"Incorrect syntax near '{name}'.");
        string op = t[i++].V.ToUpperInvariant();
        bool Eq(string a, string b) => a.Equals(b, StringComparison.OrdinalIgnoreCase);
        ColDef Find(string c, int err, string msg) => cols.Find(x => Eq(x.Name, c)) ?? throw new SqlError(err, msg);
        if (op == "ADD" && i < t.Count && (t[i].Is("CONSTRAINT") || t[i].Is("PRIMARY") || t[i].Is("UNIQUE") || t[i].Is("FOREIGN") || t[i].Is("CHECK") || t[i].Is("DEFAULT")))
        {
            int p = t[i].Is("CONSTRAINT") ? i + 2 : i;
            string cname = t[i].Is("CONSTRAINT") ? t[i + 1].V : "PK_" + name;
            if (t[p].Is("PRIMARY"))
            {
                if (pk.Count > 0) throw new SqlError(1779, $"Table '{name}' already has a primary key defined on it.");
                var keys = KeyCols(t, p).Select(k => Find(k, 1911, $"Column name '{k}' does not exist in the target table or view.")).ToList();
                // An IDENTITY column counts as not nullable even without NOT NULL, so a key on it
                // passes this check.
                if (keys.FirstOrDefault(c => !c.NotNull && !c.Identity) is ColDef bad)
                    throw new SqlError(8111, $"Cannot define PRIMARY KEY constraint on nullable column in table '{name}'.");
                try { Rebuild(name, cols, keys.Select(c => c.Name).ToList()); }
                catch (SqlError e) when (e.Number == 2627)
                {
                    throw new SqlError(1505, $"The CREATE UNIQUE INDEX statement terminated because a duplicate key was found for the object name 'dbo.{name}' and the index name '{cname}'.");
                }
            }
            else if (t[p].Is("UNIQUE"))
                X($"CREATE UNIQUE INDEX {Tsql.Q(name + "_" + cname)} ON {Tsql.Q(name)} ({string.Join(", ", KeyCols(t, p).Select(Tsql.Q))})");
            else if (t[p].Is("DEFAULT"))
            {
                int f = Tsql.Find(t, p + 1, t.Count, x => x.Is("FOR"));
                if (f < 0) throw new SqlError(102, "Incorrect syntax near 'DEFAULT'.");
                Find(t[f + 1].V, 4924, $"Column '{t[f + 1].V}' does not exist in table '{name}'.").Default = Translate(t.GetRange(p + 1, f - p - 1));
                Rebuild(name, cols, pk);
            }
            return Done();
        }
        if (op == "ADD")
        {
            if (i < t.Count && t[i].Is("COLUMN")) i++;
            foreach (var it in Tsql.SplitTop(t, i, t.Count))
            {
                var newPk = new List<string>();
                var c = ParseColDef(it, newPk);
                if (cols.Any(x => Eq(x.Name, c.Name)))
                    throw new SqlError(2705, $"Column names in each table must be unique. Column name '{c.Name}' in table '{name}' is specified more than once.");
                bool needRebuild = newPk.Count > 0 || c.Unique || (c.NotNull && c.Default == null && !c.Identity);
                if (c.NotNull && c.Default == null && !c.Identity && Convert.ToInt64(Scalar($"SELECT count(*) FROM {Tsql.Q(name)}")) > 0)
                    throw new SqlError(4901, $"ALTER TABLE only allows columns to be added that can contain nulls, or have a DEFAULT definition specified, or the column being added is an identity or timestamp column, or alternatively if none of the previous conditions are satisfied the table must be empty to allow addition of this column. Column '{c.Name}' cannot be added to non-empty table '{name}' because it does not satisfy these conditions.");
                if (newPk.Count > 0 && pk.Count > 0) throw new SqlError(1779, $"Table '{name}' already has a primary key defined on it.");
                cols.Add(c);
                if (needRebuild) { if (newPk.Count > 0) pk = newPk; Rebuild(name, cols, pk); }
                else X($"ALTER TABLE {Tsql.Q(name)} ADD COLUMN {ColSql(c)}");
                if (c.Unique) X($"CREATE UNIQUE INDEX {Tsql.Q(name + "_UQ_" + c.Name)} ON {Tsql.Q(name)} ({Tsql.Q(c.Name)})");
                if (c.Identity)
                {
                    string tn = Tsql.Q(name);
                    // Existing rows are numbered 1, 2, 3 in rowid order, where SQL Server would
                    // number them from the given seed and increment.
                    X($"UPDATE {tn} SET {Tsql.Q(c.Name)} = (SELECT count(*) FROM {tn} AS __t WHERE __t.rowid <= {tn}.rowid)");
                }
                Triggers(name);
            }
            return Done();
        }
        if (op == "DROP" && i < t.Count && t[i].Is("COLUMN"))
        {
            foreach (var it in Tsql.SplitTop(t, i + 1, t.Count))
            {
                var c = Find(it[0].V, 4924, $"ALTER TABLE DROP COLUMN failed because column '{it[0].V}' does not exist in table '{name}'.");
                if (pk.Any(k => Eq(k, c.Name))) throw new SqlError(5074, $"The object 'PK_{name}' is dependent on column '{c.Name}'.");
                DropTriggers(name);
                X($"ALTER TABLE {Tsql.Q(name)} DROP COLUMN {Tsql.Q(c.Name)}");
                cols.Remove(c);
                Triggers(name);
            }
            return Done();
        }
        if (op == "DROP" && i < t.Count && t[i].Is("CONSTRAINT"))
        {
            string cname = t[^1].V;
            // Only a constraint whose name starts with PK is dropped, and it drops the primary
            // key; a named UNIQUE or DEFAULT constraint stays in force, unlike SQL Server.
            if (pk.Count > 0 && cname.StartsWith("PK", StringComparison.OrdinalIgnoreCase)) Rebuild(name, cols, new());
            return Done();
        }
        if (op == "ALTER" && i < t.Count && t[i].Is("COLUMN"))
        {
            var def = ParseColDef(t.GetRange(i + 1, t.Count - i - 1), new());
            var c = Find(def.Name, 4924, $"ALTER TABLE ALTER COLUMN failed because column '{def.Name}' does not exist in table '{name}'.");
            if (def.NotNull && Convert.ToInt64(Scalar($"SELECT count(*) FROM {Tsql.Q(name)} WHERE {Tsql.Q(c.Name)} IS NULL")) > 0)
                throw new SqlError(515, $"Cannot insert the value NULL into column '{c.Name}', table '{db.Name}.dbo.{name}'; column does not allow nulls. UPDATE fails.");
            c.Type = def.Type + (c.Identity ? " identity" : "");
            c.NotNull = def.NotNull;
            Rebuild(name, cols, pk);
            return Done();
        }
        throw new SqlError(102, $"Incorrect syntax near '{t[i - 1].V}'.");
    }

    // Recreates a table with new column definitions or primary key, keeping rows, indexes and identity triggers.
    void Rebuild(string name, List<ColDef> cols, List<string> pk)
    {
        var old = TableCols(name).cols.Select(c => c.Name).ToHashSet(StringComparer.OrdinalIgnoreCase);
        var indexes = Sql(c =>
        {
            c.CommandText = "SELECT sql FROM sqlite_master WHERE type = 'index' AND sql IS NOT NULL AND tbl_name = @__n COLLATE NOCASE";
            c.Parameters.AddWithValue("@__n", name);
            using var r = c.ExecuteReader();
            var l = new List<string>();
            while (r.Read()) l.Add(r.GetString(0));
            return l;
        }, "");
        X("SAVEPOINT rebuild");
        try
        {
            X(BuildCreate("__rebuild", cols, pk));
            X($"INSERT INTO \"__rebuild\" ({string.Join(", ", cols.Select(c => Tsql.Q(c.Name)))}) SELECT {string.Join(", ", cols.Select(c => old.Contains(c.Name) ? Tsql.Q(c.Name) : "NULL"))} FROM {Tsql.Q(name)} ORDER BY rowid");
            X($"DROP TABLE {Tsql.Q(name)}");
            X($"ALTER TABLE \"__rebuild\" RENAME TO {Tsql.Q(name)}");
            foreach (var ix in indexes) try { X(ix); } catch (SqlError) { }
            Triggers(name);
            X("RELEASE rebuild");
        }
        catch
        {
            X("ROLLBACK TO rebuild"); X("RELEASE rebuild");
            throw;
        }
    }

    Result SelectInto(List<Tok> t, int into)
    {
        int i = into + 1;
        string target = Tsql.ObjName(t, ref i);
        var rest = t.Take(into).Concat(t.Skip(i)).ToList();
        string sql = Translate(rest);
        if (TableExists(target)) throw new SqlError(2714, $"There is already an object named '{target}' in the database.");
        var cols = Sql(c =>
        {
            using var r = c.ExecuteReader();
            var schema = r.GetSchemaTable();
            var l = new List<ColDef>();
            for (int k = 0; k < r.FieldCount; k++)
            {
                var sr = schema.Rows[k];
                string decl = sr["DataTypeName"] as string;
                if (sr["BaseCatalogName"] as string == "main" && db.ColumnTypes().TryGetValue(sr["BaseTableName"] + "." + sr["BaseColumnName"], out var full)) decl = full;
                // Columns whose declared type is unknown or plain SQLite text or blob become
                // nvarchar max in the new table, so the copy may not keep the source column
                // length.
                decl = decl switch { null or "TEXT" or "BLOB" => "nvarchar max", "INTEGER" => "int", "REAL" => "float", _ => decl };
                l.Add(new ColDef { Name = r.GetName(k), Type = decl, Identity = decl.Contains("identity") });
            }
            return l;
        }, sql);
        X(BuildCreate(target, cols, new()));
        Triggers(target);
        return new Result { CurCmd = 0xC3, Count = X($"INSERT INTO {Tsql.Q(target)} {sql}") };
    }
}
