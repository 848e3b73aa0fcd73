// Stand-in for Microsoft SQL Server: the TDS 7.4 wire protocol side (PRELOGIN, LOGIN7, SQL batch, RPC sp_executesql,
// transaction manager requests, attention) for one client connection. Statements are run by Engine.cs.
using System.Buffers.Binary;
using System.Data.SqlTypes;
using System.Globalization;
using System.Net.Sockets;
using System.Numerics;
using System.Text;

namespace SqlServerStub;

sealed class TdsSession
{
    readonly TcpClient client;
    readonly Stream ns;
    readonly Store store;
    readonly Session s = new();
    int packetSize = 4096;
    bool resetAck;
    /// <summary>
    /// The same collation is reported at login and for every character column of every database,
    /// whereas SQL Server reports each database's and each column's own collation.
    /// </summary>
    public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS

    public TdsSession(TcpClient c, Store st) { client = c; ns = c.GetStream(); store = st; }

    public void Run()
    {
        try
        {
            while (true)
            {
                var (type, status, data) = ReadMessage();
                if (type < 0) break;
                if ((status & 0x18) != 0) { s.Reset(); resetAck = true; }
                try { Handle(type, data); }
                catch (Exception e) when (e is not IOException and not SocketException)
                {
                    var w = new TW(); w.Error(new SqlError(50000, "Request not understood by this server: " + e.Message)); w.Done(0xFD, 2, 0, 0); Send(w);
                }
            }
        }
        catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException) { }
        catch (Exception e) { Console.Error.WriteLine("session error: " + e); }
        finally { client.Close(); }
    }

    void Handle(int type, byte[] data)
    {
        switch (type)
        {
            case 0x12: SendPrelogin(); break;
            case 0x10: if (!Login(data)) client.Close(); break;
            case 0x01: Batch(Encoding.Unicode.GetString(data, SkipHeaders(data), data.Length - SkipHeaders(data))); break;
            case 0x03: Rpc(data); break;
            case 0x0E: Transaction(data); break;
            // Requests are read one at a time, so an attention arrives only after the request
            // before it has run to the end and sent its results. Here it is merely acknowledged
            // and cancels nothing, unlike SQL Server, which stops the running batch.
            case 0x06: var w = new TW(); w.Done(0xFD, 0x20, 0, 0); Send(w); break;
            default: var e = new TW(); e.Error(new SqlError(50000, "Unsupported request type " + type)); e.Done(0xFD, 2, 0, 0); Send(e); break;
        }
    }

    (int, byte, byte[]) ReadMessage()
    {
        var body = new MemoryStream();
        var h = new byte[8];
        int type; byte status;
        do
        {
            if (!ReadFull(h, 8)) return (-1, 0, null);
            type = h[0]; status = h[1];
            int len = BinaryPrimitives.ReadUInt16BigEndian(h.AsSpan(2));
            var p = new byte[len - 8];
            if (!ReadFull(p, p.Length)) return (-1, 0, null);
            body.Write(p);
        } while ((status & 1) == 0);
        return (type, status, body.ToArray());
    }

    bool ReadFull(byte[] b, int n)
    {
        for (int o = 0; o < n;) { int r = ns.Read(b, o, n - o); if (r <= 0) return false; o += r; }
        return true;
    }

    void Send(TW w, byte type = 0x04)
    {
        var data = w.ToArray();
        int max = packetSize - 8, off = 0;
        byte id = 1;
        do
        {
            int n = Math.Min(max, data.Length - off);
            var p = new byte[n + 8];
            p[0] = type; p[1] = (byte)(off + n >= data.Length ? 1 : 0);
            BinaryPrimitives.WriteUInt16BigEndian(p.AsSpan(2), (ushort)(n + 8));
            p[4] = 0; p[5] = 51; p[6] = id++;
            Array.Copy(data, off, p, 8, n);
            ns.Write(p);
            off += n;
        } while (off < data.Length);
        ns.Flush();
    }

    static int SkipHeaders(byte[] d) => d.Length >= 4 ? BinaryPrimitives.ReadInt32LittleEndian(d) : 0;

    void SendPrelogin()
    {
        // options: VERSION, ENCRYPTION (ENCRYPT_NOT_SUP), INSTOPT, THREADID, MARS
        byte[][] vals = { new byte[] { 12, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
        // No encryption is offered, so the login and all later traffic go unencrypted, whereas SQL
        // Server encrypts at least the login packet.
        var w = new TW();
        int off = vals.Length * 5 + 1;
        for (int i = 0; i < vals.Length; i++)
        {
            w.U8((byte)i); w.U8((byte)(off >> 8)); w.U8((byte)off); w.U8(0); w.U8((byte)vals[i].Length);
            off += vals[i].Length;
        }
        w.U8(0xFF);
        foreach (var v in vals) w.Bytes(v);
        Send(w);
    }

    bool Login(byte[] d)
    {
        int reqSize = BinaryPrimitives.ReadInt32LittleEndian(d.AsSpan(8));
        string Field(int at) { int ib = BinaryPrimitives.ReadUInt16LittleEndian(d.AsSpan(at)), cch = BinaryPrimitives.ReadUInt16LittleEndian(d.AsSpan(at + 2)); return Encoding.Unicode.GetString(d, ib, cch * 2); }
        // Any user name and password are accepted and only the database name is checked, unlike
        // SQL Server, which fails the login for an unknown user or a wrong password.
        string user = Field(40), dbName = Field(68);
        if (dbName == "") dbName = "master";
        var w = new TW();
        var db = store.Get(dbName);
        if (db == null)
        {
            w.Error(new SqlError(4060, $"Cannot open database \"{dbName}\" requested by the login. The login failed.", 11));
            w.Error(new SqlError(18456, $"Login failed for user '{user}'.", 14));
            w.Done(0xFD, 2, 0, 0);
            Send(w);
            return false;
        }
        s.Db = s.LoginDb = db.Name;
        packetSize = reqSize >= 512 && reqSize <= 32767 ? reqSize : 4096;
        w.EnvChange(1, db.Name, "master");
        w.U8(0xE3); w.U16((ushort)(1 + 1 + Collation.Length + 1)); w.U8(7); w.U8((byte)Collation.Length); w.Bytes(Collation); w.U8(0);
        w.EnvChange(2, "us_english", "");
        var name = "Microsoft SQL Server";
        w.U8(0xAD); w.U16((ushort)(1 + 4 + 1 + name.Length * 2 + 4));
        w.U8(1); w.Bytes(new byte[] { 0x74, 0, 0, 4 }); w.BVarChar(name); w.Bytes(new byte[] { 12, 0, 0x07, 0xD0 });
        w.EnvChange(4, packetSize.ToString(), "4096");
        w.Done(0xFD, 0, 0, 0);
        Send(w);
        return true;
    }

    static readonly bool Trace = Environment.GetEnvironmentVariable("SQLSTUB_TRACE") == "1";

    void Batch(string sql)
    {
        if (Trace) Console.WriteLine($"[{s.Db}] batch: {sql}");
        var w = new TW();
        var results = new Engine(store, s).Run(sql, new Dictionary<string, object>());
        WriteResults(w, results, 0xFD);
        Send(w);
    }

    void Transaction(byte[] d)
    {
        // Transactions are acknowledged only: each statement is committed as it runs.
        int p = SkipHeaders(d);
        int req = BinaryPrimitives.ReadUInt16LittleEndian(d.AsSpan(p));
        var w = new TW();
        byte env = req == 5 ? (byte)8 : req == 7 ? (byte)9 : req == 8 ? (byte)10 : (byte)0;
        if (env != 0)
        {
            // Every transaction gets the same descriptor, where SQL Server hands out a distinct
            // one for each transaction.
            var desc = new byte[] { 1, 0, 0, 0, 0, 0, 0, 0 };
            w.U8(0xE3); w.U16(11); w.U8(env);
            if (env == 8) { w.U8(8); w.Bytes(desc); w.U8(0); } else { w.U8(0); w.U8(8); w.Bytes(desc); }
        }
        w.Done(0xFD, 0, 0, 0);
        Send(w);
    }

    void Rpc(byte[] d)
    {
        int p = SkipHeaders(d);
        var w = new TW();
        var r = new Reader(d, p);
        int nameLen = r.U16();
        string proc = nameLen == 0xFFFF ? "#" + r.U16() : r.Str(nameLen);
        r.U16(); // option flags
        var args = new List<(string name, object val)>();
        try
        {
            while (r.Pos < d.Length && d[r.Pos] != 0x80 && d[r.Pos] != 0xFF)
            {
                string pn = r.Str(r.U8());
                r.U8(); // status
                args.Add((pn, r.Value()));
            }
        }
        catch (NotSupportedException e)
        {
            w.Error(new SqlError(8009, e.Message)); w.Done(0xFE, 2, 0, 0); Send(w); return;
        }
        // Only sp_executesql, by name or by its numeric ID, and sp_reset_connection are run. Every
        // other procedure, system or user, gets error 2812, whereas SQL Server runs its system
        // procedures and any procedure created in the database.
        if (proc == "#10" || proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
        {
            var pars = new Dictionary<string, object>();
            if (Trace) Console.WriteLine($"[{s.Db}] rpc: {args.FirstOrDefault().val} | {string.Join(", ", args.Skip(1).Select(a => a.name + "=" + a.val))}");
            for (int i = 2; i < args.Count; i++) pars[args[i].name.ToLowerInvariant()] = args[i].val;
            var saved = (s.FmtOnly, s.Browse, s.NoCount); // SET inside sp_executesql lasts for that call only
            var results = new Engine(store, s).Run(args.Count > 0 ? args[0].val as string ?? "" : "", pars);
            (s.FmtOnly, s.Browse, s.NoCount) = saved;
            WriteResults(w, results, 0xFF);
        }
        else if (proc.Equals("sp_reset_connection", StringComparison.OrdinalIgnoreCase)) { s.Reset(); w.Done(0xFE, 0, 0, 0); }
        else { w.Error(new SqlError(2812, $"Could not find stored procedure '{proc}'.")); w.Done(0xFE, 2, 0, 0); }
        Send(w);
    }

    void WriteResults(TW w, List<Result> results, byte doneToken)
    {
        if (resetAck) { w.U8(0xE3); w.U16(3); w.U8(18); w.U8(0); w.U8(0); resetAck = false; } // reset connection acknowledged
        bool rpc = doneToken == 0xFF, error = false;
        foreach (var res in results)
        {
            if (res.Error != null) { w.Error(res.Error); error = true; break; }
            if (res.NewDb != null) { w.EnvChange(1, res.NewDb, ""); continue; }
            ushort status = 1;
            if (res.Cols != null)
            {
                w.ColMetadata(res.Cols);
                if (res.Browse) w.BrowseInfo(res.Cols);
                foreach (var row in res.Rows) w.Row(res.Cols, row);
            }
            if (res.Count >= 0 && !s.NoCount) status |= 0x10;
            w.Done(doneToken, status, res.CurCmd, Math.Max(res.Count, 0));
        }
        if (rpc)
        {
            // The return status is always 0 and output parameters never get values back, unlike
            // SQL Server, which sends a value for each output parameter.
            if (!error) { w.U8(0x79); w.I32(0); }
            w.Done(0xFE, (ushort)(error ? 2 : 0), 0xE0, 0);
        }
        else if (error || w.LastDone < 0) w.Done(0xFD, (ushort)(error ? 2 : 0), 0, 0);
        else w.ClearMore();
    }
}

// Reads RPC parameter TYPE_INFO and values.
sealed class Reader
{
    readonly byte[] d; public int Pos;
    public Reader(byte[] data, int pos) { d = data; Pos = pos; }
    public byte U8() => d[Pos++];
    public int U16() { int v = BinaryPrimitives.ReadUInt16LittleEndian(d.AsSpan(Pos)); Pos += 2; return v; }
    public int I32() { int v = BinaryPrimitives.ReadInt32LittleEndian(d.AsSpan(Pos)); Pos += 4; return v; }
    public byte[] Take(int n) { var b = d.AsSpan(Pos, n).ToArray(); Pos += n; return b; }
    public string Str(int chars) => Encoding.Unicode.GetString(Take(chars * 2));

    public object Value()
    {
        byte t = U8();
        switch (t)
        {
            case 0x1F: return DBNull.Value;
            case 0x30: return (int)U8();
            case 0x32: return U8() != 0;
            case 0x34: return (int)(short)U16();
            case 0x38: return I32();
            case 0x7F: return BitConverter.ToInt64(Take(8));
            case 0x3B: return (double)BitConverter.ToSingle(Take(4));
            case 0x3E: return BitConverter.ToDouble(Take(8));
            case 0x3D: return DateTimeValue(Take(8));
            case 0x26: case 0x68: case 0x6D: case 0x6F: case 0x6E: case 0x24:
                {
                    U8(); int n = U8(); if (n == 0) return DBNull.Value;
                    var b = Take(n);
                    return t switch
                    {
                        0x26 => n == 1 ? b[0] : n == 2 ? BitConverter.ToInt16(b) : n == 4 ? BitConverter.ToInt32(b) : (object)BitConverter.ToInt64(b),
                        0x68 => b[0] != 0,
                        0x6D => n == 4 ? BitConverter.ToSingle(b) : BitConverter.ToDouble(b),
                        0x6F => n == 4 ? new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(b)).AddMinutes(BitConverter.ToUInt16(b, 2)) : DateTimeValue(b),
                        0x6E => n == 4 ? BitConverter.ToInt32(b) / 10000m : ((long)BitConverter.ToInt32(b) << 32 | BitConverter.ToUInt32(b, 4)) / 10000m,
                        _ => new Guid(b),
                    };
                }
            case 0x6A: case 0x6C:
                {
                    U8(); byte prec = U8(), scale = U8(); int n = U8(); if (n == 0) return DBNull.Value;
                    bool pos = U8() == 1; var mag = Take(n - 1);
                    var bi = new BigInteger(mag, isUnsigned: true);
                    return (pos ? 1 : -1) * (decimal)bi / (decimal)BigInteger.Pow(10, scale);
                }
            case 0x28: case 0x29: case 0x2A:
                {
                    byte scale = t == 0x28 ? (byte)0 : U8(); int n = U8(); if (n == 0) return DBNull.Value;
                    var b = Take(n);
                    int tlen = t == 0x28 ? 0 : n - (t == 0x29 ? 0 : 3);
                    long units = 0; for (int i = tlen - 1; i >= 0; i--) units = units << 8 | b[i];
                    var time = TimeSpan.FromTicks(units * (long)Math.Pow(10, 7 - scale));
                    if (t == 0x29) return time.ToString();
                    int days = b[tlen] | b[tlen + 1] << 8 | b[tlen + 2] << 16;
                    return new DateTime(1, 1, 1).AddDays(days) + time;
                }
            case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
                {
                    int max = U16();
                    bool text = t != 0xA5 && t != 0xAD;
                    if (text) Take(5);
                    byte[] b;
                    if (max == 0xFFFF)
                    {
                        ulong total = BitConverter.ToUInt64(Take(8));
                        if (total == ulong.MaxValue) return DBNull.Value;
                        var ms = new MemoryStream();
                        for (int n; (n = I32()) != 0;) ms.Write(Take(n));
                        b = ms.ToArray();
                    }
                    else { int n = U16(); if (n == 0xFFFF) return DBNull.Value; b = Take(n); }
                    if (!text) return b;
                    return t == 0xE7 || t == 0xEF ? Encoding.Unicode.GetString(b) : Encoding.Latin1.GetString(b);
                }
            case 0x63: case 0x23: case 0x22:
                {
                    I32(); if (t != 0x22) Take(5);
                    int n = I32(); if (n == -1) return DBNull.Value;
                    var b = Take(n);
                    return t == 0x63 ? Encoding.Unicode.GetString(b) : t == 0x23 ? Encoding.Latin1.GetString(b) : b;
                }
            // Parameter types with no case here, such as table-valued, xml or sql_variant, reach
            // Rpc as error 8009, where SQL Server accepts them.
            default: throw new NotSupportedException($"Parameter type 0x{t:X2} is not supported by this server.");
        }
    }

    static DateTime DateTimeValue(byte[] b) =>
        new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(b)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(b, 4) / 0.3));
}

// Token writer.
sealed class TW
{
    public readonly MemoryStream Data = new();
    public long LastDone = -1;
    public byte[] ToArray() => Data.ToArray();
    public void U8(byte v) => Data.WriteByte(v);
    public void U16(ushort v) { Span<byte> b = stackalloc byte[2]; BinaryPrimitives.WriteUInt16LittleEndian(b, v); Data.Write(b); }
    public void I32(int v) { Span<byte> b = stackalloc byte[4]; BinaryPrimitives.WriteInt32LittleEndian(b, v); Data.Write(b); }
    public void I64(long v) { Span<byte> b = stackalloc byte[8]; BinaryPrimitives.WriteInt64LittleEndian(b, v); Data.Write(b); }
    public void Bytes(byte[] b) => Data.Write(b);
    public void BVarChar(string s) { U8((byte)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    public void UsVarChar(string s) { U16((ushort)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

    public void Done(byte token, ushort status, ushort cmd, long count)
    {
        LastDone = Data.Position;
        U8(token); U16(status); U16(cmd); I64(count);
    }

    public void ClearMore()
    {
        var b = Data.GetBuffer();
        b[LastDone + 1] &= 0xFE;
    }

    public void EnvChange(byte type, string nv, string ov)
    {
        U8(0xE3); U16((ushort)(1 + 1 + nv.Length * 2 + 1 + ov.Length * 2)); U8(type); BVarChar(nv); BVarChar(ov);
    }

    public void Error(SqlError e)
    {
        // The server name is always STUB and the line number always 1, unlike SQL Server, which
        // reports its instance name and the line of the batch that failed.
        string msg = e.Message.Length > 4000 ? e.Message[..4000] : e.Message, server = "STUB";
        U8(0xAA);
        U16((ushort)(4 + 1 + 1 + 2 + msg.Length * 2 + 1 + server.Length * 2 + 1 + 4));
        I32(e.Number); U8(1); U8(e.Class); UsVarChar(msg); BVarChar(server); BVarChar(""); I32(1);
    }

    public void ColMetadata(List<Col> cols)
    {
        U8(0x81); U16((ushort)cols.Count);
        foreach (var c in cols)
        {
            I32(0);
            ushort flags = c.NotNull ? (ushort)0 : (ushort)1;
            if (c.BaseTable != null) flags |= 0x08; // updatable (SqlClient reads bit 3)
            if (c.Identity) flags |= 0x10;
            U16(flags);
            // Anything that is not integer, bit, float, decimal, datetime or binary is sent as
            // nvarchar, whereas SQL Server sends each column's declared type, such as varchar or
            // char.
            switch (c.Type)
            {
                case CT.Int when Fixed(c): U8(c.Len switch { 1 => 0x30, 2 => 0x34, 4 => 0x38, _ => 0x7F }); break;
                case CT.Bit when Fixed(c): U8(0x32); break;
                case CT.Float when Fixed(c): U8(0x3E); break;
                case CT.DateTime when Fixed(c): U8(0x3D); break;
                case CT.Int: U8(0x26); U8((byte)c.Len); break;
                case CT.Bit: U8(0x68); U8(1); break;
                case CT.Float: U8(0x6D); U8(8); break;
                case CT.Decimal: U8(0x6A); U8(DecLen(c.Prec)); U8(c.Prec); U8(c.Scale); break;
                case CT.DateTime: U8(0x6F); U8(8); break;
                case CT.Binary: U8(0xA5); U16(c.Len < 0 ? (ushort)0xFFFF : (ushort)c.Len); break;
                default: U8(0xE7); U16(c.Len < 0 ? (ushort)0xFFFF : (ushort)(c.Len * 2)); Bytes(TdsSession.Collation); break;
            }
            BVarChar(c.Name.Length > 128 ? c.Name[..128] : c.Name);
        }
    }

    // TABNAME and COLINFO (browse mode, used by CommandBehavior.KeyInfo / SqlCommandBuilder).
    public void BrowseInfo(List<Col> cols)
    {
        var tables = cols.Where(c => c.BaseTable != null).Select(c => c.BaseTable).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
        var t = new TW();
        foreach (var n in tables) { t.U8(1); t.UsVarChar(n); }
        U8(0xA4); U16((ushort)t.Data.Length); Bytes(t.ToArray());
        var ci = new TW();
        for (int i = 0; i < cols.Count; i++)
        {
            var c = cols[i];
            int tn = c.BaseTable == null ? 0 : tables.FindIndex(x => x.Equals(c.BaseTable, StringComparison.OrdinalIgnoreCase)) + 1;
            bool diff = c.BaseColumn != null && c.BaseColumn != c.Name;
            byte st = (byte)((tn == 0 ? 0x04 : 0) | (c.Key ? 0x08 : 0) | (diff ? 0x20 : 0));
            ci.U8((byte)(i + 1)); ci.U8((byte)tn); ci.U8(st);
            if (diff) ci.BVarChar(c.BaseColumn);
        }
        U8(0xA5); U16((ushort)ci.Data.Length); Bytes(ci.ToArray());
    }

    static byte DecLen(byte p) => (byte)(p <= 9 ? 5 : p <= 19 ? 9 : p <= 28 ? 13 : 17);

    public void Row(List<Col> cols, object[] row)
    {
        U8(0xD1);
        for (int i = 0; i < cols.Count; i++) Value(cols[i], Conv.To(cols[i], row[i]));
    }

    // NOT NULL int/bit/float/datetime columns use the fixed-length types (no length byte), as SQL Server does.
    static bool Fixed(Col c) => c.NotNull && c.Type is CT.Int or CT.Bit or CT.Float or CT.DateTime;

    void Value(Col c, object v)
    {
        bool fix = Fixed(c);
        // A null in a NOT NULL column is sent as 0, false, 0.0 or 1900-01-01, since the
        // fixed-length types have no null form. SQL Server never returns null for such a column.
        if (fix && v == null) v = c.Type switch { CT.Int => 0L, CT.Bit => false, CT.Float => 0d, _ => new DateTime(1900, 1, 1) };
        void Len(byte n) { if (!fix) U8(n); }
        switch (c.Type)
        {
            case CT.Int:
                if (v == null) { U8(0); break; }
                long l = (long)v; Len((byte)c.Len);
                if (c.Len == 1) U8((byte)l); else if (c.Len == 2) U16((ushort)(short)l); else if (c.Len == 4) I32((int)l); else I64(l);
                break;
            case CT.Bit: if (v == null) U8(0); else { Len(1); U8((bool)v ? (byte)1 : (byte)0); } break;
            case CT.Float: if (v == null) U8(0); else { Len(8); Bytes(BitConverter.GetBytes((double)v)); } break;
            case CT.Decimal:
                {
                    if (v == null) { U8(0); break; }
                    var sd = SqlDecimal.ConvertToPrecScale(new SqlDecimal((decimal)v), c.Prec, c.Scale);
                    byte len = DecLen(c.Prec); U8(len); U8(sd.IsPositive ? (byte)1 : (byte)0);
                    var mag = new byte[16]; var data = sd.Data;
                    for (int k = 0; k < 4; k++) BinaryPrimitives.WriteInt32LittleEndian(mag.AsSpan(k * 4), data[k]);
                    Data.Write(mag, 0, len - 1);
                    break;
                }
            case CT.DateTime:
                {
                    if (v == null) { U8(0); break; }
                    var dt = (DateTime)v;
                    int days = (dt.Date - new DateTime(1900, 1, 1)).Days;
                    long ticks = (long)Math.Round(dt.TimeOfDay.TotalMilliseconds * 0.3);
                    if (ticks >= 25920000) { days++; ticks = 0; }
                    Len(8); I32(days); I32((int)ticks);
                    break;
                }
            default:
                {
                    byte[] b = v == null ? null : c.Type == CT.Binary ? (byte[])v : Encoding.Unicode.GetBytes((string)v);
                    if (c.Len >= 0) { if (b == null) U16(0xFFFF); else { U16((ushort)b.Length); Bytes(b); } break; }
                    if (b == null) { I64(-1); break; }
                    I64(b.Length);
                    if (b.Length > 0) { I32(b.Length); Bytes(b); }
                    I32(0);
                    break;
                }
        }
    }
}
