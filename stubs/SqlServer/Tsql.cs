// Stand-in for Microsoft SQL Server: T-SQL lexer, batch parser (statements without semicolons, IF/ELSE, BEGIN/END)
// and the rewrites that turn a T-SQL statement into SQLite (names, functions, TOP, '+' on strings, DELETE/UPDATE forms).
using System.Text;

namespace SqlServerStub;

enum TK { Word, Ident, Str, Num, Param, Op, LP, RP, Comma, Dot, Semi, Raw }

sealed class Tok
{
    public TK K; public string V;
    public Tok(TK k, string v) { K = k; V = v; }
    public bool Is(string w) => K == TK.Word && string.Equals(V, w, StringComparison.OrdinalIgnoreCase);
    public bool IsName => K == TK.Word || K == TK.Ident;
    public string Text => K switch
    {
        TK.Ident => Tsql.Q(V),
        TK.Str => "'" + V.Replace("'", "''") + "'",
        TK.Param => V.ToLowerInvariant(),
        _ => V,
    };
}

abstract class Node { }
sealed class StmtNode : Node { public List<Tok> T; }
sealed class IfNode : Node { public List<Tok> Cond; public Node Then, Else; }
sealed class BlockNode : Node { public List<Node> Body; }

static class Tsql
{
    public static string Q(string name) => "\"" + name.Replace("\"", "\"\"") + "\"";
    public static Tok W(string v) => new(TK.Word, v);
    public static Tok S(string v) => new(TK.Str, v);
    public static Tok R(string v) => new(TK.Raw, v);

    public static List<Tok> Lex(string s)
    {
        var r = new List<Tok>();
        int i = 0, n = s.Length;
        while (i < n)
        {
            char c = s[i];
            if (char.IsWhiteSpace(c)) { i++; continue; }
            if (c == '-' && i + 1 < n && s[i + 1] == '-') { while (i < n && s[i] != '\n') i++; continue; }
            if (c == '/' && i + 1 < n && s[i + 1] == '*') { int e = s.IndexOf("*/", i + 2, StringComparison.Ordinal); i = e < 0 ? n : e + 2; continue; }
            if ((c == 'N' || c == 'n') && i + 1 < n && s[i + 1] == '\'') { i++; c = '\''; }
            if (c == '\'' || c == '[' || c == '"')
            {
                char close = c == '[' ? ']' : c;
                var sb = new StringBuilder();
                int e = i + 1;
                for (; ; e++)
                {
                    if (e >= n) throw new SqlError(105, $"Unclosed quotation mark after the character string '{sb}'.");
                    if (s[e] == close) { if (e + 1 < n && s[e + 1] == close) { sb.Append(close); e++; continue; } break; }
                    sb.Append(s[e]);
                }
                r.Add(new Tok(c == '\'' ? TK.Str : TK.Ident, sb.ToString()));
                i = e + 1;
                continue;
            }
            if (c == '@' || char.IsLetter(c) || c == '_' || c == '#')
            {
                int e = i + 1;
                while (e < n && (char.IsLetterOrDigit(s[e]) || s[e] == '_' || s[e] == '$' || s[e] == '#' || s[e] == '@')) e++;
                var v = s[i..e];
                r.Add(new Tok(c == '@' && !v.StartsWith("@@") ? TK.Param : TK.Word, v));
                i = e;
                continue;
            }
            if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])))
            {
                int e = i;
                if (c == '0' && i + 1 < n && (s[i + 1] == 'x' || s[i + 1] == 'X'))
                {
                    e = i + 2; while (e < n && Uri.IsHexDigit(s[e])) e++;
                    r.Add(R("X'" + s[(i + 2)..e] + "'")); i = e; continue;
                }
                while (e < n && (char.IsDigit(s[e]) || s[e] == '.')) e++;
                if (e + 1 < n && (s[e] == 'e' || s[e] == 'E') && (char.IsDigit(s[e + 1]) || (e + 2 < n && (s[e + 1] == '+' || s[e + 1] == '-') && char.IsDigit(s[e + 2]))))
                { e += 2; while (e < n && char.IsDigit(s[e])) e++; }
                r.Add(new Tok(TK.Num, s[i..e])); i = e;
                continue;
            }
            switch (c)
            {
                case '(': r.Add(new Tok(TK.LP, "(")); i++; continue;
                case ')': r.Add(new Tok(TK.RP, ")")); i++; continue;
                case ',': r.Add(new Tok(TK.Comma, ",")); i++; continue;
                case '.': r.Add(new Tok(TK.Dot, ".")); i++; continue;
                case ';': r.Add(new Tok(TK.Semi, ";")); i++; continue;
            }
            string two = i + 1 < n ? s.Substring(i, 2) : "";
            if (two is "<>" or "!=" or "<=" or ">=" or "||") { r.Add(new Tok(TK.Op, two)); i += 2; continue; }
            if (two == "!<") { r.Add(new Tok(TK.Op, ">=")); i += 2; continue; }
            if (two == "!>") { r.Add(new Tok(TK.Op, "<=")); i += 2; continue; }
            if ("+-*/%=<>&|^~".IndexOf(c) >= 0) { r.Add(new Tok(TK.Op, c.ToString())); i++; continue; }
            throw new SqlError(102, $"Incorrect syntax near '{c}'.");
        }
        return r;
    }

    public static string Emit(IEnumerable<Tok> ts)
    {
        var sb = new StringBuilder();
        Tok prev = null;
        foreach (var t in ts)
        {
            if (prev != null && prev.K is not (TK.Dot or TK.LP) && t.K is not (TK.Dot or TK.RP or TK.Comma) && !(t.K == TK.LP && prev.K == TK.Word)) sb.Append(' ');
            sb.Append(t.Text);
            prev = t;
        }
        return sb.ToString();
    }

    public static int Match(List<Tok> t, int lp)
    {
        int d = 0;
        for (int i = lp; i < t.Count; i++)
        {
            if (t[i].K == TK.LP) d++;
            else if (t[i].K == TK.RP && --d == 0) return i;
        }
        throw new SqlError(102, "Incorrect syntax near '('.");
    }

    // Index of the first token at paren depth 0 in [from, to) satisfying f, or -1.
    public static int Find(List<Tok> t, int from, int to, Func<Tok, bool> f)
    {
        int d = 0;
        for (int i = from; i < to && i < t.Count; i++)
        {
            if (t[i].K == TK.LP) d++;
            else if (t[i].K == TK.RP) d--;
            else if (d == 0 && f(t[i])) return i;
        }
        return -1;
    }

    public static List<List<Tok>> SplitTop(List<Tok> t, int from, int to)
    {
        var r = new List<List<Tok>>();
        while (from < to)
        {
            int c = Find(t, from, to, x => x.K == TK.Comma);
            int e = c < 0 ? to : c;
            if (e > from) r.Add(t.GetRange(from, e - from));
            from = e + 1;
        }
        return r;
    }

    // Object name at t[i] (db.schema.name, schema.name or name): returns the last part and moves i past it.
    public static string ObjName(List<Tok> t, ref int i)
    {
        if (i >= t.Count || !t[i].IsName) throw new SqlError(102, $"Incorrect syntax near '{(i < t.Count ? t[i].V : "")}'.");
        string name = t[i++].V;
        while (i + 1 < t.Count && t[i].K == TK.Dot)
        {
            if (t[i + 1].IsName) { name = t[i + 1].V; i += 2; }
            else if (t[i + 1].K == TK.Dot) i++;
            else break;
        }
        return name;
    }

    /// <summary>
    /// Any type not in this set is rejected with error 2715, whereas SQL Server also accepts types
    /// such as geography, geometry and hierarchyid, and user-defined alias types.
    /// </summary>
    static readonly HashSet<string> Types = new(StringComparer.OrdinalIgnoreCase)
    {
        "int", "integer", "bigint", "smallint", "tinyint", "bit", "float", "real", "decimal", "numeric", "money", "smallmoney",
        "datetime", "datetime2", "smalldatetime", "date", "time", "datetimeoffset", "char", "varchar", "nchar", "nvarchar",
        "text", "ntext", "binary", "varbinary", "image", "uniqueidentifier", "xml", "sysname", "timestamp", "rowversion", "sql_variant",
    };

    // A T-SQL type at t[p] ("[nvarchar](50)", "nvarchar(max)", "decimal(18, 2)") as the declared type kept in SQLite.
    public static string TypeName(List<Tok> t, ref int p)
    {
        if (p >= t.Count || !t[p].IsName) throw new SqlError(102, $"Incorrect syntax near '{(p < t.Count ? t[p].V : "")}'.");
        string n = t[p].V.ToLowerInvariant();
        if (!Types.Contains(n)) throw new SqlError(2715, $"Column, parameter, or variable #1: Cannot find data type {t[p].V}.");
        p++;
        if (n == "sysname") return "nvarchar(128)";
        if (n == "integer") n = "int";
        if (p < t.Count && t[p].K == TK.LP)
        {
            int rp = Match(t, p);
            var inner = t.GetRange(p + 1, rp - p - 1);
            p = rp + 1;
            if (inner.Count == 1 && inner[0].Is("max")) return n + " max";
            return n + "(" + string.Join(",", inner.Where(x => x.K == TK.Num).Select(x => x.V)) + ")";
        }
        return n;
    }
}

// Splits a batch into statements and IF/ELSE/BEGIN/END blocks.
sealed class Parser
{
    readonly List<Tok> t;
    int p;
    public Parser(List<Tok> tokens) { t = tokens; }

    static readonly HashSet<string> Kw = new(StringComparer.OrdinalIgnoreCase)
    {
        "SELECT", "INSERT", "UPDATE", "DELETE", "CREATE", "ALTER", "DROP", "TRUNCATE", "EXEC", "EXECUTE", "DECLARE", "PRINT",
        "USE", "IF", "BEGIN", "END", "ELSE", "WHILE", "RETURN", "SET", "COMMIT", "ROLLBACK", "GO", "MERGE",
    };

    public List<Node> Block(bool untilEnd)
    {
        var list = new List<Node>();
        while (p < t.Count)
        {
            if (t[p].K == TK.Semi) { p++; continue; }
            if (untilEnd && t[p].Is("END")) { p++; return list; }
            list.Add(Node());
        }
        if (untilEnd) throw new SqlError(102, "Incorrect syntax near the end of the batch (BEGIN without END).");
        return list;
    }

    Node Node()
    {
        if (t[p].Is("IF"))
        {
            p++;
            var cond = Read(true);
            if (p >= t.Count) throw new SqlError(102, "Incorrect syntax near the end of the batch (IF without a statement).");
            var then = Node();
            while (p < t.Count && t[p].K == TK.Semi) p++;
            Node els = null;
            if (p < t.Count && t[p].Is("ELSE")) { p++; els = Node(); }
            return new IfNode { Cond = cond, Then = then, Else = els };
        }
        if (t[p].Is("BEGIN") && !(p + 1 < t.Count && (t[p + 1].Is("TRAN") || t[p + 1].Is("TRANSACTION") || t[p + 1].Is("DISTRIBUTED"))))
        {
            p++;
            return new BlockNode { Body = Block(true) };
        }
        if (t[p].Is("ELSE") || t[p].Is("END")) throw new SqlError(156, $"Incorrect syntax near the keyword '{t[p].V}'.");
        return new StmtNode { T = Read(false) };
    }

    List<Tok> Read(bool cond)
    {
        var cur = new List<Tok>();
        string first = cond ? "IF" : t[p].V.ToUpperInvariant();
        if (!cond) cur.Add(t[p++]);
        int depth = 0, cas = 0;
        for (; p < t.Count; p++)
        {
            var x = t[p];
            if (x.K == TK.LP) depth++;
            else if (x.K == TK.RP) depth--;
            else if (depth == 0)
            {
                if (x.K == TK.Semi) { if (!cond) p++; break; }
                if (x.Is("CASE")) cas++;
                else if (x.Is("END") && cas > 0) cas--;
                else if (!(x.Is("ELSE") && cas > 0) && cur.Count > 0 && Boundary(first, cur, x, p + 1 < t.Count ? t[p + 1] : null)) break;
            }
            cur.Add(x);
        }
        return cur;
    }

    static bool Boundary(string first, List<Tok> cur, Tok x, Tok next)
    {
        if (x.K != TK.Word || !Kw.Contains(x.V)) return false;
        var prev = cur[^1];
        switch (x.V.ToUpperInvariant())
        {
            case "SELECT":
                if (prev.K == TK.LP || prev.Is("UNION") || prev.Is("ALL") || prev.Is("EXCEPT") || prev.Is("INTERSECT") || prev.Is("AS")) return false;
                return !(first == "INSERT" && !cur.Any(c => c.Is("VALUES") || c.Is("SELECT")));
            case "SET": return !(first == "UPDATE" && !cur.Any(c => c.Is("SET")));
            case "INSERT": case "UPDATE": case "DELETE": return !prev.Is("ON");
            case "ALTER": case "DROP": return !(first == "ALTER" && next != null && (next.Is("COLUMN") || next.Is("CONSTRAINT")));
            case "IF": return !(prev.Is("TABLE") || prev.Is("INDEX") || prev.Is("VIEW"));
            default: return true;
        }
    }
}

partial class Engine
{
    static readonly Dictionary<string, string> Renames = new(StringComparer.OrdinalIgnoreCase)
    {
        ["ISNULL"] = "ifnull", ["LEN"] = "__len", ["LEFT"] = "__left", ["RIGHT"] = "__right", ["CHARINDEX"] = "__charindex",
        ["STUFF"] = "__stuff", ["GETDATE"] = "__getdate", ["SYSDATETIME"] = "__getdate", ["DAY"] = "__day", ["MONTH"] = "__month",
        ["YEAR"] = "__year", ["SUBSTRING"] = "substr", ["NEWID"] = "__newid", ["DATALENGTH"] = "__datalength", ["COUNT_BIG"] = "count",
        ["ISNUMERIC"] = "__isnumeric", ["REPLICATE"] = "__replicate", ["SPACE"] = "__space", ["CEILING"] = "__ceiling", ["FLOOR"] = "__floor",
    };

    static readonly HashSet<string> StringFuncs = new(StringComparer.OrdinalIgnoreCase)
    {
        "__left", "__right", "substr", "ltrim", "rtrim", "trim", "upper", "lower", "replace", "__stuff", "__replicate", "__space", "__newid", "concat",
    };

    // General statement (SELECT/INSERT/UPDATE/DELETE and expressions) to SQLite text.
    string Translate(List<Tok> src)
    {
        var t = new List<Tok>(src);
        Names(t);
        Funcs(t);
        Top(t);
        Plus(t);
        Compare(t);
        for (int i = 0; i + 3 < t.Count; i++) // table hints: WITH (NOLOCK)
            if (t[i].Is("WITH") && t[i + 1].K == TK.LP && t[i + 2].Is("NOLOCK") && t[i + 3].K == TK.RP) t.RemoveRange(i, 4);
        if (t.Count > 1 && t[0].Is("DELETE") && !t[1].Is("FROM")) t.Insert(1, Tsql.W("FROM"));
        if (t.Count > 0 && t[0].Is("UPDATE")) UpdateFrom(t);
        return Tsql.Emit(t);
    }

    void Names(List<Tok> t)
    {
        for (int i = 0; i < t.Count; i++)
        {
            if (!t[i].IsName || (i > 0 && t[i - 1].K == TK.Dot)) continue;
            int j = i;
            var parts = new List<string> { t[i].V };
            while (j + 2 < t.Count && t[j + 1].K == TK.Dot)
            {
                if (t[j + 2].IsName) { parts.Add(t[j + 2].V); j += 2; }
                else if (t[j + 2].K == TK.Dot) { parts.Add(""); j++; }
                else break;
            }
            int k = parts.Count;
            List<Tok> rep = null;
            if (k == 3 && parts[0].Equals("dbo", StringComparison.OrdinalIgnoreCase))
                rep = new() { new Tok(TK.Ident, parts[1]), new Tok(TK.Dot, "."), new Tok(TK.Ident, parts[2]) };
            else if (k >= 3)
            {
                string dbn = parts[k - 3], obj = parts[k - 1];
                if (dbn.Equals("master", StringComparison.OrdinalIgnoreCase) && obj.Equals("sysdatabases", StringComparison.OrdinalIgnoreCase)) rep = new() { SysDatabases() };
                else if (parts[k - 2].Equals("INFORMATION_SCHEMA", StringComparison.OrdinalIgnoreCase)) rep = new() { new Tok(TK.Ident, "INFORMATION_SCHEMA_" + obj.ToUpperInvariant()) };
                else if (dbn.Equals(db.Name, StringComparison.OrdinalIgnoreCase)) rep = new() { new Tok(TK.Ident, obj) };
                else
                {
                    var other = store.Get(dbn) ?? throw new SqlError(911, $"Database '{dbn}' does not exist. Make sure that the name is entered correctly.");
                    if (!attach.Contains(other)) attach.Add(other);
                    rep = new() { new Tok(TK.Ident, other.Name), new Tok(TK.Dot, "."), new Tok(TK.Ident, obj) };
                }
            }
            else if (k == 2 && parts[0].Equals("dbo", StringComparison.OrdinalIgnoreCase)) rep = new() { new Tok(TK.Ident, parts[1]) };
            else if (k == 2 && parts[0].Equals("INFORMATION_SCHEMA", StringComparison.OrdinalIgnoreCase)) rep = new() { new Tok(TK.Ident, "INFORMATION_SCHEMA_" + parts[1].ToUpperInvariant()) };
            else if (k == 2 && parts[0].Equals("sys", StringComparison.OrdinalIgnoreCase) && parts[1].Equals("databases", StringComparison.OrdinalIgnoreCase)) rep = new() { SysDatabases() };
            else if (k == 1 && parts[0].Equals("sysdatabases", StringComparison.OrdinalIgnoreCase) && i > 0 && t[i - 1].Is("FROM")) rep = new() { SysDatabases() };
            if (rep == null) { i = j; continue; }
            t.RemoveRange(i, j - i + 1);
            t.InsertRange(i, rep);
            i += rep.Count - 1;
        }
    }

    /// <summary>
    /// The derived table has only the columns name and dbid, with dbid numbered by position in the
    /// store's list of names; SQL Server's sys.databases calls that column database_id, and both it
    /// and sysdatabases have many more columns.
    /// </summary>
    Tok SysDatabases()
    {
        var names = store.Names();
        return Tsql.R("(" + string.Join(" UNION ALL ", names.Select((n, k) => $"SELECT '{n.Replace("'", "''")}' AS name, {k + 1} AS dbid")) + ")");
    }

    void Funcs(List<Tok> t)
    {
        for (int i = 0; i < t.Count; i++)
        {
            var x = t[i];
            if (x.K == TK.Word && x.V.StartsWith("@@"))
            {
                // @@ROWCOUNT becomes SQLite changes(), which counts only rows changed by the last
                // INSERT, UPDATE or DELETE, whereas SQL Server also sets it after a SELECT. @@SPID
                // is always 51 and @@TRANCOUNT is always 0 here, even with a transaction open;
                // @@VERSION and @@SERVERNAME are fixed strings.
                t[i] = x.V.ToUpperInvariant() switch
                {
                    "@@ROWCOUNT" => Tsql.R("changes()"),
                    "@@VERSION" => Tsql.S("Microsoft SQL Server (stand-in on SQLite)"),
                    "@@SERVERNAME" => Tsql.S("STUB"),
                    "@@SPID" => new Tok(TK.Num, "51"),
                    "@@TRANCOUNT" => new Tok(TK.Num, "0"),
                    _ => throw new SqlError(137, $"Must declare the scalar variable \"{x.V}\"."),
                };
                continue;
            }
            if (x.K != TK.Word || i + 1 >= t.Count || t[i + 1].K != TK.LP) continue;
            string u = x.V.ToUpperInvariant();
            if (Renames.TryGetValue(u, out var nn)) { t[i] = Tsql.W(nn); continue; }
            int rp = Tsql.Match(t, i + 1);
            switch (u)
            {
                case "CONVERT": case "TRY_CONVERT":
                    {
                        int comma = Tsql.Find(t, i + 2, rp, z => z.K == TK.Comma);
                        if (comma < 0) throw new SqlError(102, "Incorrect syntax near 'CONVERT'.");
                        int q = i + 2;
                        var type = Tsql.TypeName(t, ref q);
                        t.RemoveRange(i + 2, comma - (i + 2));
                        t.Insert(i + 2, Tsql.S(type));
                        t[i] = Tsql.W(u == "CONVERT" ? "__convert" : "__try_convert");
                        break;
                    }
                case "CAST": case "TRY_CAST":
                    {
                        int asIdx = -1;
                        for (int q = i + 2; q < rp;) { int f = Tsql.Find(t, q, rp, z => z.Is("AS")); if (f < 0) break; asIdx = f; q = f + 1; }
                        if (asIdx < 0) throw new SqlError(102, "Incorrect syntax near 'CAST'.");
                        int p = asIdx + 1;
                        var type = Tsql.TypeName(t, ref p);
                        var expr = t.GetRange(i + 2, asIdx - (i + 2));
                        t.RemoveRange(i + 2, rp - (i + 2));
                        t.InsertRange(i + 2, new[] { Tsql.S(type), new Tok(TK.Comma, ",") }.Concat(expr));
                        t[i] = Tsql.W(u == "CAST" ? "__convert" : "__try_convert");
                        break;
                    }
                // The optional second argument, the object type, is dropped. Only tables and views
                // in the main SQLite schema are found, and the result is their rowid. SQL Server
                // also finds procedures, functions and other objects, filters by the type given,
                // and returns its own object id.
                case "OBJECT_ID":
                    {
                        int comma = Tsql.Find(t, i + 2, rp, z => z.K == TK.Comma);
                        var arg = t.GetRange(i + 2, (comma < 0 ? rp : comma) - (i + 2));
                        t.RemoveRange(i, rp - i + 1);
                        t.InsertRange(i, new[] { Tsql.R("(SELECT rowid FROM main.sqlite_master WHERE type IN ('table','view') AND name = __objname(") }
                            .Concat(arg).Append(Tsql.R(") COLLATE NOCASE)")));
                        break;
                    }
                case "DATEADD": case "DATEDIFF": case "DATEPART": case "DATENAME":
                    if (t[i + 2].IsName) t[i + 2] = Tsql.S(t[i + 2].V);
                    // DATENAME goes to the same function as DATEPART, whereas SQL Server's
                    // DATENAME returns a character string, such as a month name.
                    t[i] = Tsql.W(u == "DATENAME" ? "__datepart" : "__" + u.ToLowerInvariant());
                    break;
            }
        }
    }

    // SELECT TOP n ... → SELECT ... LIMIT n (at the end of that SELECT's scope).
    static void Top(List<Tok> t)
    {
        for (int i = t.Count - 1; i >= 0; i--)
        {
            if (!t[i].Is("SELECT")) continue;
            int k = i + 1;
            if (k < t.Count && (t[k].Is("DISTINCT") || t[k].Is("ALL"))) k++;
            if (k + 1 >= t.Count || !t[k].Is("TOP")) continue;
            List<Tok> n;
            int end;
            if (t[k + 1].K == TK.LP) { int rp = Tsql.Match(t, k + 1); n = t.GetRange(k + 2, rp - k - 2); end = rp + 1; }
            else { n = new() { t[k + 1] }; end = k + 2; }
            // SQL Server supports TOP n PERCENT; this stub rejects it.
            if (end < t.Count && t[end].Is("PERCENT")) throw new SqlError(50000, "TOP ... PERCENT is not supported by this server.");
            // WITH TIES is dropped, and only LIMIT n is kept. SQL Server also returns the extra
            // rows that tie with the last row under the ORDER BY.
            if (end + 1 < t.Count && t[end].Is("WITH") && t[end + 1].Is("TIES")) end += 2;
            t.RemoveRange(k, end - k);
            int d = 0, j = i + 1;
            for (; j < t.Count; j++)
            {
                if (t[j].K == TK.LP) d++;
                else if (t[j].K == TK.RP) { if (d == 0) break; d--; }
                else if (d == 0 && (t[j].Is("UNION") || t[j].Is("EXCEPT") || t[j].Is("INTERSECT") || t[j].K == TK.Semi)) break;
            }
            t.InsertRange(j, new[] { Tsql.W("LIMIT") }.Concat(n));
        }
    }

    // '+' between strings → '||'. A chain a + b + c is a string chain when one operand is a string literal, a string
    // parameter, a string function or a column declared as a character type.
    void Plus(List<Tok> t)
    {
        var plus = new List<int>();
        for (int i = 1; i + 1 < t.Count; i++)
            if (t[i].K == TK.Op && t[i].V == "+" && (t[i - 1].K is TK.Str or TK.Num or TK.Param or TK.RP or TK.Ident || (t[i - 1].K == TK.Word && !IsKeyword(t[i - 1]))))
                plus.Add(i);
        if (plus.Count == 0) return;
        var text = db.TextColumns();
        bool Stringy(int s, int e)
        {
            var a = t[s];
            if (a.K == TK.Str) return true;
            if (a.K == TK.Param) return pars.TryGetValue(a.V.ToLowerInvariant(), out var v) && v is string;
            if (a.K == TK.Word && s + 1 <= e && t[s + 1].K == TK.LP)
                return StringFuncs.Contains(a.V) || (a.Is("__convert") && t[s + 2].K == TK.Str && t[s + 2].V.Contains("char"));
            if (a.K == TK.LP) { int inner = s + 1; return inner < e && Stringy(inner, OperandEnd(t, inner)); }
            return t[e].IsName && text.Contains(t[e].V);
        }
        var str = new bool[t.Count];
        foreach (int i in plus) str[i] = Stringy(OperandStart(t, i - 1), i - 1) || Stringy(i + 1, OperandEnd(t, i + 1));
        for (bool changed = true; changed;)
        {
            changed = false;
            foreach (int i in plus)
            {
                if (str[i]) continue;
                int l = OperandStart(t, i - 1) - 1, r = OperandEnd(t, i + 1) + 1;
                if ((l > 0 && str[l]) || (r < t.Count && str[r])) { str[i] = true; changed = true; }
            }
        }
        foreach (int i in plus) if (str[i]) t[i] = new Tok(TK.Op, "||");
    }

    // A string literal compared with a CONVERT/CAST to a number type is converted to that type, as SQL Server does
    // (type precedence); SQLite would compare text with a number as it is and sort every number below every text.
    static void Compare(List<Tok> t)
    {
        string NumberType(int s, int e)
        {
            if (t[s].Is("__convert") && t[s + 1].K == TK.LP && Tsql.Match(t, s + 1) == e && t[s + 2].K == TK.Str
                && Conv.FromDecl(t[s + 2].V).Type is CT.Int or CT.Bit or CT.Float or CT.Decimal) return t[s + 2].V;
            return null;
        }
        // Only literals compared with an explicit CONVERT or CAST to a number type are wrapped
        // here. SQL Server also converts a string literal compared with a numeric column by type
        // precedence, and this stub leaves that comparison to SQLite.
        void Wrap(int k, string type) => t.InsertRange(k, new[] { Tsql.W("__convert"), new Tok(TK.LP, "("), Tsql.S(type), new Tok(TK.Comma, ",") });
        for (int i = 1; i + 1 < t.Count; i++)
        {
            if (t[i].K != TK.Op || t[i].V is not ("=" or "<>" or "!=" or "<" or ">" or "<=" or ">=")) continue;
            int ls = OperandStart(t, i - 1), re = OperandEnd(t, i + 1);
            string left = NumberType(ls, i - 1), right = NumberType(i + 1, re);
            if (left != null && re == i + 1 && t[re].K == TK.Str) { t.Insert(re + 1, new Tok(TK.RP, ")")); Wrap(re, left); }
            else if (right != null && ls == i - 1 && t[ls].K == TK.Str) { t.Insert(ls + 1, new Tok(TK.RP, ")")); Wrap(ls, right); i += 5; }
        }
    }

    static bool IsKeyword(Tok x) => x.Is("SELECT") || x.Is("WHERE") || x.Is("AND") || x.Is("OR") || x.Is("THEN") || x.Is("ELSE") || x.Is("WHEN")
        || x.Is("SET") || x.Is("LIKE") || x.Is("IN") || x.Is("NOT") || x.Is("BY") || x.Is("RETURN") || x.Is("VALUES") || x.Is("ON");

    static int OperandStart(List<Tok> t, int e)
    {
        int j = e;
        if (t[j].K == TK.RP)
        {
            int d = 0;
            for (; j >= 0; j--) { if (t[j].K == TK.RP) d++; else if (t[j].K == TK.LP && --d == 0) break; }
            if (j > 0 && t[j - 1].K == TK.Word && !IsKeyword(t[j - 1])) j--;
            return Math.Max(j, 0);
        }
        while (j >= 2 && t[j - 1].K == TK.Dot && t[j - 2].IsName) j -= 2;
        return j;
    }

    static int OperandEnd(List<Tok> t, int s)
    {
        if (t[s].K == TK.Word && s + 1 < t.Count && t[s + 1].K == TK.LP) return Tsql.Match(t, s + 1);
        if (t[s].K == TK.LP) return Tsql.Match(t, s);
        int j = s;
        while (j + 2 < t.Count && t[j + 1].K == TK.Dot && t[j + 2].IsName) j += 2;
        return j;
    }

    // UPDATE x SET ... FROM a JOIN b ON ... WHERE ... where x is one of the FROM tables (or its alias):
    // → UPDATE table AS alias SET ... FROM <other tables> WHERE <join conditions> AND <where>.
    static void UpdateFrom(List<Tok> t)
    {
        int set = Tsql.Find(t, 1, t.Count, x => x.Is("SET"));
        int from = set < 0 ? -1 : Tsql.Find(t, set, t.Count, x => x.Is("FROM"));
        if (from < 0) return;
        int where = Tsql.Find(t, from, t.Count, x => x.Is("WHERE"));
        int stop = where < 0 ? t.Count : where;
        static bool JoinKw(Tok x) => x.Is("INNER") || x.Is("LEFT") || x.Is("RIGHT") || x.Is("FULL") || x.Is("OUTER") || x.Is("CROSS") || x.Is("JOIN");
        var items = new List<(List<Tok> src, string table, string alias, List<Tok> on)>();
        int p = from + 1;
        while (p < stop)
        {
            while (p < stop && (t[p].K == TK.Comma || JoinKw(t[p]))) p++;
            if (p >= stop) break;
            int s0 = p;
            if (t[p].K == TK.LP) p = Tsql.Match(t, p) + 1;
            else { p++; while (p + 1 < stop && t[p].K == TK.Dot) p += 2; }
            var src = t.GetRange(s0, p - s0);
            string alias = null;
            if (p < stop && t[p].Is("AS")) p++;
            if (p < stop && t[p].IsName && !JoinKw(t[p]) && !t[p].Is("ON")) alias = t[p++].V;
            List<Tok> on = null;
            if (p < stop && t[p].Is("ON"))
            {
                int q = ++p, d = 0;
                for (; p < stop; p++)
                {
                    if (t[p].K == TK.LP) d++; else if (t[p].K == TK.RP) d--;
                    else if (d == 0 && (t[p].K == TK.Comma || JoinKw(t[p]))) break;
                }
                on = t.GetRange(q, p - q);
            }
            items.Add((src, src[^1].V, alias, on));
        }
        string target = t[1].V;
        bool Eq(string a, string b) => a != null && a.Equals(b, StringComparison.OrdinalIgnoreCase);
        int ti = items.FindIndex(x => Eq(x.alias, target));
        if (ti < 0) ti = items.FindIndex(x => Eq(x.table, target));
        if (ti < 0) return;
        var tg = items[ti];
        var r = new List<Tok> { Tsql.W("UPDATE") };
        r.AddRange(tg.src);
        if (tg.alias != null) { r.Add(Tsql.W("AS")); r.Add(new Tok(TK.Ident, tg.alias)); }
        var setPart = t.GetRange(set, from - set);
        for (int i = 1; i + 3 < setPart.Count; i++) // SET a.col = ... → SET col = ...
            if ((setPart[i - 1].Is("SET") || setPart[i - 1].K == TK.Comma) && setPart[i].IsName && setPart[i + 1].K == TK.Dot && setPart[i + 3].V == "=")
                setPart.RemoveRange(i, 2);
        r.AddRange(setPart);
        var others = items.Where((x, k) => k != ti).ToList();
        if (others.Count > 0)
        {
            r.Add(Tsql.W("FROM"));
            for (int k = 0; k < others.Count; k++)
            {
                if (k > 0) r.Add(new Tok(TK.Comma, ","));
                r.AddRange(others[k].src);
                if (others[k].alias != null) r.Add(new Tok(TK.Ident, others[k].alias));
            }
        }
        var conds = items.Where(x => x.on != null).Select(x => x.on).ToList();
        if (where >= 0) conds.Add(t.GetRange(where + 1, t.Count - where - 1));
        for (int k = 0; k < conds.Count; k++)
        {
            r.Add(Tsql.W(k == 0 ? "WHERE" : "AND"));
            r.Add(new Tok(TK.LP, "(")); r.AddRange(conds[k]); r.Add(new Tok(TK.RP, ")"));
        }
        t.Clear();
        t.AddRange(r);
    }
}
