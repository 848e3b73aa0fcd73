// Stand-in for Microsoft SQL Server: type mapping between T-SQL declared types, SQLite values and TDS columns,
// and the T-SQL functions, LIKE and case-insensitive collation registered on every SQLite connection.
using System.Collections.Concurrent;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStub;

/// <summary>
/// Maps T-SQL declared types and SQLite values onto TDS column types and converts values between
/// them. It registers T-SQL functions, LIKE and a case-insensitive collation that ignores trailing
/// spaces on each SQLite connection passed to Register. Infer starts from FromDecl, or reads the
/// row values when there is no declared type, and To then coerces each value to that type. CONVERT,
/// DATEADD and the related functions share the Date parser.
/// </summary>
static class Conv
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    static readonly Regex DateText = new(@"^\d{4}-\d{2}-\d{2}( \d{2}:\d{2}:\d{2}(\.\d{1,3})?)?$");

    public static Col FromDecl(string decl)
    {
        var d = decl.ToLowerInvariant();
        string name = Regex.Match(d, "^[a-z_0-9]+").Value;
        var nums = Regex.Matches(d, @"\d+").Select(m => int.Parse(m.Value)).ToList();
        int Arg(int k, int def) => nums.Count > k ? nums[k] : def;
        var c = new Col { Identity = d.Contains("identity") };
        switch (name)
        {
            case "int": case "integer": c.Type = CT.Int; c.Len = 4; break;
            case "bigint": c.Type = CT.Int; c.Len = 8; break;
            case "smallint": c.Type = CT.Int; c.Len = 2; break;
            case "tinyint": c.Type = CT.Int; c.Len = 1; break;
            case "bit": c.Type = CT.Bit; break;
            case "float": case "real": case "double": c.Type = CT.Float; break;
            case "decimal": case "numeric": c.Type = CT.Decimal; c.Prec = (byte)Math.Clamp(Arg(0, 18), 1, 38); c.Scale = (byte)Math.Min(Arg(1, 0), c.Prec); break;
            case "money": c.Type = CT.Decimal; c.Prec = 19; c.Scale = 4; break;
            case "smallmoney": c.Type = CT.Decimal; c.Prec = 10; c.Scale = 4; break;
            case "datetime": case "smalldatetime": case "date": case "datetime2": c.Type = CT.DateTime; break;
            case "binary": case "varbinary": case "image": case "timestamp": case "rowversion":
                c.Type = CT.Binary; c.Len = d.Contains("max") || name == "image" || nums.Count == 0 ? -1 : Arg(0, 1); break;
            case "nvarchar": case "varchar": case "nchar": case "char":
                c.Type = CT.NVarChar; c.Len = d.Contains("max") ? -1 : Math.Max(1, Arg(0, 1)); break;
            default: c.Type = CT.NVarChar; c.Len = -1; break;
        }
        return c;
    }

    // Column type from the declared type, or (for expressions) from the values.
    public static Col Infer(string decl, List<object[]> rows, int i)
    {
        Col c;
        if (decl != null) c = FromDecl(decl);
        else
        {
            bool any = false, big = false, dbl = false, str = false, blob = false, dates = true;
            foreach (var r in rows)
            {
                switch (r[i])
                {
                    case long l: any = true; if (l < int.MinValue || l > int.MaxValue) big = true; break;
                    case double: any = true; dbl = true; break;
                    case string x: str = true; dates &= DateText.IsMatch(x); break;
                    case byte[]: blob = true; break;
                }
            }
            // expressions such as GETDATE(), CONVERT(datetime, ...) or DATEADD give datetime text
            c = blob ? new Col { Type = CT.Binary, Len = -1 }
                : str && dates && !any ? new Col { Type = CT.DateTime }
                : str || !any ? new Col { Type = CT.NVarChar, Len = 1 }
                : dbl ? new Col { Type = CT.Float }
                : new Col { Type = CT.Int, Len = big ? 8 : 4 };
        }
        if (c.Type == CT.NVarChar && c.Len >= 0)
        {
            int max = 0;
            foreach (var r in rows) if (r[i] is not DBNull and not null) max = Math.Max(max, Str(r[i]).Length);
            if (max > c.Len) c.Len = max > 4000 ? -1 : max;
        }
        return c;
    }

    // SQLite value → .NET value for the column's TDS type (null when it does not convert).
    public static object To(Col c, object v)
    {
        if (v is null or DBNull) return null;
        switch (c.Type)
        {
            case CT.Int:
                if (v is long l) return l;
                if (v is double d) return (long)Math.Truncate(d);
                var si = Str(v).Trim();
                if (si == "") return 0L;
                if (long.TryParse(si, NumberStyles.Integer, Inv, out var li)) return li;
                return double.TryParse(si, NumberStyles.Float, Inv, out var di) ? (long)Math.Truncate(di) : null;
            case CT.Bit:
                if (v is long lb) return lb != 0;
                if (v is double db) return db != 0;
                var sb = Str(v).Trim();
                return sb == "1" || sb.Equals("true", StringComparison.OrdinalIgnoreCase);
            case CT.Float:
                if (v is long lf) return (double)lf;
                if (v is double) return v;
                var sf = Str(v).Trim();
                if (sf == "") return 0d;
                return double.TryParse(sf, NumberStyles.Float, Inv, out var df) ? df : null;
            case CT.Decimal:
                decimal m;
                try
                {
                    if (v is long lm) m = lm;
                    else if (v is double dm) m = (decimal)dm;
                    else if (!decimal.TryParse(Str(v).Trim(), NumberStyles.Float, Inv, out m)) return null;
                    return Math.Round(m, c.Scale, MidpointRounding.AwayFromZero);
                }
                catch (OverflowException) { return null; }
            case CT.DateTime:
                return Date(v, 0, out var dt) ? dt : null;
            case CT.Binary:
                return v is byte[] ? v : Encoding.UTF8.GetBytes(Str(v));
            default:
                return Str(v);
        }
    }

    public static string Str(object v) => v switch
    {
        null or DBNull => null,
        string s => s,
        double d => d.ToString("R", Inv),
        byte[] b => "0x" + System.Convert.ToHexString(b),
        IFormattable f => f.ToString(null, Inv),
        _ => v.ToString(),
    };

    public static object ToSqlite(object v) => v switch
    {
        null or DBNull => DBNull.Value,
        bool b => b ? 1L : 0L,
        DateTime d => Fmt(d),
        decimal m => m.ToString(Inv),
        float f => (double)f,
        Guid g => g.ToString().ToUpperInvariant(),
        byte or short or int or long => System.Convert.ToInt64(v),
        _ => v,
    };

    public static string Fmt(DateTime d) => d.ToString(d.Millisecond == 0 ? "yyyy-MM-dd HH:mm:ss" : "yyyy-MM-dd HH:mm:ss.fff", Inv);

    static readonly string[] Iso = { "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss.FFFFFFF", "yyyy-MM-ddTHH:mm:ss" };
    static readonly string[] Other = { "yyyyMMdd", "yyyyMMdd HH:mm:ss", "yyyyMMdd HH:mm", "yyyy/MM/dd", "yyyy/MM/dd HH:mm:ss", "yyyy/MM/dd HH:mm" };

    // T-SQL string → datetime conversion (style 101/103/104/105/112 or the usual ISO/unseparated forms).
    public static bool Date(object v, long style, out DateTime d, bool isoOnly = false)
    {
        d = default;
        switch (v)
        {
            case null or DBNull: return false;
            case DateTime x: d = x; return true;
            case long l: d = new DateTime(1900, 1, 1).AddDays(l); return !isoOnly;
            case double f: d = new DateTime(1900, 1, 1).AddDays(f); return !isoOnly;
        }
        var s = Str(v).Trim();
        if (s == "") { d = new DateTime(1900, 1, 1); return !isoOnly; }
        var st = DateTimeStyles.AllowWhiteSpaces;
        if (DateTime.TryParseExact(s, Iso, Inv, st, out d)) return true;
        if (isoOnly) return false;
        string[] byStyle = style switch
        {
            103 or 3 => new[] { "dd/MM/yyyy", "d/M/yyyy", "dd/MM/yyyy HH:mm:ss", "dd/MM/yyyy HH:mm" },
            104 or 4 => new[] { "dd.MM.yyyy", "d.M.yyyy" },
            105 or 5 => new[] { "dd-MM-yyyy", "d-M-yyyy" },
            _ => new[] { "MM/dd/yyyy", "M/d/yyyy", "MM/dd/yyyy HH:mm:ss", "MM/dd/yyyy HH:mm" },
        };
        if (DateTime.TryParseExact(s, byStyle, Inv, st, out d) || DateTime.TryParseExact(s, Other, Inv, st, out d)) return true;
        if (Regex.IsMatch(s, @"^\d{1,2}:\d{2}(:\d{2}(\.\d+)?)?$") && TimeSpan.TryParse(s, Inv, out var ts)) { d = new DateTime(1900, 1, 1) + ts; return true; }
        return DateTime.TryParse(s, Inv, st, out d);
    }

    static string Style(DateTime d, long style) => style switch
    {
        1 or 101 => d.ToString("MM/dd/yyyy", Inv),
        3 or 103 => d.ToString("dd/MM/yyyy", Inv),
        4 or 104 => d.ToString("dd.MM.yyyy", Inv),
        5 or 105 => d.ToString("dd-MM-yyyy", Inv),
        8 or 108 => d.ToString("HH:mm:ss", Inv),
        11 or 111 => d.ToString("yyyy/MM/dd", Inv),
        12 or 112 => d.ToString("yyyyMMdd", Inv),
        23 => d.ToString("yyyy-MM-dd", Inv),
        20 or 120 => d.ToString("yyyy-MM-dd HH:mm:ss", Inv),
        21 or 121 => d.ToString("yyyy-MM-dd HH:mm:ss.fff", Inv),
        126 => d.ToString("yyyy-MM-ddTHH:mm:ss.fff", Inv),
        114 => d.ToString("HH:mm:ss:fff", Inv),
        _ => Fmt(d),
    };

    // CONVERT(type, value[, style]) / CAST(value AS type).
    public static object Convert(string type, object v, long style, bool tryOnly)
    {
        if (v is null or DBNull) return null;
        var c = FromDecl(type);
        string s = Str(v);
        string name = Regex.Match(type, "^[a-z0-9_]+").Value;
        switch (c.Type)
        {
            case CT.Int:
            case CT.Bit:
                {
                    // An integer converted to bit comes back unchanged here, so CONVERT(bit, 5)
                    // gives 5, where SQL Server gives 1.
                    if (v is long) return v;
                    if (v is double d) return (long)Math.Truncate(d);
                    if (s.Trim() == "") return 0L;
                    if (long.TryParse(s.Trim(), NumberStyles.Integer, Inv, out var l)) return c.Type == CT.Bit ? (l != 0 ? 1L : 0L) : l;
                    if (tryOnly) return null;
                    throw new InvalidOperationException($"Conversion failed when converting the nvarchar value '{s}' to data type {name}.");
                }
            case CT.Float:
            case CT.Decimal:
                {
                    // Decimal targets return a double rounded with Math.Round's default banker's
                    // rounding, so 2.5 to decimal(2,0) gives 2, where SQL Server rounds half away
                    // from zero and gives 3. An empty string also gives 0 for decimal, where SQL
                    // Server raises a conversion error.
                    if (v is long or double) return c.Type == CT.Decimal ? Math.Round(System.Convert.ToDouble(v), c.Scale) : v;
                    if (s.Trim() == "") return 0d;
                    if (double.TryParse(s.Trim(), NumberStyles.Float, Inv, out var d)) return c.Type == CT.Decimal ? Math.Round(d, c.Scale) : d;
                    if (tryOnly) return null;
                    throw new InvalidOperationException($"Error converting data type nvarchar to {name}.");
                }
            case CT.DateTime:
                if (Date(v, style, out var dt)) return name == "date" ? dt.ToString("yyyy-MM-dd", Inv) : Fmt(dt);
                if (tryOnly) return null;
                throw new InvalidOperationException("Conversion failed when converting date and/or time from character string.");
            case CT.NVarChar:
                if (style > 0 && v is string && Date(v, 0, out var ds, isoOnly: true)) s = Style(ds, style);
                // Text is cut only when the type has an explicit length, so CONVERT(nvarchar, x)
                // keeps the whole text, where SQL Server uses a default length of 30.
                return c.Len > 0 && s.Length > c.Len && type.Contains('(') ? s[..c.Len] : s;
            default: return v;
        }
    }

    static readonly ConcurrentDictionary<string, Regex> LikeCache = new();

    // T-SQL LIKE: % _ [set] [^set], case-insensitive.
    public static bool Like(string pattern, string value, char? esc)
    {
        var rx = LikeCache.GetOrAdd(pattern + "\u0001" + esc, _ =>
        {
            var sb = new StringBuilder("^");
            for (int i = 0; i < pattern.Length; i++)
            {
                char ch = pattern[i];
                if (esc != null && ch == esc && i + 1 < pattern.Length) { sb.Append(Regex.Escape(pattern[++i].ToString())); continue; }
                if (ch == '%') sb.Append(".*");
                else if (ch == '_') sb.Append('.');
                else if (ch == '[' && pattern.IndexOf(']', i + 1) is int e && e > i + 1)
                {
                    var set = pattern.Substring(i + 1, e - i - 1);
                    bool neg = set.StartsWith('^');
                    if (neg) set = set[1..];
                    sb.Append('[').Append(neg ? "^" : "").Append(set.Replace("\\", "\\\\").Replace("[", "\\[")).Append(']');
                    i = e;
                }
                else sb.Append(Regex.Escape(ch.ToString()));
            }
            return new Regex(sb.Append('$').ToString(), RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);
        });
        return rx.IsMatch(value.TrimEnd(' ')) || rx.IsMatch(value);
    }

    /// <summary>
    /// Any part not listed here, such as week or quarter, counts whole days, where SQL Server
    /// counts week or quarter boundaries. Add and Part likewise fall back to days.
    /// </summary>
    static long Diff(string part, DateTime a, DateTime b) => part.ToLowerInvariant() switch
    {
        "year" or "yy" or "yyyy" => b.Year - a.Year,
        "month" or "mm" or "m" => (b.Year - a.Year) * 12 + b.Month - a.Month,
        "hour" or "hh" => (long)(b.Date.AddHours(b.Hour) - a.Date.AddHours(a.Hour)).TotalHours,
        "minute" or "mi" or "n" => (long)(Trunc(b, TimeSpan.TicksPerMinute) - Trunc(a, TimeSpan.TicksPerMinute)).TotalMinutes,
        "second" or "ss" or "s" => (long)(Trunc(b, TimeSpan.TicksPerSecond) - Trunc(a, TimeSpan.TicksPerSecond)).TotalSeconds,
        _ => (b.Date - a.Date).Days,
    };

    static DateTime Trunc(DateTime d, long unit) => new(d.Ticks - d.Ticks % unit);

    static DateTime Add(string part, long n, DateTime d) => part.ToLowerInvariant() switch
    {
        "year" or "yy" or "yyyy" => d.AddYears((int)n),
        "month" or "mm" or "m" => d.AddMonths((int)n),
        "week" or "wk" or "ww" => d.AddDays(7 * n),
        "hour" or "hh" => d.AddHours(n),
        "minute" or "mi" or "n" => d.AddMinutes(n),
        "second" or "ss" or "s" => d.AddSeconds(n),
        _ => d.AddDays(n),
    };

    static object Part(string part, DateTime d) => part.ToLowerInvariant() switch
    {
        "year" or "yy" or "yyyy" => d.Year,
        "month" or "mm" or "m" => d.Month,
        "hour" or "hh" => d.Hour,
        "minute" or "mi" or "n" => d.Minute,
        "second" or "ss" or "s" => d.Second,
        "weekday" or "dw" => (int)d.DayOfWeek + 1,
        "dayofyear" or "dy" or "y" => d.DayOfYear,
        _ => d.Day,
    };

    static DateTime D(object v) => Date(v, 0, out var d) ? d
        : throw new InvalidOperationException("Conversion failed when converting date and/or time from character string.");

    public static void Register(SqliteConnection c, string dbName)
    {
        c.CreateCollation("TSQL", (a, b) => string.Compare(a.TrimEnd(' '), b.TrimEnd(' '), StringComparison.OrdinalIgnoreCase));
        c.CreateFunction("like", (string p, string v) => p == null || v == null ? (bool?)null : Like(p, v, null));
        c.CreateFunction("like", (string p, string v, string e) => p == null || v == null ? (bool?)null : Like(p, v, string.IsNullOrEmpty(e) ? null : e[0]));
        c.CreateFunction("__len", (object v) => Str(v)?.TrimEnd(' ').Length);
        c.CreateFunction("__datalength", (object v) => v is byte[] b ? b.Length : Str(v) is string s ? s.Length * 2 : (int?)null);
        // A negative length is clamped to 0 here and gives an empty string, where SQL Server's
        // LEFT and RIGHT raise an invalid length error.
        c.CreateFunction("__left", (string s, long n) => s?[..(int)Math.Clamp(n, 0, s.Length)]);
        c.CreateFunction("__right", (string s, long n) => s?[(s.Length - (int)Math.Clamp(n, 0, s.Length))..]);
        c.CreateFunction("__charindex", (string f, string s) => f == null || s == null ? (long?)null : s.IndexOf(f, StringComparison.OrdinalIgnoreCase) + 1);
        c.CreateFunction("__charindex", (string f, string s, long start) => f == null || s == null ? (long?)null
            : start > s.Length ? 0 : s.IndexOf(f, (int)Math.Max(start - 1, 0), StringComparison.OrdinalIgnoreCase) + 1);
        c.CreateFunction("__stuff", (string s, long start, long len, string r) =>
            s == null || start < 1 || start > s.Length || len < 0 ? null : s[..(int)(start - 1)] + r + s[(int)Math.Min(s.Length, start - 1 + len)..]);
        c.CreateFunction("__replicate", (string s, long n) => s == null || n < 0 ? null : string.Concat(Enumerable.Repeat(s, (int)n)));
        // A negative count gives an empty string here, where SQL Server's SPACE returns NULL.
        c.CreateFunction("__space", (long n) => new string(' ', (int)Math.Max(n, 0)));
        c.CreateFunction("__ceiling", (double? d) => d == null ? (double?)null : Math.Ceiling(d.Value));
        c.CreateFunction("__floor", (double? d) => d == null ? (double?)null : Math.Floor(d.Value));
        c.CreateFunction("__isnumeric", (object v) => v is long or double || double.TryParse(Str(v), NumberStyles.Float, Inv, out _) ? 1L : 0L);
        c.CreateFunction<string>("__getdate", () => Fmt(DateTime.Now));
        c.CreateFunction<string>("__newid", () => Guid.NewGuid().ToString().ToUpperInvariant());
        c.CreateFunction("__day", (object v) => v is null or DBNull ? (long?)null : D(v).Day);
        c.CreateFunction("__month", (object v) => v is null or DBNull ? (long?)null : D(v).Month);
        c.CreateFunction("__year", (object v) => v is null or DBNull ? (long?)null : D(v).Year);
        c.CreateFunction("__dateadd", (string p, long n, object v) => v is null or DBNull ? null : Fmt(Add(p, n, D(v))));
        c.CreateFunction("__datediff", (string p, object a, object b) => a is null or DBNull || b is null or DBNull ? (long?)null : Diff(p, D(a), D(b)));
        c.CreateFunction("__datepart", (string p, object v) => v is null or DBNull ? null : Part(p, D(v)));
        c.CreateFunction("__convert", (string t, object v) => Convert(t, v, 0, false));
        c.CreateFunction("__convert", (string t, object v, long st) => Convert(t, v, st, false));
        c.CreateFunction("__try_convert", (string t, object v) => Convert(t, v, 0, true));
        c.CreateFunction("__try_convert", (string t, object v, long st) => Convert(t, v, st, true));
        c.CreateFunction("__dtnorm", (object v, string type) => v is string && Date(v, 0, out var d) ? (type == "date" ? d.ToString("yyyy-MM-dd", Inv) : Fmt(d)) : v);
        c.CreateFunction("__objname", (string n) => n?.Split('.')[^1].Trim('[', ']', '"'));
        c.CreateFunction("__typename", (string d) => Regex.Match(d ?? "", "^[a-z0-9_]+").Value);
        c.CreateFunction("__typelen", (string d) => FromDecl(d ?? "") is { Type: CT.NVarChar or CT.Binary } x && Regex.IsMatch(d, "char|binary") ? x.Len : (int?)null);
        c.CreateFunction<string>("db_name", () => dbName, true);
    }
}
