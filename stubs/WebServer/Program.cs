// Stand-in for the outside HTTP servers the program calls, all on one port of 127.0.0.1, told apart by path:
//   insurance gateway (egw.baohiemxahoi.gov.vn): api/token/take, api/qd130/guiHoSoXmlQD4750, api/qd130/checkInKcbQd4750,
//     api/egw/KQNhanLichSuKCB2024; probes (gdbhyt.baohiemxahoi.gov.vn, baohiemxahoi.gov.vn, google.com, api.ipify.org): "/";
//   maker's servers: API/CheckVer.php, API/UpdateVersion.php, API/Check_Register.php (always refuses),
//     API/ThongTinDichVu.php, UPDATE/<file>, dll/<file>, KeyOnline/<user>.lic (always refuses).
// Data: <data>/accounts.json, cards.json, dichvu.json, versions.json; served files: <files>/UPDATE, <files>/dll;
// accepted claims are stored under <runtime>/received/<yyyyMMdd>/ (default runtime/ here, not committed).
// Helper programs (.exe) are served as placeholder text files; libraries (Spire.XLS.dll, dll/System.ValueTuple.dll) are not
// served at all (404), since a text file under a library's name beside the program would break loading it.
// Usage: dotnet run --project stubs/WebServer -- [--port 8088] [--data DIR] [--files DIR] [--runtime DIR] [--token-minutes 30]
using System.Collections.Concurrent;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Web;
using System.Xml;

static class Program
{
    static string DataDir, FilesDir, RuntimeDir;
    static double TokenMinutes = 30;
    static readonly object FileLock = new object();
    static readonly ConcurrentDictionary<string, Token> Tokens = new ConcurrentDictionary<string, Token>();
    static readonly ConcurrentDictionary<string, List<JsonObject>> CardChecks = new ConcurrentDictionary<string, List<JsonObject>>();
    static int Counter;
    static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    record Token(string Username, string PasswordMd5, string IdToken, DateTime Expires);

    static string ProjectDir()   // the folder holding WebServer.csproj, found upward from the build output
    {
        var d = new DirectoryInfo(AppContext.BaseDirectory);
        while (d != null && !File.Exists(Path.Combine(d.FullName, "WebServer.csproj"))) d = d.Parent;
        return d?.FullName ?? Directory.GetCurrentDirectory();
    }

    static void Main(string[] args)
    {
        int port = 8088;
        DataDir = Path.Combine(ProjectDir(), "data");
        FilesDir = Path.Combine(ProjectDir(), "files");
        RuntimeDir = Path.Combine(ProjectDir(), "runtime");
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--port": port = int.Parse(args[i + 1]); break;
                case "--data": DataDir = Path.GetFullPath(args[i + 1]); break;
                case "--files": FilesDir = Path.GetFullPath(args[i + 1]); break;
                case "--runtime": RuntimeDir = Path.GetFullPath(args[i + 1]); break;
                case "--token-minutes": TokenMinutes = double.Parse(args[i + 1], System.Globalization.CultureInfo.InvariantCulture); break;
                default: Console.Error.WriteLine("unknown option " + args[i]); return;
            }
        }
        var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        Console.WriteLine($"WebServer stand-in on http://127.0.0.1:{port}/ data={DataDir} files={FilesDir} runtime={RuntimeDir}");
        while (true)
        {
            var ctx = listener.GetContext();
            Task.Run(() => Handle(ctx));
        }
    }

    static void Handle(HttpListenerContext ctx)
    {
        var req = ctx.Request;
        string path = req.Url.AbsolutePath.Trim('/');
        int status;
        try
        {
            string body = req.HasEntityBody ? new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd() : "";
            var query = HttpUtility.ParseQueryString(req.Url.Query);
            status = Route(ctx, path, query, body);
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine(ex);
            status = Send(ctx, 500, "text/plain", "Lỗi máy chủ: " + ex.Message);
        }
        Console.WriteLine($"{DateTime.Now:HH:mm:ss} {req.HttpMethod} {req.Url.PathAndQuery} -> {status}");
    }

    static int Route(HttpListenerContext ctx, string path, System.Collections.Specialized.NameValueCollection query, string body)
    {
        string p = path.ToLowerInvariant();
        bool post = ctx.Request.HttpMethod == "POST";
        if (p == "")   // probes answer 200; api.ipify.org answers the caller's address
            return Send(ctx, 200, "text/plain", ctx.Request.RemoteEndPoint.Address.ToString());
        if (p == "api/token/take" && post) return TakeToken(ctx, HttpUtility.ParseQueryString(body));
        if (p == "api/qd130/guihosoxmlqd4750" && post) return ReceiveXml(ctx, body, "130");
        if (p == "api/qd130/checkinkcbqd4750" && post) return ReceiveXml(ctx, body, "0");
        if (p == "api/egw/kqnhanlichsukcb2024" && post) return CardHistory(ctx, query, body);
        if (p == "api/checkver.php") return CheckVer(ctx, query["TenPhanMem"]);
        if (p == "api/updateversion.php" && post) return UpdateVersion(ctx, HttpUtility.ParseQueryString(body));
        if (p == "api/check_register.php")   // registration: always refused, never a key or an expiry date
            return SendJson(ctx, 200, new { success = false, ten_cskcb = (string)null, message = $"Mã CSKCB {query["MA_CSKCB"]} chưa đăng ký" });
        if (p == "api/thongtindichvu.php") return ServiceInfo(ctx, query["ma_dich_vu"]);
        if (p.StartsWith("keyonline/"))   // online licence key: always refused
            return Send(ctx, 404, "text/plain", "Không có khóa cho tài khoản này");
        if (p.StartsWith("update/") || p.StartsWith("dll/")) return ServeFile(ctx, path);
        return Send(ctx, 404, "text/plain", "Not found");
    }

    // ---------- insurance gateway ----------
    static int TakeToken(HttpListenerContext ctx, System.Collections.Specialized.NameValueCollection form)
    {
        string user = form["username"] ?? "", pass = form["password"] ?? "";
        var account = ReadArray("accounts.json").FirstOrDefault(a =>
            Str(a, "username") == user && string.Equals(Str(a, "password_md5"), pass, StringComparison.OrdinalIgnoreCase));
        if (account == null)
            return SendJson(ctx, 401, new { maKetQua = "401", thongDiep = "Sai tên đăng nhập hoặc mật khẩu", APIKey = (object)null });
        var token = new Token(user, pass.ToUpperInvariant(), Guid.NewGuid().ToString("N"), DateTime.Now.AddMinutes(TokenMinutes));
        string access = Guid.NewGuid().ToString("N");
        Tokens[access] = token;
        return SendJson(ctx, 200, new
        {
            maKetQua = "200",
            APIKey = new { access_token = access, id_token = token.IdToken, token_type = "Bearer", username = user,
                           expires_in = token.Expires.ToString("yyyy-MM-ddTHH:mm:ss") }
        });
    }

    static Token CheckToken(string access, string idToken, string passwordMd5, string user)
    {
        if (access == null || !Tokens.TryGetValue(access, out var t)) return null;
        if (t.Expires < DateTime.Now) { Tokens.TryRemove(access, out _); return null; }
        bool ok = t.IdToken == idToken && string.Equals(t.PasswordMd5, passwordMd5, StringComparison.OrdinalIgnoreCase) && t.Username == user;
        return ok ? t : null;
    }

    // Body (API_GUI_XML): {username, loaiHoSo ("130" claim / "0" check-in), maTinh, maCSKCB, fileHS}.
    static int ReceiveXml(HttpListenerContext ctx, string body, string kind)
    {
        var req = JsonNode.Parse(body) as JsonObject ?? new JsonObject();
        string user = Field(req, "username");
        var h = ctx.Request.Headers;
        if (CheckToken(h["accessToken"], h["tokenId"], h["passwordHash"], user) == null)
            return SendJson(ctx, 401, Result("401", "Token không hợp lệ hoặc đã hết hạn", "", ""));
        if (Field(req, "loaiHoSo") != kind)
            return SendJson(ctx, 200, Result("501", $"loaiHoSo phải là {kind} cho chức năng này", "", ""));

        string xml, maLk, error = null;
        XmlDocument doc = null;
        try
        {
            xml = Encoding.UTF8.GetString(Convert.FromBase64String(Field(req, "fileHS"))).TrimStart('\uFEFF');
            doc = LoadXml(xml);
        }
        catch (Exception ex) { error = "File không đúng định dạng XML: " + ex.Message; }
        if (error == null) error = kind == "130" ? CheckClaim(doc, out maLk) : CheckCheckin(doc, out maLk);
        else maLk = "";
        if (error != null)
            return SendJson(ctx, 200, Result(error.StartsWith("123|") ? "123" : "501", error.Replace("123|", ""), "", ""));

        string maGiaoDich = $"{DateTime.Now:yyyyMMddHHmmss}{Interlocked.Increment(ref Counter):D4}";
        string folder = Path.Combine(RuntimeDir, "received", DateTime.Now.ToString("yyyyMMdd"));
        Directory.CreateDirectory(folder);
        string safeLk = string.Concat(maLk.Where(c => char.IsLetterOrDigit(c) || c == '_' || c == '-'));
        doc.Save(Path.Combine(folder, $"{maGiaoDich}_{(kind == "130" ? "CHECKOUT" : "CHECKIN")}_{safeLk}.xml"));
        return SendJson(ctx, 200, Result("200", "Tiếp nhận hồ sơ thành công", maGiaoDich, DateTime.Now.ToString("yyyyMMddHHmmss")));
    }

    static object Result(string ma, string thongDiep, string maGiaoDich, string thoiGian) =>
        new { maKetQua = ma, thongDiep, maGiaoDich, thoiGianTiepNhan = thoiGian };

    // Claim: GIAMDINHHS with FILEHOSO{LOAIHOSO, NOIDUNGFILE=base64 XML}; XML1 must carry MA_LK.
    static string CheckClaim(XmlDocument doc, out string maLk)
    {
        maLk = "";
        if (doc.DocumentElement.Name != "GIAMDINHHS") return "Hồ sơ không phải GIAMDINHHS: " + doc.DocumentElement.Name;
        var files = doc.SelectNodes("/GIAMDINHHS/THONGTINHOSO/DANHSACHHOSO/HOSO/FILEHOSO");
        if (files.Count == 0) return "Hồ sơ không có FILEHOSO";
        foreach (XmlNode f in files)
        {
            string loai = f.SelectSingleNode("LOAIHOSO")?.InnerText ?? "";
            try
            {
                var inner = LoadXml(Encoding.UTF8.GetString(Convert.FromBase64String(f.SelectSingleNode("NOIDUNGFILE")?.InnerText ?? "")).TrimStart('\uFEFF'));
                if (loai == "XML1") maLk = inner.SelectSingleNode("//MA_LK")?.InnerText ?? "";
            }
            catch (Exception ex) { return $"NOIDUNGFILE của {loai} không đúng định dạng: {ex.Message}"; }
        }
        return maLk == "" ? "Hồ sơ thiếu XML1 hoặc XML1 thiếu MA_LK" : null;
    }

    // Check-in: CHI_TIEU_TRANG_THAI_KCB/.../TRANG_THAI_KCB with the fields a check-in needs (missing ones give 123).
    static string CheckCheckin(XmlDocument doc, out string maLk)
    {
        maLk = "";
        if (doc.DocumentElement.Name != "CHI_TIEU_TRANG_THAI_KCB") return "Hồ sơ không phải CHI_TIEU_TRANG_THAI_KCB: " + doc.DocumentElement.Name;
        var node = doc.SelectSingleNode("//TRANG_THAI_KCB");
        if (node == null) return "Hồ sơ không có TRANG_THAI_KCB";
        var missing = new[] { "MA_LK", "MA_BN", "HO_TEN", "NGAY_SINH", "GIOI_TINH", "MA_THE_BHYT", "NGAY_VAO" }
            .Where(n => string.IsNullOrWhiteSpace(node.SelectSingleNode(n)?.InnerText)).ToList();
        if (missing.Count > 0) return "123|Hồ sơ TRANG_THAI_KCB thiếu trường dữ liệu: " + string.Join(", ", missing);
        maLk = node.SelectSingleNode("MA_LK").InnerText;
        return null;
    }

    static XmlDocument LoadXml(string xml)
    {
        var doc = new XmlDocument { XmlResolver = null };
        using var reader = XmlReader.Create(new StringReader(xml), new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit });
        doc.Load(reader);
        return doc;
    }

    // Query: maThe, hoTen, ngaySinh, username, password (MD5), hoTenCb, cccdCb, token, id_token; JSON body {maThe, hoTen, ngaySinh, hoTenCb, cccdCb}.
    static int CardHistory(HttpListenerContext ctx, System.Collections.Specialized.NameValueCollection q, string body)
    {
        JsonObject req = null;
        try { req = JsonNode.Parse(body) as JsonObject; } catch (JsonException) { }
        string Get(string name)
        {
            string v = req != null ? Field(req, name) : "";
            return v != "" ? v : (q[name] ?? "");
        }
        string maThe = Get("maThe").Trim(), hoTen = Get("hoTen").Trim(), ngaySinh = Get("ngaySinh").Trim();
        var tok = CheckToken(q["token"] ?? ctx.Request.Headers["accessToken"], q["id_token"] ?? ctx.Request.Headers["tokenId"],
                             q["password"] ?? ctx.Request.Headers["passwordHash"], q["username"] ?? "");
        if (tok == null)
            return SendJson(ctx, 200, new { maKetQua = "101", ghiChu = "Token không hợp lệ hoặc đã hết hạn" });
        var card = ReadArray("cards.json").FirstOrDefault(c => string.Equals(Str(c, "maThe"), maThe, StringComparison.OrdinalIgnoreCase));
        if (card == null)
            return SendJson(ctx, 200, new { maKetQua = "050", ghiChu = $"Không tìm thấy thông tin thẻ {maThe}" });

        string ma = "000", ghiChu = "Thẻ còn giá trị sử dụng";
        if (!string.Equals(Str(card, "hoTen").Normalize(), hoTen.Normalize(), StringComparison.InvariantCultureIgnoreCase)) { ma = "060"; ghiChu = "Thẻ sai họ tên"; }
        else if (Str(card, "ngaySinh") != ngaySinh) { ma = "070"; ghiChu = "Thẻ sai ngày sinh"; }
        else if (!new[] { "gtTheDen", "gtTheDenMoi" }.Any(n => DateTime.TryParseExact(Str(card, n), "dd/MM/yyyy", null,
                     System.Globalization.DateTimeStyles.None, out var den) && den >= DateTime.Today))
        { ma = "010"; ghiChu = "Thẻ hết giá trị sử dụng"; }

        var checks = CardChecks.GetOrAdd(maThe.ToUpperInvariant(), _ => new List<JsonObject>());
        JsonArray history;
        lock (checks)
        {
            checks.Add(new JsonObject { ["userKT"] = Get("hoTenCb") != "" ? Get("hoTenCb") : tok.Username, ["thoiGianKT"] = DateTime.Now.ToString("yyyyMMddHHmm"),
                                        ["thongBao"] = ghiChu, ["maLoi"] = ma });
            history = new JsonArray((card["dsLichSuKT2018"]?.AsArray() ?? new JsonArray()).Select(n => n?.DeepClone())
                .Concat(checks.Select(c => (JsonNode)c.DeepClone())).ToArray());
        }
        var answer = new JsonObject { ["maKetQua"] = ma, ["ghiChu"] = $"{ghiChu} ({maThe})" };
        foreach (var kv in card)
            if (kv.Key != "dsLichSuKT2018") answer[kv.Key] = kv.Value?.DeepClone();
        answer["dsLichSuKT2018"] = history;
        return Send(ctx, 200, "application/json", answer.ToJsonString(Json));
    }

    // ---------- maker's servers ----------
    static int CheckVer(HttpListenerContext ctx, string name)
    {
        var v = ReadArray("versions.json").FirstOrDefault(x => Str(x, "TenPhanMem") == (name ?? ""));
        if (v == null) return SendJson(ctx, 200, new { success = false, message = $"Không tìm thấy phần mềm {name}" });
        return SendJson(ctx, 200, new { success = true, id = (int)v["id"], TenPhanMem = Str(v, "TenPhanMem"), PhienBan = Str(v, "PhienBan") });
    }

    static int UpdateVersion(HttpListenerContext ctx, System.Collections.Specialized.NameValueCollection form)
    {
        string name = form["TenPhanMem"] ?? "", ver = form["PhienBan"] ?? "";
        if (name.Trim() == "" || ver.Trim() == "")
            return SendJson(ctx, 400, new { success = false, message = "Thiếu TenPhanMem hoặc PhienBan" });
        int id;
        lock (FileLock)
        {
            var list = ReadArray("versions.json");
            var v = list.FirstOrDefault(x => Str(x, "TenPhanMem") == name);
            if (v == null)
            {
                id = list.Count == 0 ? 1 : list.Max(x => (int)x["id"]) + 1;
                list.Add(v = new JsonObject { ["id"] = id, ["TenPhanMem"] = name });
            }
            id = (int)v["id"];
            v["PhienBan"] = ver;
            File.WriteAllText(Path.Combine(DataDir, "versions.json"), VersionsHeader + new JsonArray(list.Select(x => (JsonNode)x.DeepClone()).ToArray())
                .ToJsonString(new JsonSerializerOptions(Json) { WriteIndented = true }) + "\n");
        }
        return SendJson(ctx, 200, new { success = true, id, TenPhanMem = name, PhienBan = ver });
    }

    static int ServiceInfo(HttpListenerContext ctx, string ma)
    {
        if (string.IsNullOrWhiteSpace(ma)) return SendJson(ctx, 400, new { error = "Thiếu ma_dich_vu" });
        var dv = ReadArray("dichvu.json").FirstOrDefault(x => Str(x, "ma_dich_vu") == ma.Trim());
        if (dv == null) return SendJson(ctx, 200, new { error = $"Không tìm thấy dịch vụ {ma}" });
        return Send(ctx, 200, "application/json", dv.ToJsonString(Json));
    }

    // UPDATE/<file> and dll/<file> from <files>/UPDATE and <files>/dll; names matched without regard to case.
    static int ServeFile(HttpListenerContext ctx, string path)
    {
        var parts = path.Split('/');
        if (parts.Length != 2 || parts[1] == "" || parts[1].Contains("..") || parts[1].Contains('\\'))
            return Send(ctx, 404, "text/plain", "Not found");
        string dir = Directory.Exists(FilesDir) ? Directory.GetDirectories(FilesDir).FirstOrDefault(d =>
            string.Equals(Path.GetFileName(d), parts[0], StringComparison.OrdinalIgnoreCase)) : null;
        string file = dir == null ? null : Directory.GetFiles(dir).FirstOrDefault(f =>
            string.Equals(Path.GetFileName(f), parts[1], StringComparison.OrdinalIgnoreCase));
        if (file == null) return Send(ctx, 404, "text/plain", "Not found");
        string type = file.EndsWith(".xml", StringComparison.OrdinalIgnoreCase) ? "text/xml; charset=utf-8" : "application/octet-stream";
        return Send(ctx, 200, type, File.ReadAllBytes(file));
    }

    // ---------- helpers ----------
    const string VersionsHeader = "// Stand-in data for the version server: the version last published per program through API/UpdateVersion.php.\n";

    static List<JsonObject> ReadArray(string name)   // data files are JSON arrays; a leading // comment says what the file is
    {
        string file = Path.Combine(DataDir, name);
        lock (FileLock)
            return File.Exists(file)
                ? JsonNode.Parse(File.ReadAllText(file), null, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip }).AsArray().OfType<JsonObject>().ToList()
                : new List<JsonObject>();
    }

    static string Str(JsonObject o, string name) => o[name]?.GetValue<string>() ?? "";

    static string Field(JsonObject o, string name)   // JSON property, name matched without regard to case
    {
        var kv = o.FirstOrDefault(x => string.Equals(x.Key, name, StringComparison.OrdinalIgnoreCase));
        return kv.Value is JsonValue v ? v.ToString() : "";
    }

    static int SendJson(HttpListenerContext ctx, int status, object value) =>
        Send(ctx, status, "application/json; charset=utf-8", JsonSerializer.Serialize(value, Json));

    static int Send(HttpListenerContext ctx, int status, string type, string text) => Send(ctx, status, type, Encoding.UTF8.GetBytes(text));

    static int Send(HttpListenerContext ctx, int status, string type, byte[] data)
    {
        var res = ctx.Response;
        res.StatusCode = status;
        res.ContentType = type.Contains("charset") || type.StartsWith("application/octet") ? type : type + "; charset=utf-8";
        res.ContentLength64 = data.Length;
        if (ctx.Request.HttpMethod != "HEAD") res.OutputStream.Write(data, 0, data.Length);
        res.Close();
        return status;
    }
}
