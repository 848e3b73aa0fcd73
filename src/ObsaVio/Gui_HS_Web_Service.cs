/*
 * Sends XML records stored in SQL Server to a web service and writes the outcome back to the
 * database. ThucHien loads credentials from CAUHINH, then either loops over the LOG_GUI_XML queue
 * (LayTop1XML) or sends one named record (LayNoiDungXML). Both paths end in Gui_HS_XML, which gets
 * a token, posts the Base64 XML and passes the reply to KET_QUA, which updates LOG_GUI_XML and
 * XML_LIST. Instance fields carry the current file name, save date and payload between these
 * calls, so sends on one instance must run one after another; the set of sent names and the RUN_
 * command are static and shared by every instance. Progress and results leave through the
 * BaoCaoTienDo event as (text, category) pairs, and DangKyHelper separately looks up a facility
 * code at a registration endpoint.
 */
using ObsaVio;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using static ObsaVio.DangKyHelper;

namespace ObsaVio
{
    /// <summary>
    /// ThucHien must run first on an instance, because it sets the connection string that every
    /// database method here uses.
    /// </summary>
    public class Gui_HS_Web_Service
    {
        /// <summary>
        /// Set only in ThucHien; until then it is null, so load_setting, DemSoXML_ChuaGui and the
        /// SQL helpers fail when their connection opens.
        /// </summary>
        private String connectionString_130;
        /// <summary>
        /// Save date of the queue row picked in auto mode; it stays null for a manual send, and
        /// KET_QUA uses that to choose how it marks the queue.
        /// </summary>
        private String Ngay_luu;
        /// <summary>
        /// LOG gathers start, sent names and errors for the log written at the end of ThucHien;
        /// file_name is the name KET_QUA writes results under; ma_lk appears only in error
        /// messages.
        /// </summary>
        private String LOG = "", file_name = "", ma_lk = "";
        /// <summary>
        /// The name being sent: from the constructor it may be a file name or an MA_LK value,
        /// LayNoiDungXML replaces it with the FILE_NAME of the row it finds, and LayTop1XML empties
        /// it before each queue pick.
        /// </summary>
        private String file_name_sent;
        /// <summary>
        /// "Auto" selects the queue loop in ThucHien; any other value sends one record.
        /// </summary>
        private String local_sent;
        /// <summary>
        /// Base64 of the UTF-8 bytes of the stored XML text; this is the payload Gui_HS_XML posts.
        /// </summary>
        private String XML_FULL;

        private String Ten_DN_Cong;
        private String MK_DN_Cong;
        /// <summary>
        /// Any value other than "0", including null when CAUHINH has no such row, lets ThucHien
        /// send.
        /// </summary>
        private String TL_Gui_HS_qua_WEB_SERVICE;
        /// <summary>
        /// Counts picks of already-sent names in LayTop1XML; it is one counter for all names, reset
        /// at 3 and by KET_QUA.
        /// </summary>
        private int step_try = 0;

        // HashSet lưu các file_name đã đưa vào gửi
        private static HashSet<string> danhSachFileDaGui = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Only stores the arguments; nothing touches the database until ThucHien.
        /// </summary>
        public Gui_HS_Web_Service(string local, string file_name)
        {
            file_name_sent = file_name;
            local_sent = local;
        }

        public void load_setting()
        {
            try
            {
                // Reads every CAUHINH row and keeps the values of three keys; a later row with the
                // same key overwrites an earlier one, and absent keys leave their fields null on a
                // new instance.
                string query = "SELECT * FROM CAUHINH";
                using (SqlConnection conn = new SqlConnection(connectionString_130))
                using (SqlCommand cmd = new SqlCommand(query, conn))
                {
                    conn.Open();
                    SqlDataAdapter adapter = new SqlDataAdapter(cmd);
                    DataTable dt = new DataTable();
                    adapter.Fill(dt);

                    foreach (DataRow row in dt.Rows)
                    {
                        string Bien = "";
                        string Gia_tri = "";
                        string vitri = "";

                        try
                        {
                            // All three columns are read before any key is matched, so an error
                            // reading any of them skips that row only and is reported with its own
                            // error code.
                            Bien = row["ten_cau_hinh"].ToString();
                            Gia_tri = row["cau_hinh"].ToString();
                            vitri = row["vitri"].ToString();

                            if (Bien == "ten_dang_nhap_cong")
                            {
                                Ten_DN_Cong = Gia_tri;
                            }
                            if (Bien == "mat_khau_dang_nhap_cong")
                            {
                                MK_DN_Cong = Gia_tri;
                            }
                            if (Bien == "Gui_HS_qua_WEB_SERVICE")
                            {
                                TL_Gui_HS_qua_WEB_SERVICE = Gia_tri;
                            }
                        }
                        catch (Exception ex)
                        {
                            Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E4061302");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E40613015");
            }
        }

        public void ThucHien()
        {
            connectionString_130 = HamDungChung.GetConnectionString();
            LOG = "Start: " + DateTime.Now.ToString() + "\r\n";
            load_setting();
            // Sending and the end log happen only when the setting is not "0".
            if (TL_Gui_HS_qua_WEB_SERVICE != "0")
            {
                if (local_sent == "Auto")
                {
                    // Wait blocks, so in auto mode ThucHien returns only after the queue loop
                    // ends.
                    LayTop1XML().Wait();
                }
                else
                {
                    LayNoiDungXML();
                }

                save_loi_phan_mem(LOG + "\r\nStop: " + DateTime.Now.ToString() + "\r\n");
            }
        }

        // "START" → cho phép gửi tự động, "XoaDanhSach" → xóa danh sách HashSet
        private static string RUN_ = "START";

        /// <summary>
        /// Static, so it affects every instance. Any command other than "START" ends a running
        /// LayTop1XML at its next loop check; "XoaDanhSach" also clears the shared set and, since
        /// RUN_ then differs from "START", stops the loop too. Until NhanLenh("START") is received
        /// again, auto mode exits at once.
        /// </summary>
        public static void NhanLenh(string lenh)
        {
            RUN_ = lenh;
            if (lenh == "XoaDanhSach")
            {
                danhSachFileDaGui.Clear();
            }
        }

        // Lấy nội dung XML dựa vào file_name hoặc MA_LK
        public void LayNoiDungXML()
        {
            // Looks up one XML_LIST row, stores its payload and identifiers in fields, marks the
            // name as sent and runs Gui_HS_XML to completion before returning.
            ma_lk = "";
            string step = "H1";
            GuiDenMain(step, "STEP");

            string query = "SELECT TOP 1 * FROM XML_LIST WHERE FILE_NAME = @FileName";
            // A value without a dot is taken as MA_LK and matches only the CHECKOUT record:
            // "ABC123" searches MA_LK, while "ABC123.xml" searches FILE_NAME.
            if (file_name_sent.IndexOf(".") == -1)
            {
                query = "SELECT TOP 1 * FROM XML_LIST WHERE MA_LK = @FileName AND LOAI_HS = 'CHECKOUT'";
            }

            using (SqlConnection connection = new SqlConnection(connectionString_130))
            using (SqlCommand command = new SqlCommand(query, connection))
            {
                command.Parameters.AddWithValue("@FileName", file_name_sent);
                connection.Open();

                try
                {
                    SqlDataReader reader = command.ExecuteReader();
                    if (reader.Read())
                    {
                        string XML = reader["NOIDUNGFILE"].ToString();
                        byte[] xmlBytes = Encoding.UTF8.GetBytes(XML);
                        // Example: the text "<a/>" gives the bytes 3C 61 2F 3E, which encode to
                        // "PGEvPg==".
                        XML_FULL = Convert.ToBase64String(xmlBytes);

                        String loai_hs = reader["LOAI_HS"].ToString();
                        // Replaced by the row's real FILE_NAME so the later updates and error
                        // records hit the right row even when the lookup was by MA_LK.
                        file_name_sent = reader["FILE_NAME"].ToString();
                        ma_lk = reader["MA_LK"].ToString();
                        file_name = file_name_sent; // KET_QUA ghi kết quả theo file_name, cả khi gửi tay

                        // Đánh dấu file này đã gửi
                        danhSachFileDaGui.Add(file_name_sent);

                        try
                        {
                            step = "H6";
                            GuiDenMain(step, "STEP");
                            LOG += "\r\nSend file: " + file_name_sent;

                            GuiDenMain(file_name_sent, "GUI_XML");
                            // Wait blocks until the send finishes; an exception escaping
                            // Gui_HS_XML arrives here wrapped in an AggregateException and is
                            // reported below as step M8.
                            Gui_HS_XML(loai_hs).Wait();

                            step = "H7";
                            GuiDenMain(step, "STEP");
                        }
                        catch (Exception ex)
                        {
                            step = "M8";
                            GuiDenMain(step, "STEP");
                            Thong_bao(loai_hs + " - " + ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E4921539");
                        }
                    }
                    else
                    {
                        // With no XML_LIST row for the name, the queue entry of that name is
                        // deleted so auto mode stops picking a name that has no content; the name
                        // here is still the value that was searched for.
                        string SQL_XML = "DELETE LOG_GUI_XML WHERE FILE_NAME = @FileName";
                        ThucThiSql(SQL_XML, new SqlParameter("@FileName", file_name_sent ?? ""));
                    }
                }
                catch (Exception ex)
                {
                    // Lookup errors go only into LOG, which ThucHien writes at the end.
                    LOG += $"\r\n[LỖI] {ex.Message}";
                }
            }
        }

        // ──────────────────────────────────────────────────────────────────────
        public async Task Gui_HS_XML(string LOAI_HS)
        {
            // Runs in two stages, a token request and then the XML post carrying the token
            // headers. Every stage reports a step code on the STEP category so a listener can see
            // where a send stopped. Errors are caught per stage and logged rather than thrown.
            string step = "A0";

            // Mã hóa mật khẩu
            int ket_noi_thanh_cong = 0;
            // The password is hashed with MD5 and written as 32 uppercase hex characters (16
            // bytes, two characters each); the same hash is the token-request password and the
            // passwordHash header. Encoding.ASCII turns non-ASCII characters into '?' before
            // hashing.
            MD5 md5Hash = MD5.Create();
            byte[] inputBytes = Encoding.ASCII.GetBytes(MK_DN_Cong);
            byte[] hash = md5Hash.ComputeHash(inputBytes);

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("X2"));
            }
            var password = sb.ToString();

            string username = Ten_DN_Cong;

            step = "A2";
            GuiDenMain(step, "STEP");

            using (HttpClient client1 = new HttpClient())
            {
                try
                {
                    step = "A3";
                    GuiDenMain(step, "STEP");

                    string Headers1 = "application/json";
                    // A missing or malformed app setting throws here, which leaves
                    // ket_noi_thanh_cong at 0 so the token request is skipped and K0 is reported.
                    client1.BaseAddress = new Uri(System.Configuration.ConfigurationManager.AppSettings["egw.baohiemxahoi.gov.vn"]);
                    client1.DefaultRequestHeaders.Accept.Clear();
                    client1.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(Headers1));
                    ket_noi_thanh_cong = 1;

                    step = "A4";
                    GuiDenMain(step, "STEP");
                }
                catch (Exception ex)
                {
                    save_loi_phan_mem("Connnect False 1: " + ex.Message + "\r\n" + ex.StackTrace);
                    Luu_Loi_Gui_XML(DateTime.Now.ToString() + " - Lỗi DefaultRequestHeaders = " + ex.Message + "\r\n" + ex.StackTrace);
                }

                step = "A5";
                GuiDenMain(step, "STEP");

                var Body1 = new Dictionary<string, string>
                {
                    { "username", username },
                    { "password", password }
                };

                step = "A6";
                GuiDenMain(step, "STEP");

                try
                {
                    if (ket_noi_thanh_cong == 1)
                    {
                        step = "A7";
                        GuiDenMain(step, "STEP");

                        FormUrlEncodedContent Content_Body_1 = new FormUrlEncodedContent(Body1);

                        step = "A8";
                        GuiDenMain(step, "STEP");

                        // .Result blocks this thread until the token reply arrives.
                        HttpResponseMessage Response1 = client1.PostAsync("api/token/take/", Content_Body_1).Result;

                        step = "A9";
                        GuiDenMain(step, "STEP");

                        if (Response1.IsSuccessStatusCode)
                        {
                            string jsonString = "";

                            try
                            {
                                step = "B1";
                                GuiDenMain(step, "STEP");

                                jsonString = Response1.Content.ReadAsStringAsync().Result;

                                step = "B2";
                                GuiDenMain(step, "STEP");

                                // The reply must carry an APIKey with access_token and id_token;
                                // any missing part throws into the G6 catch below, so nothing is
                                // posted.
                                var thamSoDauVao = Newtonsoft.Json.JsonConvert.DeserializeObject<API_BH.KQPhienLamViec>(jsonString);
                                if (thamSoDauVao?.APIKey == null)
                                {
                                    throw new Exception("APIKey is null - Token response format may have changed");
                                }

                                step = "B3";
                                GuiDenMain(step, "STEP");

                                var key = thamSoDauVao.APIKey;
                                string access_token = key.access_token ?? throw new Exception("access_token missing");
                                string id_token = key.id_token ?? throw new Exception("id_token missing");
                                string token_type = key.token_type ?? "";
                                DateTime expires_in = key.expires_in;

                                step = "B4";
                                GuiDenMain(step, "STEP");

                                using (HttpClient client2 = new HttpClient())
                                {
                                    step = "B5";
                                    GuiDenMain(step, "STEP");

                                    // Thiết lập Header
                                    client2.BaseAddress = new Uri(System.Configuration.ConfigurationManager.AppSettings["egw.baohiemxahoi.gov.vn"]);
                                    client2.DefaultRequestHeaders.Accept.Clear();
                                    client2.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                                    // Raises the response buffer limit well above the HttpClient
                                    // default so large replies can be read.
                                    client2.MaxResponseContentBufferSize = 2000005000;
                                    client2.DefaultRequestHeaders.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                                    client2.DefaultRequestHeaders.TryAddWithoutValidation("accessToken", access_token);
                                    client2.DefaultRequestHeaders.TryAddWithoutValidation("tokenId", id_token);
                                    client2.DefaultRequestHeaders.TryAddWithoutValidation("passwordHash", password);

                                    // Example: username "12345_BV" gives Ma_Don_Vi "12345" and
                                    // Ma_Tinh "12"; a code shorter than two characters makes
                                    // Substring throw, which lands in the G6 catch.
                                    string Ma_Don_Vi = username.Replace("_BV", "");
                                    string Ma_Tinh = Ma_Don_Vi.Substring(0, 2);

                                    step = "B6";
                                    GuiDenMain(step, "STEP");

                                    API_BH.API_GUI_XML dataPost_2 = new API_BH.API_GUI_XML(username, "130", Ma_Tinh, Ma_Don_Vi, XML_FULL);

                                    step = "B7";
                                    GuiDenMain(step, "STEP");

                                    // Gửi hồ sơ, thử lại tối đa 3 lần
                                    HttpResponseMessage Response2 = null;

                                    // Up to three attempts, reported as L1 to L3, with a 2000 ms
                                    // wait after each failure, the third included. A failure then
                                    // success runs L1, waits 2 s, runs L2 and breaks; three
                                    // failures leave the last failed reply in Response2 for the G2
                                    // branch.
                                    int retryCount = 1;
                                    int delayMilliseconds = 2000;
                                    while (retryCount < 4)
                                    {
                                        step = "L" + retryCount.ToString();
                                        GuiDenMain(step, "STEP");

                                        string loai = "api/qd130/guiHoSoXmlQD4750?";
                                        Response2 = await client2.PostAsJsonAsync(loai, dataPost_2);

                                        if (Response2.IsSuccessStatusCode)
                                        {
                                            break;
                                        }

                                        retryCount++;
                                        if (retryCount > 0) await Task.Delay(delayMilliseconds);
                                    }

                                    step = "B8";
                                    GuiDenMain(step, "STEP");

                                    // Logic gửi CheckIn (Nếu có)
                                    if (LOAI_HS == "CHECKIN")
                                    {
                                        // For CHECKIN a second post goes to the check-in endpoint
                                        // with "0" in place of "130"; its reply replaces
                                        // Response2, so the handling below judges the check-in
                                        // reply, whatever the main post returned.
                                        dataPost_2 = new API_BH.API_GUI_XML(username, "0", Ma_Tinh, Ma_Don_Vi, XML_FULL);
                                        Response2 = client2.PostAsJsonAsync("api/qd130/checkInKcbQd4750?", dataPost_2).Result;
                                    }

                                    step = "B9";
                                    GuiDenMain(step, "STEP");

                                    if (Response2.IsSuccessStatusCode)
                                    {
                                        step = "D1";
                                        GuiDenMain(step, "STEP");
                                        string result = Response2.Content.ReadAsStringAsync().Result;

                                        step = "D2";
                                        GuiDenMain(step, "STEP");
                                        // Awaited inside the try, so a failure while storing the
                                        // result is caught below as G6.
                                        await KET_QUA(result);
                                    }
                                    else
                                    {
                                        step = "G2";
                                        GuiDenMain(step, "STEP");
                                        // A failed post is recorded on the XML_LIST row through
                                        // Luu_Loi_Gui_XML.
                                        Luu_Loi_Gui_XML(DateTime.Now.ToString() + " - E825142 - Response2=" + Response2.StatusCode.ToString());
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                step = "G6";
                                GuiDenMain(step, "STEP");
                                save_loi_phan_mem("Connnect False 3 step " + step + "/r/n" + ex.ToString());
                                // Tells the listener which record, type and file failed, on the
                                // GUI_XML_LOI category.
                                GuiDenMain("\r\nStep = " + step + "\r\nGửi XML " + ma_lk + " thất bại: " + LOAI_HS + "\r\n" + file_name_sent, "GUI_XML_LOI");
                            }
                        }
                        else
                        {
                            step = "G3";
                            GuiDenMain(step, "STEP");

                            // Token request rejected: the status code goes to the file log and to
                            // the XML_LIST row.
                            save_loi_phan_mem("Connnect False 4: " + Response1.StatusCode.ToString());
                            Luu_Loi_Gui_XML(DateTime.Now.ToString() + " - Response1=" + Response1.StatusCode.ToString());
                        }
                    }
                    else
                    {
                        GuiDenMain("K0", "STEP");
                    }
                }
                catch (Exception ex)
                {
                    step = "G8";
                    GuiDenMain(step, "STEP");
                    save_loi_phan_mem("Connnect False 6: " + ex.Message + "\r\n" + ex.StackTrace);
                }
            }

            // Signals the end of this send on the GUI_XML category.
            GuiDenMain("done", "GUI_XML");
        }

        // Lấy nội dung XML chưa gửi (Load 1 cái)
        public async Task LayTop1XML()
        {
            // Each pass waits one second, picks one random unsent queue row and either sends it or
            // skips it. The loop ends when a pick yields no name (empty queue or a database error)
            // or when RUN_ is no longer "START".
            while (RUN_ == "START")
            {
                file_name_sent = "";
                GuiDenMain("G0", "STEP");

                await Task.Delay(1000);

                // NEWID ordering picks a random row, so an entry that keeps failing does not block
                // the rest of the queue.
                string SQL_XML = "SELECT TOP 1 * FROM LOG_GUI_XML WHERE (MA_GIAO_DICH = '' OR MA_GIAO_DICH IS NULL OR MA_GIAO_DICH = NULL) ORDER BY NEWID()";
                try
                {
                    using (SqlConnection conn = new SqlConnection(connectionString_130))
                    using (SqlCommand cmd = new SqlCommand(SQL_XML, conn))
                    {
                        conn.Open();
                        GuiDenMain("T2", "STEP");

                        using (SqlDataReader dr = cmd.ExecuteReader())
                        {
                            GuiDenMain("T3", "STEP");

                            if (dr.Read())
                            {
                                GuiDenMain("T4", "STEP");
                                try
                                {
                                    GuiDenMain("T5", "STEP");
                                    string LOAI_HS = dr["LOAI_HS"]?.ToString();
                                    file_name_sent = dr["FILE_NAME"]?.ToString();
                                    file_name = file_name_sent;
                                    // KET_QUA needs this save date to mark exactly this queue row.
                                    Ngay_luu = dr["NGAY_LUU"]?.ToString();
                                }
                                catch (Exception ex)
                                {
                                    GuiDenMain("T6", "STEP");
                                    save_loi_phan_mem("EG-001 - " + ex.Message + "\r\n" + ex.StackTrace + "\r\n");
                                }
                            }
                            else
                            {
                                GuiDenMain("G0", "STEP");
                                LOG += "\r\nHoàn thành.";
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    GuiDenMain("T8", "STEP");
                    save_loi_phan_mem("SQL = (" + SQL_XML + ")\r\nEG-002 - " + ex.ToString());
                }

                // An empty name means no row was read or the query failed; the loop then reaches
                // the break.
                if (!string.IsNullOrEmpty(file_name_sent))
                {
                    GuiDenMain("T9", "STEP");
                    await Task.Delay(10);
                    GuiDenMain(file_name_sent, "GUI_XML");
                    // A name already sent by this process is skipped, reporting B0, B1, B2 on the
                    // Try category. On the third skip in a row it is removed from the set and the
                    // counter reset, so the next time it is picked it is sent again. Because the
                    // counter is shared, skips of different names add up together.
                    if (danhSachFileDaGui.Contains(file_name_sent))
                    {
                        GuiDenMain("B" + step_try, "Try");
                        step_try++;
                        if (step_try == 3)
                        {
                            danhSachFileDaGui.Remove(file_name_sent);
                            step_try = 0;
                        }
                        await Task.Delay(20);
                        GuiDenMain("J1", "STEP");
                        continue;
                    }
                    else
                    {
                        GuiDenMain("J2", "STEP");
                        // The queue name contains a dot, so LayNoiDungXML looks it up by FILE_NAME
                        // and adds it to the sent set.
                        LayNoiDungXML();
                        continue;
                    }
                }
                break;
            }
        }

        public void DemSoXML_ChuaGui()
        {

            // Counts queue rows with an empty or null MA_GIAO_DICH and reports the number on
            // SL_HS_GUI_XML; nothing is reported if the result does not parse as an int.
            string SQL_XML = "SELECT COUNT(*) FROM LOG_GUI_XML WHERE (MA_GIAO_DICH = '' OR MA_GIAO_DICH IS NULL)";
            try
            {
                using (SqlConnection conn = new SqlConnection(connectionString_130))
                using (SqlCommand cmd = new SqlCommand(SQL_XML, conn))
                {
                    conn.Open();
                    object result = cmd.ExecuteScalar(); // ExecuteScalar trả ngay COUNT(*)
                    if (result != null && int.TryParse(result.ToString(), out int count))
                    {
                        GuiDenMain(count.ToString(), "SL_HS_GUI_XML");
                    }
                }
            }
            catch (Exception ex)
            {
                save_loi_phan_mem("SQL = " + SQL_XML + "\r\nEG-COUNT - " + ex.Message + "\r\n" + ex.StackTrace + "\r\n");
            }
        }
        public void Thong_bao(string noi_dung, string XML)
        {
            // Passes the message with this class name and the given error code.
            HamDungChung.ThongBao(noi_dung, "Gui_HS_Web_Service", XML);
        }

        public void save_loi_phan_mem(string log)
        {
            // Text whose length is exactly 57 is not written; other text is saved with its length
            // on the first line.
            if (log.Length != 57)
            {
                string appPath = AppDomain.CurrentDomain.BaseDirectory;
                var logger = new SaveLogger(appPath, "Gui_HS_Web_Service");
                logger.SaveLoiPhanMem(log.Length.ToString() + "\r\n" + log, this, null);
            }
        }

        private void ThucThiSql(string sql, params SqlParameter[] thamSo)
        {
            // Runs one parameterized non-query on its own connection; errors are logged with the
            // SQL text and not thrown, so callers go on regardless.
            try
            {
                using (SqlConnection conn = new SqlConnection(connectionString_130))
                using (SqlCommand cmd = new SqlCommand(sql, conn))
                {
                    cmd.Parameters.AddRange(thamSo);
                    conn.Open();
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                save_loi_phan_mem("SQL = (" + sql + ")\r\n" + ex.ToString());
            }
        }

        public event Action<string, string> BaoCaoTienDo;
        void GuiDenMain(string dong, string phanloai)
        {
            // Raises BaoCaoTienDo with a text and a category (STEP, GUI_XML, GUI_XML_LOI,
            // GUI_XML_OK, Try, SL_HS_GUI_XML); with no subscriber nothing happens.
            BaoCaoTienDo?.Invoke(dong, phanloai);
        }
        public async Task KET_QUA(string result)
        {
            // A reply arrived, so the skip counter in LayTop1XML starts over.
            step_try = 0;
            string step = "E1";
            GuiDenMain(step, "STEP");
            // Reply text that is not valid JSON throws here, and Gui_HS_XML catches it as G6.
            API_BH.KQGuiHoSo kqua = Newtonsoft.Json.JsonConvert.DeserializeObject<API_BH.KQGuiHoSo>(result);

            step = "E2";
            GuiDenMain(step, "STEP");
            SqlConnection Connection_4750 = new SqlConnection(connectionString_130);

            step = "E3";
            GuiDenMain(step, "STEP");
            String sql1 = @"UPDATE LOG_GUI_XML SET MA_GIAO_DICH = @MaGiaoDich, NGAY_GUI = @NgayGui 
                        WHERE FILE_NAME = @FileName AND NGAY_LUU = @NgayLuu;";
            // Matching on both name and save date marks only the picked queue row. "" + maGiaoDich
            // turns null into an empty string, which leaves the row looking unsent so the queue
            // can pick it again. NgayGui is twelve digits, year down to minute.
            ThucThiSql(sql1,
                new SqlParameter("@MaGiaoDich", "" + kqua.maGiaoDich),
                new SqlParameter("@NgayGui", DateTime.Now.ToString("yyyyMMddHHmm")),
                new SqlParameter("@FileName", file_name ?? ""),
                new SqlParameter("@NgayLuu", Ngay_luu ?? ""));
            // A manual send leaves Ngay_luu null, so the first update compares against "" and this
            // second update marks every queue row with the file name.
            if (Ngay_luu == null) // gửi tay: không có NGAY_LUU của hàng đợi
                ThucThiSql("UPDATE LOG_GUI_XML SET MA_GIAO_DICH = @MaGiaoDich, NGAY_GUI = @NgayGui WHERE FILE_NAME = @FileName",
                    new SqlParameter("@MaGiaoDich", "" + kqua.maGiaoDich),
                    new SqlParameter("@NgayGui", DateTime.Now.ToString("yyyyMMddHHmm")),
                    new SqlParameter("@FileName", file_name ?? ""));

            step = "E4";
            GuiDenMain(step, "STEP");
            String sql = @"UPDATE XML_LIST 
                        SET LOI_GUI_XML = '', maKetQua = @MaKetQua, thongDiep = @ThongDiep,
                         maGiaoDich = @MaGiaoDich, thoiGianTiepNhan = @ThoiGianTiepNhan
                        WHERE FILE_NAME = @FileName;";
            // Clears any stored send error and writes the reply fields; apostrophes in the message
            // become '|'.
            ThucThiSql(sql,
                new SqlParameter("@MaKetQua", kqua.maKetQua ?? ""),
                new SqlParameter("@ThongDiep", (kqua.thongDiep ?? "").Replace("'", "|")),
                new SqlParameter("@MaGiaoDich", "" + kqua.maGiaoDich),
                new SqlParameter("@ThoiGianTiepNhan", "" + kqua.thoiGianTiepNhan),
                new SqlParameter("@FileName", file_name ?? ""));

            step = "E5";
            GuiDenMain(step, "STEP");
            String loi = "\r\n" + file_name_sent + "\r\nkqua.maKetQua=" + kqua.maKetQua + "\r\nkqua.thongDiep=" + kqua.thongDiep + "\r\nkqua.maGiaoDich = " + kqua.maGiaoDich;

            GuiDenMain(kqua.maKetQua, "STEP");
            step = "E6"; GuiDenMain(step, "STEP");
            // Codes 501 and 123 count as rejections: the user is told, XuatLaiXML_V6 is called
            // with the file name, the reply is logged and the XML_LIST row is deleted. The queue
            // row was already updated above.
            if ((kqua.maKetQua == "501") || (kqua.maKetQua == "123"))
            {
                step = "E7"; GuiDenMain(step, "STEP");

                if (kqua.maKetQua == "123")
                {
                    GuiDenMain("\r\nGửi XML thất bại, hồ sơ XML0-Checkin (TRANG_THAI_KCB) thiếu trường dữ liệu. Mã lỗi = " + kqua.maKetQua + "\r\n" + kqua.thongDiep + "\r\n" + file_name_sent, "GUI_XML_LOI");
                }
                else
                {
                    GuiDenMain("Gửi XML thất bại. Mã lỗi = " + kqua.maKetQua + " - " + kqua.thongDiep + "\r\n" + file_name_sent, "GUI_XML_LOI");
                }

                step = "E8"; GuiDenMain(step, "STEP");
                HamDungChung.XuatLaiXML_V6(file_name_sent);
                save_loi_phan_mem("FILE SAI ĐỊNH DẠNG\r\n\r\n" + loi);

                step = "E9"; GuiDenMain(step, "STEP");
                string SQL_XML = "DELETE XML_LIST  WHERE FILE_NAME = @FileName";
                ThucThiSql(SQL_XML, new SqlParameter("@FileName", file_name_sent ?? ""));
            }
            else
            {
                // Every other code, success included, is reported on GUI_XML_OK with the
                // transaction code and send time.
                await Task.Delay(10);
                GuiDenMain("P1", "STEP");
                await Task.Delay(10);
                GuiDenMain("Gửi XML: " + file_name + "\r\nKết quả: " + kqua.maKetQua + " - " + kqua.thongDiep + "\r\nMã giao dịch: "
                        + kqua.maGiaoDich + "\r\nThời gian gửi: " + DateTime.Now.ToString(), "GUI_XML_OK");
            }
        }

        public void Luu_Loi_Gui_XML(String noi_dung)
        {
            // Stores error text on the XML_LIST row of the current file, with apostrophes turned
            // into '|'; nothing is written when file_name_sent is empty.
            String sql = "UPDATE XML_LIST SET LOI_GUI_XML = @LoiGui WHERE FILE_NAME = @FileName";

            if (file_name_sent != "")
            {
                using (SqlConnection connection = new SqlConnection(connectionString_130))
                using (SqlCommand command = new SqlCommand(sql, connection))
                {
                    connection.Open();
                    command.Parameters.AddWithValue("@LoiGui", noi_dung.Replace("'", "|"));
                    command.Parameters.AddWithValue("@FileName", file_name_sent);
                    try
                    {
                        command.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        Thong_bao(ex.ToString() + "\r\nSQL: (" + HamDungChung.GetFullSqlCommand(command) + ")", "Mã lỗi E4061364:");
                    }
                }
            }
        }
    }
    public static class DangKyHelper
    {
        /// <summary>
        /// One HttpClient shared by all lookups.
        /// </summary>
        static readonly HttpClient httpClient = new HttpClient();

        /// <summary>
        /// Returns (facility name or message, key, expiry date). On any failure the first item
        /// holds the error text and the other two stay empty.
        /// </summary>
        public static async Task<Tuple<string, string, string>> LayThongTinDangKy(string maCskcb)
        {
            string tenCskcb = "Không tìm thấy";
            string key = string.Empty;
            string ngayhet = string.Empty;

            // A null code is treated as empty and surrounding spaces are trimmed.
            string ma = (maCskcb ?? "").Trim();
            try
            {
                string url = string.Format(System.Configuration.ConfigurationManager.AppSettings["dangky.example"] + "API/Check_Register.php?MA_CSKCB={0}", ma);
                string response = await httpClient.GetStringAsync(url);

                using (System.Text.Json.JsonDocument doc = System.Text.Json.JsonDocument.Parse(response))
                {
                    System.Text.Json.JsonElement root = doc.RootElement;
                    // success must be a JSON boolean set to true; a non-boolean value makes
                    // GetBoolean throw into the catch below.
                    if (root.TryGetProperty("success", out System.Text.Json.JsonElement successEl) && successEl.GetBoolean())
                    {
                        if (root.TryGetProperty("ten_cskcb", out System.Text.Json.JsonElement tenEl))
                            tenCskcb = tenEl.GetString() ?? "Mã CSKCB " + maCskcb + " chưa đăng ký";
                        if (root.TryGetProperty("NGAY_HET", out System.Text.Json.JsonElement ngayEl))
                            ngayhet = ngayEl.GetString() ?? string.Empty;
                        if (root.TryGetProperty("KEY", out System.Text.Json.JsonElement keyEl))
                            key = keyEl.GetString() ?? string.Empty;
                    }
                    else
                    {
                        if (root.TryGetProperty("message", out System.Text.Json.JsonElement msgEl))
                            tenCskcb = msgEl.GetString() ?? "Không tìm thấy";
                        else
                            tenCskcb = "Không tìm thấy";
                    }
                }
            }
            catch (Exception ex)
            {
                // The full error is shown through HamDungChung.ShowE, and only its message is
                // returned to the caller.
                HamDungChung.ShowE(ex.ToString(), 79);
                tenCskcb = "Lỗi: " + ex.Message;
            }
            return Tuple.Create(tenCskcb, key, ngayhet);
        }
    }
}
