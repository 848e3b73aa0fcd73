/*
 * Brings the program's SQL Server database up to the tables, columns, settings and change-log rows
 * this build expects, then fetches helper files and starts a waiting update package. CHAY_UPDATE
 * runs the steps in a fixed order: it removes duplicated settings and creates tables, then adds
 * columns, fixes data, inserts missing settings and keys, and ends by downloading and launching.
 * Most steps look up what exists and add only what is missing, so the sequence can run on every
 * start. Several methods share Connection_130, and SQL_CODE_UPDATE carries one batch from two
 * builders to cap_nhat_thiet_lap.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using LoadConfig;
using ElveDor;

namespace ObsaVio
{
    /// <summary>
    /// Each instance keeps one shared connection and one pending SQL batch in its fields. Nothing
    /// here synchronizes access to them, so calls made on one instance from several threads would
    /// share both the connection and the batch text.
    /// </summary>
    public class CapNhat
    {
        /// <summary>
        /// Shared connection used by Thong_tin_cap_nhat, cap_nhat_thiet_lap, the XML 03/07/08
        /// steps, them_cot_du_lieu and cap_nhat_data_type. Each of them opens it and closes it
        /// again, and SqlConnection.Open throws on a connection that is already open, so these
        /// methods must not be nested. The object created here has no connection string;
        /// GetConnectionString replaces it with a usable one, which is why that call comes first in
        /// CHAY_UPDATE.
        /// </summary>
        private SqlConnection Connection_130 = new SqlConnection();
        /// <summary>
        /// Pending T-SQL batch. cap_nhat_thiet_lap_he_thong assigns it, which discards any earlier
        /// text. Thong_tin_cap_nhat then appends to it, and cap_nhat_thiet_lap runs it once if it
        /// is non-empty. It is not cleared after running; the next pass resets it through that same
        /// assignment.
        /// </summary>
        private string SQL_CODE_UPDATE = "";
        /// <summary>
        /// Name handed to SaveLogger on every log call. CHAY_UPDATE sets it to the runtime type
        /// name, so log calls made on an instance before CHAY_UPDATE runs pass an empty name.
        /// </summary>
        private string className = "";
        /// <summary>
        /// Directory of the executing assembly, fixed when the instance is built. Check_update and
        /// Download build every local path from it. DownloadMissingDll uses Application.StartupPath
        /// instead, which is a different folder when this assembly is loaded from somewhere other
        /// than the executable's directory.
        /// </summary>
        private string Folder_Path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location).ToString();

        /// <summary>
        /// Filled by Run and GetConnectionString from HamDungChung. Methods that create their own
        /// SqlConnection read this field directly, so it must be set before any of them runs, or
        /// their Open calls fail.
        /// </summary>
        private string connectionString_130;
        /// <summary>
        /// Raised only by Run, carrying the message of an exception that escaped CHAY_UPDATE,
        /// prefixed with "Lỗi: ".
        /// </summary>
        public event Action<string> BaoLoi;
        /// <summary>
        /// Entry point: loads the connection string, then runs the whole sequence. CHAY_UPDATE
        /// catches its own exceptions and reports them through Thong_bao, so BaoLoi fires mainly
        /// when HamDungChung.GetConnectionString itself throws. With no subscriber, the
        /// null-conditional invoke drops the error without any message.
        /// </summary>
        public void Run()
        {
            try
            {
                connectionString_130 = HamDungChung.GetConnectionString();
                CHAY_UPDATE();
            }
            catch (Exception ex)
            {
                BaoLoi?.Invoke("Lỗi: " + ex.Message);
            }
        }
        /// <summary>
        /// Reads every CAUHINH row through a separate connection built from connectionString_130.
        /// Both the outer and the per-row catch blocks are empty, so a missing table, a failed
        /// connection or a missing column is ignored and CHAY_UPDATE carries on with
        /// xoa_cau_hinh_loi.
        /// </summary>
        public void load_setting()
        {
            try
            {
                string SQL = "SELECT * FROM CAUHINH";
                SqlConnection cnn = new SqlConnection(connectionString_130);
                SqlCommand comm = new SqlCommand(SQL, cnn);
                cnn.Open();
                SqlDataAdapter data = new SqlDataAdapter(comm);
                DataTable dt = new DataTable();
                data.Fill(dt);
                foreach (DataRow dr in dt.Rows)
                {
                    string sSQL = "";
                    string vitri = "";
                    // Each row's column reads sit in their own try, so a row that lacks
                    // ten_cau_hinh, cau_hinh or vitri is passed over without ending the loop over
                    // dt.Rows.
                    try
                    {
                        sSQL = dr["ten_cau_hinh"].ToString();
                        string value = dr["cau_hinh"].ToString();
                        vitri = dr["vitri"].ToString();
                    }
                    catch
                    {

                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Fetches one named DLL from the "dll/" folder under the configured update-server base
        /// address into the startup directory, overwriting any local file of that name. Success and
        /// failure are both logged; a failure also shows a message box. Nothing is rethrown, so
        /// Thong_bao, its only caller here, continues to its own message after a failed download.
        /// </summary>
        private void DownloadMissingDll(string dllFileName)
        {
            // The base setting must end with a separator, because "dll/" and the file name are
            // joined by plain concatenation. If the setting is absent, the null concatenates as an
            // empty string and only a relative path remains; the download then fails inside the
            // try below and is reported there.
            string githubBaseUrl = System.Configuration.ConfigurationManager.AppSettings["update-server.example"] + "dll/";
            string fileDownloadUrl = githubBaseUrl + dllFileName;
            // Application.StartupPath is the folder of the executable that started the process, so
            // the DLL lands beside the program that loads it rather than beside this assembly.
            string savePath = Path.Combine(Application.StartupPath, dllFileName);

            try
            {
                using (WebClient webClient = new WebClient())
                {
                    webClient.DownloadFile(fileDownloadUrl, savePath);
                }
                // Written only after DownloadFile returns, so a success entry means the file was
                // fully transferred to savePath.
                save_loi_phan_mem($"[TẢI THÀNH CÔNG] Đã tải {dllFileName} về {savePath}");
            }
            catch (Exception ex)
            {
                save_loi_phan_mem($"[TẢI LỖI] Không thể tải {dllFileName}: {ex.Message}");
                // The box blocks until it is closed; control then returns to Thong_bao, which goes
                // on to show its own message about the original error.
                MessageBox.Show($"Không thể tải {dllFileName}: {ex.Message}", "Lỗi tải DLL");
            }
        }
        /// <summary>
        /// Refreshes connectionString_130 and replaces Connection_130 with a new, closed connection
        /// on that string. Every later step reads one of the two, which is why CHAY_UPDATE calls
        /// this before anything else.
        /// </summary>
        public void GetConnectionString()
        {
            connectionString_130 = HamDungChung.GetConnectionString();
            Connection_130 = new SqlConnection
            {
                ConnectionString = connectionString_130
            };
        }
        /// <summary>
        /// Common error reporter for the update steps. It shows noi_dung in a message box captioned
        /// with ma and then logs both. When the text mentions System.ValueTuple, that DLL is
        /// downloaded first, so it is already on disk when the user sees the error. MessageBox.Show
        /// blocks, so each reported error pauses the calling step until the box is closed, and a
        /// null noi_dung throws at IndexOf before anything is shown.
        /// </summary>
        public void Thong_bao(string noi_dung, string ma)
        {
            if (noi_dung.IndexOf("System.ValueTuple") != -1)
            {
                DownloadMissingDll("System.ValueTuple.dll");
            }
            MessageBox.Show("Update TL " + noi_dung, ma);
            // The log entry starts with the caption code and puts the message text on a following
            // line, so the same code appears in both the box and the log.
            save_loi_phan_mem(ma + "\r\n UPDATE thie lap: \r\n" + noi_dung);
        }
        /// <summary>
        /// Creates a new SaveLogger on every call, passing the application base directory and
        /// className, then hands it the text together with this instance. Nothing is cached between
        /// calls, so className changes take effect on the next call.
        /// </summary>
        public void save_loi_phan_mem(string log)
        {
            SaveLogger saveLogger = new SaveLogger(AppDomain.CurrentDomain.BaseDirectory, this.className);
            saveLogger.SaveLoiPhanMem(log, this);
        }

        /// <summary>
        /// Builds INSERT statements for the change-log table DM_TT_CAP_NHAT, keeping only those
        /// whose NGAY text is not yet stored. Each braced block appends its statement to
        /// SQL_CODE_UPDATE, then scans every stored row and, on an exact NGAY match, removes that
        /// same text again with Replace. Nothing is executed here; cap_nhat_thiet_lap runs the
        /// batch afterwards. Example: if the table already holds the first two blocks' NGAY values,
        /// those two statements are appended and removed again, and only the later blocks' INSERTs
        /// remain.
        /// </summary>
        public void Thong_tin_cap_nhat()
        {
            string SQL = "SELECT * FROM DM_TT_CAP_NHAT";
            // Connection_130 must be closed on entry and must already hold a connection string
            // from GetConnectionString. An exception from Open or Fill is not caught in this
            // method and passes up through cap_nhat_thiet_lap to CHAY_UPDATE's handler.
            Connection_130.Open();
            SqlCommand cmd1 = new SqlCommand(SQL, Connection_130);
            SqlDataAdapter dta1 = new SqlDataAdapter(cmd1);
            DataTable tab1 = new DataTable();
            // tab1 is loaded once and shared by every block below, so rows written to the table
            // while this method runs are not seen by the later checks.
            dta1.Fill(tab1);
            {
                // ngay serves both as the inserted NGAY value and as the key for skipping. The
                // match is exact string equality, so a stored value differing only in spacing or
                // format counts as new, and its row is inserted again.
                string ngay = "21/07/2024 22:00";
                string ghi_chu = "Cập nhật tính năng bắt lỗi trùng giờ và lỗi thực hiện đồng thời trong XML3";
                // The verbatim string begins with a line break, which keeps every appended
                // statement on its own line inside the batch. Replace has to see this exact text,
                // break included, to take it out again.
                string query = $@"
 INSERT INTO DM_TT_CAP_NHAT(NGAY,GHI_CHU) VALUES ('{ngay}',N'{ghi_chu}')";
                SQL_CODE_UPDATE += query;
                // Replace removes every occurrence of the statement, so several stored rows with
                // the same NGAY remove it on the first match, and later matches change nothing.
                foreach (DataRow dr in tab1.Rows)
                {
                    try
                    {
                        string ngay_da_luu = dr["NGAY"].ToString();
                        if (ngay == ngay_da_luu)
                        {
                            SQL_CODE_UPDATE = SQL_CODE_UPDATE.Replace(query, "");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Reading dr["NGAY"] throws if the table has no NGAY column; this block
                        // then shows one message box per stored row, and its statement stays in
                        // the batch.
                        Thong_bao($@"Lưu cập nhật {ngay} thất bại. Lỗi: {ex.Message}", "E-"+ngay);
                    }
                }
            }
            {
                string ngay = "22/07/2024 23:00";
                string ghi_chu = "FIX lỗi DeadLock, chuyển hình thức đọc XML trước kiểm tra sau";
                string query = $@"
 INSERT INTO DM_TT_CAP_NHAT(NGAY,GHI_CHU) VALUES ('{ngay}',N'{ghi_chu}')";
                SQL_CODE_UPDATE += query;
                foreach (DataRow dr in tab1.Rows)
                {
                    try
                    {
                        string ngay_da_luu = dr["NGAY"].ToString();
                        if (ngay == ngay_da_luu)
                        {
                            SQL_CODE_UPDATE = SQL_CODE_UPDATE.Replace(query, "");
                        }
                    }
                    catch (Exception ex)
                    {
                        Thong_bao($@"Lưu cập nhật {ngay} thất bại. Lỗi: {ex.Message}", "E-" + ngay);
                    }
                }
            }
            {
                string ngay = "28/07/2024 07:30";
                string ghi_chu = "Thêm chức năng bắt lỗi ngày thực hiện y lệnh nhỏ hơn ngày lên y lệnh XML2,XMl3";
                string query = $@"
 INSERT INTO DM_TT_CAP_NHAT(NGAY,GHI_CHU) VALUES ('{ngay}',N'{ghi_chu}')";
                SQL_CODE_UPDATE += query;
                foreach (DataRow dr in tab1.Rows)
                {
                    try
                    {
                        string ngay_da_luu = dr["NGAY"].ToString();
                        if (ngay == ngay_da_luu)
                        {
                            SQL_CODE_UPDATE = SQL_CODE_UPDATE.Replace(query, "");
                        }
                    }
                    catch (Exception ex)
                    {
                        Thong_bao($@"Lưu cập nhật {ngay} thất bại. Lỗi: {ex.Message}", "E-" + ngay);
                    }
                }
            }
            {
                string ngay = "28/07/2024 17:30";
                string ghi_chu = "Thêm API kiểm tra mã bệnh ICD-10 có tồn tại hay không";
                string query = $@"
 INSERT INTO DM_TT_CAP_NHAT(NGAY,GHI_CHU) VALUES ('{ngay}',N'{ghi_chu}')";
                SQL_CODE_UPDATE += query;
                foreach (DataRow dr in tab1.Rows)
                {
                    try
                    {
                        string ngay_da_luu = dr["NGAY"].ToString();
                        if (ngay == ngay_da_luu)
                        {
                            SQL_CODE_UPDATE = SQL_CODE_UPDATE.Replace(query, "");
                        }
                    }
                    catch (Exception ex)
                    {
                        Thong_bao($@"Lưu cập nhật {ngay} thất bại. Lỗi: {ex.Message}", "E-" + ngay);
                    }
                }
            }
            {
                string ngay = "28/07/2024 23:25";
                string ghi_chu = "Thêm chức năng tự động thêm mã bệnh đơn vị có sử dụng vào bảng [DM_MA_BENH_SU_DUNG] có thiết lập CHO_PHEP = 1 là mã bệnh được phép sử dụng (Không tìm thấy trong API)";
                string query = $@"
 INSERT INTO DM_TT_CAP_NHAT(NGAY,GHI_CHU) VALUES ('{ngay}',N'{ghi_chu}')";
                SQL_CODE_UPDATE += query;
                foreach (DataRow dr in tab1.Rows)
                {
                    try
                    {
                        string ngay_da_luu = dr["NGAY"].ToString();
                        if (ngay == ngay_da_luu)
                        {
                            SQL_CODE_UPDATE = SQL_CODE_UPDATE.Replace(query, "");
                        }
                    }
                    catch (Exception ex)
                    {
                        Thong_bao($@"Lưu cập nhật {ngay} thất bại. Lỗi: {ex.Message}", "E-" + ngay);
                    }
                }
            }
            {
                string ngay = "28/07/2024 23:35";
                string ghi_chu = "Tự động thêm dịch vụ cho phép trùng và đổng thời vào bảng [DM_DICH_VU_SU_DUNG] tránh phải thêm thủ công nhằm thuận tiện cho thiết lập trùng giờ và dồng thời";
                string query = $@"
 INSERT INTO DM_TT_CAP_NHAT(NGAY,GHI_CHU) VALUES ('{ngay}',N'{ghi_chu}')";
                SQL_CODE_UPDATE += query;
                foreach (DataRow dr in tab1.Rows)
                {
                    try
                    {
                        string ngay_da_luu = dr["NGAY"].ToString();
                        if (ngay == ngay_da_luu)
                        {
                            SQL_CODE_UPDATE = SQL_CODE_UPDATE.Replace(query, "");
                        }
                    }
                    catch (Exception ex)
                    {
                        Thong_bao($@"Lưu cập nhật {ngay} thất bại. Lỗi: {ex.Message}", "E-" + ngay);
                    }
                }
            }
            {
                string ngay = "29/07/2024 20:25";
                string ghi_chu = "Thêm chức năng bắt lỗi giờ thực hiện y lệnh thuôc trước giờ chỉ định thuốc XML2";
                string query = $@"
 INSERT INTO DM_TT_CAP_NHAT(NGAY,GHI_CHU) VALUES ('{ngay}',N'{ghi_chu}')";
                SQL_CODE_UPDATE += query;
                foreach (DataRow dr in tab1.Rows)
                {
                    try
                    {
                        string ngay_da_luu = dr["NGAY"].ToString();
                        if (ngay == ngay_da_luu)
                        {
                            SQL_CODE_UPDATE = SQL_CODE_UPDATE.Replace(query, "");
                        }
                    }
                    catch (Exception ex)
                    {
                        Thong_bao($@"Lưu cập nhật {ngay} thất bại. Lỗi: {ex.Message}", "E-" + ngay);
                    }
                }
            }
            {
                string ngay = "29/07/2024 22:20";
                string ghi_chu = "Thêm chức năng bắt lỗi kê giường ghép (nhiều hơn 1 bệnh nhân nằm trên 1 giường cùng một thời điểm thiết lập 59 XML3 BAT_LOI_GIUONG_GHEP )";
                string query = $@"
 INSERT INTO DM_TT_CAP_NHAT(NGAY,GHI_CHU) VALUES ('{ngay}',N'{ghi_chu}')";
                SQL_CODE_UPDATE += query;
                foreach (DataRow dr in tab1.Rows)
                {
                    try
                    {
                        string ngay_da_luu = dr["NGAY"].ToString();
                        if (ngay == ngay_da_luu)
                        {
                            SQL_CODE_UPDATE = SQL_CODE_UPDATE.Replace(query, "");
                        }
                    }
                    catch (Exception ex)
                    {
                        Thong_bao($@"Lưu cập nhật {ngay} thất bại. Lỗi: {ex.Message}", "E-" + ngay);
                    }
                }
            }
            {
                string ngay = "30/07/2024 16:35";
                string ghi_chu = "Thêm bảng chứa thông tin danh sách tài khoản cổng giám định bảo hiểm";
                string query = $@"
 INSERT INTO DM_TT_CAP_NHAT(NGAY,GHI_CHU) VALUES ('{ngay}',N'{ghi_chu}')";
                SQL_CODE_UPDATE += query;
                foreach (DataRow dr in tab1.Rows)
                {
                    try
                    {
                        string ngay_da_luu = dr["NGAY"].ToString();
                        if (ngay == ngay_da_luu)
                        {
                            SQL_CODE_UPDATE = SQL_CODE_UPDATE.Replace(query, "");
                        }
                    }
                    catch (Exception ex)
                    {
                        Thong_bao($@"Lưu cập nhật {ngay} thất bại. Lỗi: {ex.Message}", "E-" + ngay);
                    }
                }
            }
            {
                string ngay = "30/07/2024 22:35";
                string ghi_chu = "Bổ sung chức năng tự đông checkin thông tin thẻ BHYT";
                string query = $@"
 INSERT INTO DM_TT_CAP_NHAT(NGAY,GHI_CHU) VALUES ('{ngay}',N'{ghi_chu}')";
                SQL_CODE_UPDATE += query;
                foreach (DataRow dr in tab1.Rows)
                {
                    try
                    {
                        string ngay_da_luu = dr["NGAY"].ToString();
                        if (ngay == ngay_da_luu)
                        {
                            SQL_CODE_UPDATE = SQL_CODE_UPDATE.Replace(query, "");
                        }
                    }
                    catch (Exception ex)
                    {
                        Thong_bao($@"Lưu cập nhật {ngay} thất bại. Lỗi: {ex.Message}", "E-" + ngay);
                    }
                }
            }
            {
                string ngay = "31/07/2024 10:30";
                string ghi_chu = "Bổ sung chức năng nhập danh mục trực tiếp từ máy chủ 4750 thông qua chức năng nạp danh mục 130";
                string query = $@"
 INSERT INTO DM_TT_CAP_NHAT(NGAY,GHI_CHU) VALUES ('{ngay}',N'{ghi_chu}')";
                SQL_CODE_UPDATE += query;
                foreach (DataRow dr in tab1.Rows)
                {
                    try
                    {
                        string ngay_da_luu = dr["NGAY"].ToString();
                        if (ngay == ngay_da_luu)
                        {
                            SQL_CODE_UPDATE = SQL_CODE_UPDATE.Replace(query, "");
                        }
                    }
                    catch (Exception ex)
                    {
                        Thong_bao($@"Lưu cập nhật {ngay} thất bại. Lỗi: {ex.Message}", "E-" + ngay);
                    }
                }
            }
            {
                string ngay = "03/08/2024 09:30";
                string ghi_chu = "Sao chép DM_TT39 phục vụ bắt lỗi kê sao khoản thanh toán XML3 và thiếu KET_QUA XML4 #00023";
                string query = $@"
 INSERT INTO DM_TT_CAP_NHAT(NGAY,GHI_CHU) VALUES ('{ngay}',N'{ghi_chu}')";
                SQL_CODE_UPDATE += query;
                foreach (DataRow dr in tab1.Rows)
                {
                    try
                    {
                        string ngay_da_luu = dr["NGAY"].ToString();
                        if (ngay == ngay_da_luu)
                        {
                            SQL_CODE_UPDATE = SQL_CODE_UPDATE.Replace(query, "");
                        }
                    }
                    catch (Exception ex)
                    {
                        Thong_bao($@"Lưu cập nhật {ngay} thất bại. Lỗi: {ex.Message}", "E-" + ngay);
                    }
                }
            }
            {
                string ngay = "05/08/2024 12:30";
                string ghi_chu = "Kiểm tra nếu thấy có XML thì mới chạy Thread";
                string query = $@"
 INSERT INTO DM_TT_CAP_NHAT(NGAY,GHI_CHU) VALUES ('{ngay}',N'{ghi_chu}')";
                SQL_CODE_UPDATE += query;
                foreach (DataRow dr in tab1.Rows)
                {
                    try
                    {
                        string ngay_da_luu = dr["NGAY"].ToString();
                        if (ngay == ngay_da_luu)
                        {
                            SQL_CODE_UPDATE = SQL_CODE_UPDATE.Replace(query, "");
                        }
                    }
                    catch (Exception ex)
                    {
                        Thong_bao($@"Lưu cập nhật {ngay} thất bại. Lỗi: {ex.Message}", "E-" + ngay);
                    }
                }
            }
            {
                string ngay = "07/08/2024 13:30";
                string ghi_chu = "Truyền tham số chung từ Main Form sang các From xử lý tránh khai thác dữ liệu quá nhiều lần";
                string query = $@"
 INSERT INTO DM_TT_CAP_NHAT(NGAY,GHI_CHU) VALUES ('{ngay}',N'{ghi_chu}')";
                SQL_CODE_UPDATE += query;
                foreach (DataRow dr in tab1.Rows)
                {
                    try
                    {
                        string ngay_da_luu = dr["NGAY"].ToString();
                        if (ngay == ngay_da_luu)
                        {
                            SQL_CODE_UPDATE = SQL_CODE_UPDATE.Replace(query, "");
                        }
                    }
                    catch (Exception ex)
                    {
                        Thong_bao($@"Lưu cập nhật {ngay} thất bại. Lỗi: {ex.Message}", "E-" + ngay);
                    }
                }
            }
            {
                string ngay = "07/08/2024 23:10";
                string ghi_chu = "Thêm chức năng tự động cập nhật danh sách địa chỉ hành chính từ máy chủ (File XML dvhc_data.xml)";
                string query = $@"
 INSERT INTO DM_TT_CAP_NHAT(NGAY,GHI_CHU) VALUES ('{ngay}',N'{ghi_chu}')";
                SQL_CODE_UPDATE += query;
                foreach (DataRow dr in tab1.Rows)
                {
                    try
                    {
                        string ngay_da_luu = dr["NGAY"].ToString();
                        if (ngay == ngay_da_luu)
                        {
                            SQL_CODE_UPDATE = SQL_CODE_UPDATE.Replace(query, "");
                        }
                    }
                    catch (Exception ex)
                    {
                        Thong_bao($@"Lưu cập nhật {ngay} thất bại. Lỗi: {ex.Message}", "E-" + ngay);
                    }
                }
            }
            {
                string ngay = "08/08/2024 16:10";
                string ghi_chu = "Tách riêng chức năng chuyển file XML sang VAS (Lưu và CSDL) tăng tốc độ xử lý";
                string query = $@"
 INSERT INTO DM_TT_CAP_NHAT(NGAY,GHI_CHU) VALUES ('{ngay}',N'{ghi_chu}')";
                SQL_CODE_UPDATE += query;
                foreach (DataRow dr in tab1.Rows)
                {
                    try
                    {
                        string ngay_da_luu = dr["NGAY"].ToString();
                        if (ngay == ngay_da_luu)
                        {
                            SQL_CODE_UPDATE = SQL_CODE_UPDATE.Replace(query, "");
                        }
                    }
                    catch (Exception ex)
                    {
                        Thong_bao($@"Lưu cập nhật {ngay} thất bại. Lỗi: {ex.Message}", "E-" + ngay);
                    }
                }
            }
            {
                string ngay = "08/08/2024 16:30";
                string ghi_chu = "Tự động chạy lại file Checkout nếu đã có Checkin #00024";
                string query = $@"
 INSERT INTO DM_TT_CAP_NHAT(NGAY,GHI_CHU) VALUES ('{ngay}',N'{ghi_chu}')";
                SQL_CODE_UPDATE += query;
                foreach (DataRow dr in tab1.Rows)
                {
                    try
                    {
                        string ngay_da_luu = dr["NGAY"].ToString();
                        if (ngay == ngay_da_luu)
                        {
                            SQL_CODE_UPDATE = SQL_CODE_UPDATE.Replace(query, "");
                        }
                    }
                    catch (Exception ex)
                    {
                        Thong_bao($@"Lưu cập nhật {ngay} thất bại. Lỗi: {ex.Message}", "E-" + ngay);
                    }
                }
            }
            {
                string ngay = "09/08/2024 07:30";
                string ghi_chu = "Thêm chức năng tự thông báo nhật phần mềm khi có phiên bản mới";
                string query = $@"
 INSERT INTO DM_TT_CAP_NHAT(NGAY,GHI_CHU) VALUES ('{ngay}',N'{ghi_chu}')";
                SQL_CODE_UPDATE += query;
                foreach (DataRow dr in tab1.Rows)
                {
                    try
                    {
                        string ngay_da_luu = dr["NGAY"].ToString();
                        if (ngay == ngay_da_luu)
                        {
                            SQL_CODE_UPDATE = SQL_CODE_UPDATE.Replace(query, "");
                        }
                    }
                    catch (Exception ex)
                    {
                        Thong_bao($@"Lưu cập nhật {ngay} thất bại. Lỗi: {ex.Message}", "E-" + ngay);
                    }
                }
            }
            {
                string ngay = "09/08/2024 16:00";
                string ghi_chu = "Thêm thiết lập bổ sung chức năng tự động chạy phần mềm khi mở phần mềm (Thiết lập hệ thống 19)";
                string query = $@"
 INSERT INTO DM_TT_CAP_NHAT(NGAY,GHI_CHU) VALUES ('{ngay}',N'{ghi_chu}')";
                SQL_CODE_UPDATE += query;
                foreach (DataRow dr in tab1.Rows)
                {
                    try
                    {
                        string ngay_da_luu = dr["NGAY"].ToString();
                        if (ngay == ngay_da_luu)
                        {
                            SQL_CODE_UPDATE = SQL_CODE_UPDATE.Replace(query, "");
                        }
                    }
                    catch (Exception ex)
                    {
                        Thong_bao($@"Lưu cập nhật {ngay} thất bại. Lỗi: {ex.Message}", "E-" + ngay);
                    }
                }
            }
            {
                // From this block on the INSERT also fills STT. That column is not in the CREATE
                // script used by tao_moi_table; them_cot_du_lieu adds it, and CHAY_UPDATE runs
                // that step before this one. The nineteen blocks above insert without STT;
                // cap_nhat_data_type gives them STT values by NGAY, and because it runs earlier in
                // the sequence, rows inserted on a first run receive their STT on the following
                // run.
                string stt = "020";
                string ngay = "12/08/2024 15:00";
                string ghi_chu = "Thêm chức năng kiển tra mã bệnh YHCT thông qua file XML danh sách mã bệnh YHCT";
                string query = $@"
 INSERT INTO DM_TT_CAP_NHAT(STT,NGAY,GHI_CHU) VALUES ('{stt}','{ngay}',N'{ghi_chu}')";
                SQL_CODE_UPDATE += query;
                foreach (DataRow dr in tab1.Rows)
                {
                    try
                    {
                        string ngay_da_luu = dr["NGAY"].ToString();
                        if (ngay == ngay_da_luu)
                        {
                            SQL_CODE_UPDATE = SQL_CODE_UPDATE.Replace(query, "");
                        }
                    }
                    catch (Exception ex)
                    {
                        Thong_bao($@"Lưu cập nhật {ngay} thất bại. Lỗi: {ex.Message}", "E-" + ngay);
                    }
                }
            }
            {
                string stt = "021";
                string ngay = "16/08/2024 18:00";
                string ghi_chu = "Thêm chức năng kiểm tra mã cơ sở KCB có tồn tại không.";
                string query = $@"
 INSERT INTO DM_TT_CAP_NHAT(STT,NGAY,GHI_CHU) VALUES ('{stt}','{ngay}',N'{ghi_chu}')";
                SQL_CODE_UPDATE += query;
                foreach (DataRow dr in tab1.Rows)
                {
                    try
                    {
                        string ngay_da_luu = dr["NGAY"].ToString();
                        if (ngay == ngay_da_luu)
                        {
                            SQL_CODE_UPDATE = SQL_CODE_UPDATE.Replace(query, "");
                        }
                    }
                    catch (Exception ex)
                    {
                        Thong_bao($@"Lưu cập nhật {ngay} thất bại. Lỗi: {ex.Message}", "E-" + ngay);
                    }
                }
            }
            {
                string stt = "022";
                string ngay = "17/08/2024 10:30";
                string ghi_chu = "Thêm chức năng tự động khỏi dộng lại phần mềm khi mất phản hổi từ máy chủ.";
                string query = $@"
 INSERT INTO DM_TT_CAP_NHAT(STT,NGAY,GHI_CHU) VALUES ('{stt}','{ngay}',N'{ghi_chu}')";
                SQL_CODE_UPDATE += query;
                foreach (DataRow dr in tab1.Rows)
                {
                    try
                    {
                        string ngay_da_luu = dr["NGAY"].ToString();
                        if (ngay == ngay_da_luu)
                        {
                            SQL_CODE_UPDATE = SQL_CODE_UPDATE.Replace(query, "");
                        }
                    }
                    catch (Exception ex)
                    {
                        Thong_bao($@"Lưu cập nhật {ngay} thất bại. Lỗi: {ex.Message}", "E-" + ngay);
                    }
                }
            }

            {
                string stt = "023";
                string ngay = "25/08/2024 13:30";
                string ghi_chu = "Thêm chức năng gửi hồ sơ XML trực tiếp từ phần mềm (Không cần cài VAS) thiết lập hệ thống số 21 Gui_HS_qua_WEB_SERVICE.";
                string query = $@"
 INSERT INTO DM_TT_CAP_NHAT(STT,NGAY,GHI_CHU) VALUES ('{stt}','{ngay}',N'{ghi_chu}')";
                SQL_CODE_UPDATE += query;
                foreach (DataRow dr in tab1.Rows)
                {
                    try
                    {
                        string ngay_da_luu = dr["NGAY"].ToString();
                        if (ngay == ngay_da_luu)
                        {
                            SQL_CODE_UPDATE = SQL_CODE_UPDATE.Replace(query, "");
                        }
                    }
                    catch (Exception ex)
                    {
                        Thong_bao($@"Lưu cập nhật {ngay} thất bại. Lỗi: {ex.Message}", "E-" + ngay);
                    }
                }
            }
            {
                string stt = "024";
                string ngay = "29/08/2024 11:00";
                string ghi_chu = "Thêm chức năng kiểm tra thông tin thẻ BHYT trong thiết lập hệ thống Kiem_Tra_TT_The_BHYT";
                string query = $@"
 INSERT INTO DM_TT_CAP_NHAT(STT,NGAY,GHI_CHU) VALUES ('{stt}','{ngay}',N'{ghi_chu}')";
                SQL_CODE_UPDATE += query;
                foreach (DataRow dr in tab1.Rows)
                {
                    try
                    {
                        string ngay_da_luu = dr["NGAY"].ToString();
                        if (ngay == ngay_da_luu)
                        {
                            SQL_CODE_UPDATE = SQL_CODE_UPDATE.Replace(query, "");
                        }
                    }
                    catch (Exception ex)
                    {
                        Thong_bao($@"Lưu cập nhật {ngay} thất bại. Lỗi: {ex.Message}", "E-" + ngay);
                    }
                }
            }

            {
                string stt = "025";
                string ngay = "31/08/2024 20:00";
                string ghi_chu = "Thêm Menu chức năng và mở các chức năng theo tab đễ dàng thao tác trên phần mềm hơn";
                string query = $@"
 INSERT INTO DM_TT_CAP_NHAT(STT,NGAY,GHI_CHU) VALUES ('{stt}','{ngay}',N'{ghi_chu}')";
                SQL_CODE_UPDATE += query;
                foreach (DataRow dr in tab1.Rows)
                {
                    try
                    {
                        string ngay_da_luu = dr["NGAY"].ToString();
                        if (ngay == ngay_da_luu)
                        {
                            SQL_CODE_UPDATE = SQL_CODE_UPDATE.Replace(query, "");
                        }
                    }
                    catch (Exception ex)
                    {
                        Thong_bao($@"Lưu cập nhật {ngay} thất bại. Lỗi: {ex.Message}", "E-" + ngay);
                    }
                }
            }

            {
                string stt = "026";
                string ngay = "16/09/2024 14:00";
                string ghi_chu = "Thêm chức năng bắt lỗi cán bộ ra chỉ định (hoặc thực hiện dịch vụ) ngoài khung thời gian đã đăng ký tại cột THOIGIAN_TUAN trong danh mục nhân viên";
                string query = $@"
 INSERT INTO DM_TT_CAP_NHAT(STT,NGAY,GHI_CHU) VALUES ('{stt}','{ngay}',N'{ghi_chu}')";
                SQL_CODE_UPDATE += query;
                foreach (DataRow dr in tab1.Rows)
                {
                    try
                    {
                        string ngay_da_luu = dr["NGAY"].ToString();
                        if (ngay == ngay_da_luu)
                        {
                            SQL_CODE_UPDATE = SQL_CODE_UPDATE.Replace(query, "");
                        }
                    }
                    catch (Exception ex)
                    {
                        Thong_bao($@"Lưu cập nhật {ngay} thất bại. Lỗi: {ex.Message}", "E-" + ngay);
                    }
                }
            }

            {
                string stt = "027";
                string ngay = "16/09/2024 15:00";
                string ghi_chu = "Thêm chức năng bắt lỗi cán bộ ra chỉ định (hoặc thực hiện dịch vụ) trong thời gian cắt phép hoặc xin nghỉ trong cột NGAY_XIN_NGHI trong DM_NHAN_VIEN định dạng yyyyMMdd các ngày cách nhau bằng dấu ; VD: 20240910;20240911";
                string query = $@"
 INSERT INTO DM_TT_CAP_NHAT(STT,NGAY,GHI_CHU) VALUES ('{stt}','{ngay}',N'{ghi_chu}')";
                SQL_CODE_UPDATE += query;
                foreach (DataRow dr in tab1.Rows)
                {
                    try
                    {
                        string ngay_da_luu = dr["NGAY"].ToString();
                        if (ngay == ngay_da_luu)
                        {
                            SQL_CODE_UPDATE = SQL_CODE_UPDATE.Replace(query, "");
                        }
                    }
                    catch (Exception ex)
                    {
                        Thong_bao($@"Lưu cập nhật {ngay} thất bại. Lỗi: {ex.Message}", "E-" + ngay);
                    }
                }
            }

            {
                string stt = "028";
                string ngay = "26/10/2024 17:00";
                string ghi_chu = "Thêm chức năng bắt lỗi thời gian khám bệnh trong thiết lập bắt lỗi XML2";
                string query = $@"
 INSERT INTO DM_TT_CAP_NHAT(STT,NGAY,GHI_CHU) VALUES ('{stt}','{ngay}',N'{ghi_chu}')";
                SQL_CODE_UPDATE += query;
                foreach (DataRow dr in tab1.Rows)
                {
                    try
                    {
                        string ngay_da_luu = dr["NGAY"].ToString();
                        if (ngay == ngay_da_luu)
                        {
                            SQL_CODE_UPDATE = SQL_CODE_UPDATE.Replace(query, "");
                        }
                    }
                    catch (Exception ex)
                    {
                        Thong_bao($@"Lưu cập nhật {ngay} thất bại. Lỗi: {ex.Message}", "E-" + ngay);
                    }
                }
            }

            {
                // This block reuses STT "028" from the block above. De-duplication here keys only
                // on NGAY, so both rows are inserted, and neither block's Replace touches the
                // other's text because their NGAY values differ.
                string stt = "028";
                string ngay = "06/11/2024 07:00";
                string ghi_chu = "Thêm thiết lập MA_LOAI_KCB_CAM_SU_DUNG chức năng bắt lỗi mã loại KCB không phù hợp với CSKCB trong thiết lập bắt lỗi XML1";
                string query = $@"
 INSERT INTO DM_TT_CAP_NHAT(STT,NGAY,GHI_CHU) VALUES ('{stt}','{ngay}',N'{ghi_chu}')";
                SQL_CODE_UPDATE += query;

                foreach (DataRow dr in tab1.Rows)
                {
                    try
                    {
                        string ngay_da_luu = dr["NGAY"].ToString();
                        if (ngay == ngay_da_luu)
                        {
                            SQL_CODE_UPDATE = SQL_CODE_UPDATE.Replace(query, "");
                        }
                    }
                    catch (Exception ex)
                    {
                        Thong_bao($@"Lưu cập nhật {ngay} thất bại. Lỗi: {ex.Message}", "E-" + ngay);
                    }
                }
            }
            {
                string stt = "029";
                string ngay = "05/12/2024 17:00";
                string ghi_chu = "Thêm thiết lập BAT_LOI_GIO_CHI_DINH chức năng bắt lỗi bác sĩ ra y lệnh thuốc và dịch vụ cho bệnh nhân trong thời gian đang thục hiện dịch vụ khác";
                string query = $@"
 INSERT INTO DM_TT_CAP_NHAT(STT,NGAY,GHI_CHU) VALUES ('{stt}','{ngay}',N'{ghi_chu}')";
                SQL_CODE_UPDATE += query;

                foreach (DataRow dr in tab1.Rows)
                {
                    try
                    {
                        string ngay_da_luu = dr["NGAY"].ToString();
                        if (ngay == ngay_da_luu)
                        {
                            SQL_CODE_UPDATE = SQL_CODE_UPDATE.Replace(query, "");
                        }
                    }
                    catch (Exception ex)
                    {
                        Thong_bao($@"Lưu cập nhật {ngay} thất bại. Lỗi: {ex.Message}", "E-" + ngay);
                    }
                }
            }

            {


                string stt = "030";
                string ngay = "19/12/2024 08:10";
                string ghi_chu = "Thêm thiết lập quy định chọn máy theo dịch vụ trong danh mục [Hệ thống => Danh mục đã ánh xạ => Danh mục dịch vụ đã thực hiện, Cột MAY_LAM 0=không dùng máy, trống = máy nào cũng được, nhiều máy thì các mã cách nhau bằng (;) chấm phẩy]";
                string query = $@"
 INSERT INTO DM_TT_CAP_NHAT(STT,NGAY,GHI_CHU) VALUES ('{stt}','{ngay}',N'{ghi_chu}')";
                SQL_CODE_UPDATE += query;

                foreach (DataRow dr in tab1.Rows)
                {
                    try
                    {
                        string ngay_da_luu = dr["NGAY"].ToString();
                        if (ngay == ngay_da_luu)
                        {
                            SQL_CODE_UPDATE = SQL_CODE_UPDATE.Replace(query, "");
                        }
                    }
                    catch (Exception ex)
                    {
                        Thong_bao($@"Lưu cập nhật {ngay} thất bại. Lỗi: {ex.Message}", "E-" + ngay);
                    }
                }
            }
            {
                string stt = "031";
                string ngay = "21/01/2025 08:00";
                string ghi_chu = "Cập nhật giá TT23 thông qua XML tại của sổ danh mục giá ánh xạ";
                string query = $@"
 INSERT INTO DM_TT_CAP_NHAT(STT,NGAY,GHI_CHU) VALUES ('{stt}','{ngay}',N'{ghi_chu}')";
                SQL_CODE_UPDATE += query;

                foreach (DataRow dr in tab1.Rows)
                {
                    try
                    {
                        string ngay_da_luu = dr["NGAY"].ToString();
                        if (ngay == ngay_da_luu)
                        {
                            SQL_CODE_UPDATE = SQL_CODE_UPDATE.Replace(query, "");
                        }
                    }
                    catch (Exception ex)
                    {
                        Thong_bao($@"Lưu cập nhật {ngay} thất bại. Lỗi: {ex.Message}", "E-" + ngay);
                    }
                }
            }
            // Closed only after every block has been checked; at this point the collected
            // statements are still unexecuted and wait in SQL_CODE_UPDATE.
            Connection_130.Close();
        }
        /// <summary>
        /// Runs the whole upgrade in a fixed order. code holds the current step's label so the
        /// single catch can name the step an exception escaped from; every step after that one is
        /// skipped for this run. Tables must exist before columns are added to them, and columns
        /// such as DM_TT_CAP_NHAT.STT or DM_LOAI_KCB.TEN_LOAI_KCB must exist before
        /// cap_nhat_data_type and cap_nhat_thiet_lap write to them.
        /// </summary>
        public void CHAY_UPDATE()
        {
            // Set before any logging so SaveLogger receives a name. GetType returns the runtime
            // type, so a subclass instance logs under the subclass name.
            this.className = GetType().Name;
            string code = ""; ;
            try
            {
                // Must come first: every later step reads connectionString_130 or opens
                // Connection_130, and both are filled here.
                GetConnectionString();
                load_setting();
                //Xử lý xoá cấu hình lỗi
                code = "xoa_cau_hinh_loi";
                // Runs before cap_nhat_thiet_lap, so settings deleted here as duplicates are
                // inserted afresh by cap_nhat_thiet_lap_he_thong later in the same run. This step
                // opens its connection outside any try, so a connection failure stops the sequence
                // here.
                xoa_cau_hinh_loi();
                //Xử lý tạo bảng mới
                code = "tao_moi_table";
                // Tables come first: them_cot_du_lieu alters LOG_GUI_XML, DS_THE_BHYT_CHECKIN,
                // DM_TT_CAP_NHAT, DM_MA_BENH_SU_DUNG and others that this step may create.
                tao_moi_table();
                //Xử lý thêm cột dự liệu bảng
                code = "them_cot_du_lieu";
                // Columns next, so the UPDATE and ALTER COLUMN statements in cap_nhat_data_type
                // find them, for example TEN_LOAI_KCB and STT.
                them_cot_du_lieu();
                //Xử lý Cập nhật lại data type
                code = "cap_nhat_data_type";
                // Runs before cap_nhat_thiet_lap. It deletes XML 03 rows at vitri 64 and 65 whose
                // ghi_chu is empty, which cap_nhat_thiet_lap_xml_03 then re-inserts with ghi_chu
                // "TT23" in the same run.
                cap_nhat_data_type();
                //Xử lý cập nhật thiết lập hệ thống; Thiết lập XML1,2,3,7,8;Danh mục
                code = "cap_nhat_thiet_lap";
                // Inserts missing settings in every group, applies renames, writes the change log
                // and runs the collected batch; an uncaught error in its system or XML 03 step
                // ends the sequence here.
                cap_nhat_thiet_lap();
                //Xử lý thiết lập Primary Key
                code = "6";
                // SET_PRIMARY_KEY catches and logs its own errors. Download handles file errors
                // itself, but an exception from its ping reaches the catch below and skips
                // Check_update.
                SET_PRIMARY_KEY();
                code = "7";
                //Download tool cập nhât từ máy chủ
                Download();
                code = "8";
                //Kiểm tra phiên bản đề update
                Check_update();
                code = "9";
            }
            catch (Exception ex)
            {
                // Shows the exception text with the step label in the caption, for example
                // "CAPNHAT: them_cot_du_lieu", and logs the same through Thong_bao.
                Thong_bao($@"E5711733 - {ex.Message}", "CAPNHAT: " + code);
            }
        }
        /// <summary>
        /// Removes a leftover delete.exe, makes sure the Update folder exists, and, when
        /// Update\Update.zip is present, starts Copyupdate.exe from the application folder without
        /// waiting for it. Nothing is launched if the zip is absent, and a missing Copyupdate.exe
        /// is skipped without any message.
        /// </summary>
        public void Check_update()
        {
            try
            {
                // Deletion failures, such as the file being locked or in use, are ignored so the
                // rest of the check still runs.
                if (File.Exists(Folder_Path + @"\delete.exe"))
                {
                    File.Delete(Folder_Path + @"\delete.exe");
                }
            }
            catch
            {
            }
            // Only reached when the folder is missing. A failure here is not caught in this method
            // and reaches CHAY_UPDATE's handler.
            if (!Directory.Exists(Folder_Path + @"\Update"))
            {
                Directory.CreateDirectory(Folder_Path + @"\Update");
            }
            // Only the zip's presence triggers the launch; its contents are not looked at here.
            string sFilezip = Folder_Path + @"\Update\Update.zip";
            if (File.Exists(sFilezip) == true)
            {
                try
                {
                    // If Copyupdate.exe is missing, the zip stays in place and the check repeats
                    // on the next run.
                    if (File.Exists(Folder_Path + @"\Copyupdate.exe"))
                    {
                        // Process.Start returns as soon as the process is created, so this program
                        // keeps running alongside Copyupdate.exe. A failure to start it is only
                        // logged.
                        Process.Start(Folder_Path + @"\Copyupdate.exe");
                    }

                }
                catch
                {
                    this.save_loi_phan_mem($@"
 Chương trình xảy ra lỗi check version E2023: Không thấy máy chủ");
                }
            }
        }
        /// <summary>
        /// Runs the settings steps in order, then executes the batch in SQL_CODE_UPDATE. Only
        /// cap_nhat_thiet_lap_he_thong and Thong_tin_cap_nhat contribute to that batch; the XML
        /// 01/02/03/07/08 and danh_muc steps write to the database themselves. Since the system
        /// step assigns the field and the log step appends to it, the batch ends up as the missing
        /// system settings followed by the missing change-log rows.
        /// </summary>
        public void cap_nhat_thiet_lap()
        {
            // Must precede Thong_tin_cap_nhat: its assignment to SQL_CODE_UPDATE would wipe out
            // any change-log statements appended before it.
            cap_nhat_thiet_lap_he_thong();
            cap_nhat_thiet_lap_xml_01();
            cap_nhat_thiet_lap_xml_02();
            cap_nhat_thiet_lap_xml_03();
            cap_nhat_thiet_lap_xml_07();
            cap_nhat_thiet_lap_xml_08();
            cap_nhat_thiet_lap_danh_muc();
            Thong_tin_cap_nhat();
            // An empty batch means every system setting and every change-log entry already exists,
            // so no command is sent.
            if (SQL_CODE_UPDATE != "")
            {
                // Thong_tin_cap_nhat closed Connection_130 before returning, so it can be opened
                // again here; this Open sits outside the try, and a failure propagates to
                // CHAY_UPDATE.
                Connection_130.Open();
                try
                {
                    // The whole batch goes to the server as one command with no transaction around
                    // it. If one statement fails, earlier statements in the batch may already be
                    // applied, and the error is reported once under code E407071844.
                    SqlCommand cmd1 = new SqlCommand(SQL_CODE_UPDATE, Connection_130);
                    SqlDataReader dta1 = cmd1.ExecuteReader();
                }
                catch (Exception ex)
                {
                    Thong_bao($@"Lưu cấu hình thất bại. Lỗi: {ex.Message}", "E407071844");
                }
                // Closing the connection also ends the reader created above.
                Connection_130.Close();
            }
        }
        /// <summary>
        /// Computes INSERT statements for "Hệ thống" settings whose vitri is not yet present in
        /// CAUHINH and stores them in SQL_CODE_UPDATE for cap_nhat_thiet_lap to run. Presence is
        /// decided by vitri alone, not by name, so any row at vitri 19 in that group blocks the
        /// Tu_dong_chay insert. Exceptions are not caught here and end the sequence, skipping the
        /// rest of cap_nhat_thiet_lap and the later CHAY_UPDATE steps.
        /// </summary>
        public void cap_nhat_thiet_lap_he_thong()
        {

            // Each tuple is (name, description, vitri, creation stamp, Hide, loai_tl, default
            // value). The last field becomes cau_hinh and is written only on insert, so changing a
            // default here does not alter rows already stored.
            List<(string ten_cau_hinh, string dien_giai, string vitri, string NgayTao, string Hide, string loai_tl, string cau_hinh)> cauHinhList = new List<(string, string, string, string, string, string, string)>
            {
                ("HIEN_CHU_KY", "Hiện chữ ký khi xuất lỗi (1 là có)", "18", "2024/07/15 21:30", "1", "HeThong",""),
                ("Tu_dong_chay", "Tự động chạy phần mềm khi mở phầm mềm (Không cần bấm nút thực hiện, 1 là có)", "19", "2024/08/09 15:15", "0", "HeThong","1"),                
                ("THU_MUC_CHECKIN_VAS", "Thư mục chứa file xml từ XML Checkin cho phép phép VAS gửi lên cổng giám định", "06", "2024/08/09 15:15", "0", "HeThong","1"),
                ("THU_MUC_CHECKOUT_VAS", "Thư mục chứa file xml từ XML CheckOut cho phép phép VAS gửi lên cổng giám định", "08", "2024/08/09 15:15", "0", "HeThong","1"),
                ("Luon_gui_VAS", "PM chỉ đọc và lưu thông tin XML để kiểm tra sau, gửi luôn HS XML sang VAS để đẩu cổng BH (1 là có)", "20", "2024/08/10 11:00", "0", "HeThong","1"),
                ("Gui_HS_qua_WEB_SERVICE", "Gửi dữ liệu KCB thông qua Web Service API không cần VAS (1 gửi luôn HS khi tiếp nhận, 2 gửi HS sau khi kiểm tra không lỗi ($), 3 gửi HS sau khi kiểm tra không lỗi)", "21", "2024/08/25 07:00", "0", "HeThong","0"),
                ("Kiem_Tra_TT_The_BHYT", "Kiểm tra thông tin thẻ BHYT phát hiện trùng liên viện và sai thông tin thẻ (1 = Kiểm tra khi Chekin, 2 = Kiểm tra khi Checkout, 3 = Cả 1 và 2)", "22", "2024/08/29 11:00", "0", "HeThong","0"),
                ("ten_cot_ma_dv", "Tên cột mã dịch vụ phục vụ PM xem_gio trên HIS Contoso", "23", "2024/09/19 07:00", "0", "HeThong","0"),
                ("Ten_cot_ma_thuoc", "Tên cột mã thuốc phục vụ PM xem_gio trên HIS Contoso", "24", "2024/09/19 07:10", "0", "HeThong","0"),
                ("ten_bang_lay_ngay_ra", "Tên bảng lấy ngày ra viện phục vụ PM xem_gio trên HIS Contoso", "25", "2024/09/19 07:20", "0", "HeThong","0"),
                ("BAT_LOI_GIO_CHI_DINH", "Bắt lỗi nếu BS ra y lệnh thuốc và dịch vụ trong khung giờ đang thực hiện dịch vụ kỹ thuật (TL = 1 là có bắt. Liên quan thiết lập dịch vụ cho phép trùng cột TOAN_THOI_GIAN = 0 là không bắt)", "26", "2024/12/05 08:50", "0", "HeThong","1"),
                ("Dinh_Dang_File_XML", "Định dạng file XML xuất ra từ HIS (TL = 0 là File XML không mã hoá BASE64, 1 là có mã hoá theo BASE 64)", "27", "2024/12/10 07:50", "0", "HeThong","1"),
                ("Ngay_Ap_Gia_Dich_Vu", "Ngày xác định để tính giá dịch vụ theo giá mới (Áp dụng theo ngày đăng ký, nhập theo định dạng yyyyMMdd ví dụ 20250101)", "28", "2025/12/31 23:59", "0", "HeThong","20240101"),
                ("Kiem_Tra_Ky_So", "Kiểm tra XML đã được ký số hay chưa (1 = Có kiểm tra)", "30", "2025/07/01 00:00", "0", "HeThong","0"),
                ("Serial_Token", "Serial Token phục vụ việc ký số file XML khi gửi lên cổng giám định", "31", "2025/08/18 14:00", "0", "HeThong",""),               
            };
            // Danh sách câu lệnh INSERT theo vị trí
            Dictionary<string, string> updatedEntries = new Dictionary<string, string>();
            // The dictionary is keyed by vitri, so if two entries ever shared a vitri the later
            // one would replace the earlier and only one row would be inserted.
            foreach (var cauHinh in cauHinhList)
            {
                // Values are spliced into the SQL text. Descriptions use N'...' so their
                // Vietnamese characters survive, while ten_cau_hinh and cau_hinh are plain
                // literals. Every new row gets nhom_tl N'Hệ thống', an empty ghi_chu and bat_buoc
                // "0".
                string insertQuery = $@"
                INSERT INTO CAUHINH
                (nhom_tl, ten_cau_hinh, cau_hinh, dien_giai, vitri, ngay_tao, Hide, loai_tl, ghi_chu, bat_buoc)
                VALUES
                (N'Hệ thống', '{cauHinh.ten_cau_hinh}', '{cauHinh.cau_hinh}', N'{cauHinh.dien_giai}', '{cauHinh.vitri}', '{cauHinh.NgayTao}', '{cauHinh.Hide}', '{cauHinh.loai_tl}', '', '0')";
                // Example: when every listed vitri except 30 and 31 is already stored, the loop
                // below removes all other keys, and the batch holds two INSERT statements.
                updatedEntries[cauHinh.vitri] = insertQuery;
            }
            // Bỏ các vị trí đã tồn tại
            string removeQuery = @"SELECT vitri FROM CAUHINH WHERE nhom_tl = N'Hệ thống'";
            // Uses its own connection built from connectionString_130, not Connection_130, so this
            // lookup does not depend on the shared connection's open or closed state.
            using (SqlConnection conn = new SqlConnection(connectionString_130))
            {
                conn.Open();
                SqlCommand cmd = new SqlCommand(removeQuery, conn);
                DataTable existingRows = new DataTable();
                using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
                {
                    adapter.Fill(existingRows);
                }
                foreach (DataRow row in existingRows.Rows)
                {
                    // Empty or NULL vitri values are passed over; any other stored value removes
                    // the matching pending insert, and a value not among the listed keys makes
                    // Remove do nothing.
                    string existingViTri = row["vitri"]?.ToString();
                    if (!string.IsNullOrEmpty(existingViTri))
                    {
                        updatedEntries.Remove(existingViTri);
                    }
                }
                conn.Close();
            }
            // Assignment, not append: whatever SQL_CODE_UPDATE held before is discarded here, and
            // Thong_tin_cap_nhat appends to this result later in cap_nhat_thiet_lap. Joining with
            // CRLF keeps each statement on its own line; an empty dictionary gives an empty
            // string.
            SQL_CODE_UPDATE = string.Join("\r\n", updatedEntries.Values);
        }
        /// <summary>
        /// Inserts the missing "XML 01" settings, identified by vitri, then sets Hide to "0" on
        /// every CAUHINH row whose Hide is NULL, in all groups. The Hide update is always appended,
        /// so the builder is never empty and the batch runs on every call, even when nothing is
        /// missing. All errors, including connection failures, are caught and shown through
        /// Thong_bao with the method name as caption.
        /// </summary>
        public void cap_nhat_thiet_lap_xml_01()
        {
            try
            {
                // Lấy danh sách thiết lập hiện có
                string queryCheck = "SELECT vitri FROM CAUHINH WHERE nhom_tl = 'XML 01'";
                HashSet<string> existingEntries = new HashSet<string>();

                // One fresh connection for the lookup and another for the batch, each disposed by
                // its using block, so Connection_130 is never touched by this step.
                using (SqlConnection conn = new SqlConnection(connectionString_130))
                {
                    conn.Open();
                    using (SqlCommand cmd = new SqlCommand(queryCheck, conn))
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // vitri is compared as text: a stored "2" does not match the listed
                            // "002", so a row stored with a different number of digits does not
                            // stop the insert of another row at that position.
                            existingEntries.Add(reader["vitri"].ToString());
                        }
                    }
                }

                // Ten, DienGiai, ViTri, NgayTao and CauHinh fill ten_cau_hinh, dien_giai, vitri,
                // ngay_tao and the starting cau_hinh. CauHinh is only the value a new row starts
                // with and is never written over an existing row.
                var newEntries = new[]
                {
                    new { Ten = "BAT_LOI_TRAI_TUYEN", DienGiai = "Bắt lỗi bệnh nhân đến khám bệnh và điều trị ở bệnh viện tuyến trên với lý do trái tuyến (1 là có)", ViTri = "002", NgayTao = "2024/07/13 15:26", CauHinh = "1" },
                    new { Ten = "Kiem_Tra_XML_Checkin", DienGiai = "Kiểm tra hồ sơ KCB đã gửi thành công thông tin Checkin chưa (1 là có)", ViTri = "003",NgayTao = "2024/09/17 10:40", CauHinh = "1" },
                    new { Ten = "MA_LOAI_KCB_CAM_SU_DUNG", DienGiai = "Danh sách mã loại KCB cấm sử dụng tại CSKCB cách nhau bằng chấm phẩy (ví dụ điền [01;04])", ViTri = "004",NgayTao = "2024/11/05 10:10", CauHinh = "09" },
                    new { Ten = "RA_VIEN_7_8_GIO", DienGiai = "Bắt lỗi giờ ra viện trước 9h (1 là có kiểm tra)", ViTri = "005",NgayTao = "2024/11/07 14:10", CauHinh = "1" },
                    new { Ten = "LY_DO_VAO_VIEN", DienGiai = "Bắt lỗi lý do vào viện trống (1 = bắt khi trống, 2 = bắt buộc phải là chữ)", ViTri = "006",NgayTao = "2024/12/07 19:30", CauHinh = "2" },
                    new { Ten = "Dinh_Dang_MA_TTDV", DienGiai = "Bắt lỗi Mã thủ trưởng đơn vị trống hoặc không đúng định dạng(1 = bắt khi trống)", ViTri = "007",NgayTao = "2024/12/07 19:30", CauHinh = "1" },
                    new { Ten = "Cap_Dia_Chi", DienGiai = "Xác định địa chỉ trong XML01 theo địa chỉ 2 cấp hay địa chỉ 3 cấp (Mặc định là 3 cấp, TL = 2 là 2 cấp)", ViTri = "008",NgayTao = "2025/07/01 09:30", CauHinh = "3" }
                };

                var queryInsertBuilder = new System.Text.StringBuilder();

                // Only absent entries are appended, in array order; entries whose vitri is already
                // stored add nothing to the batch.
                foreach (var entry in newEntries)
                {
                    if (!existingEntries.Contains(entry.ViTri))
                    {
                        // New rows get Hide "0", loai_tl "PhamMem" and an empty bat_buoc, while
                        // the system step writes "0" to bat_buoc.
                        queryInsertBuilder.AppendLine($@"
                        INSERT INTO CAUHINH(
                            nhom_tl, ten_cau_hinh, cau_hinh, dien_giai, vitri, ngay_tao, Hide, loai_tl, ghi_chu, bat_buoc
                        ) VALUES (
                            N'XML 01',
                            N'{entry.Ten}',
                            '{entry.CauHinh}',
                            N'{entry.DienGiai}',
                            '{entry.ViTri}',
                            '{entry.NgayTao}',
                            '0',
                            'PhamMem',
                            '',
                            ''
                        );");
                    }
                }

                // Cập nhật Hide nếu NULL
                queryInsertBuilder.AppendLine("UPDATE CAUHINH SET Hide = '0' WHERE Hide IS NULL;");

                // Chỉ thực thi nếu có thay đổi
                if (queryInsertBuilder.Length > 0)
                {
                    // Reached on every call because of the Hide update; the inserts and that
                    // update run as one batch on a new connection.
                    using (SqlConnection conn = new SqlConnection(connectionString_130))
                    {
                        conn.Open();
                        using (SqlCommand cmd = new SqlCommand(queryInsertBuilder.ToString(), conn))
                        {
                            // If one statement in the batch fails, those before it may already be
                            // applied, and the exception goes to the catch below.
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Thong_bao($@"Lỗi cập nhật thiết lập XML 01: {ex.Message}", "cap_nhat_thiet_lap_xml_01");
            }
        }
        /// <summary>
        /// Same lookup-then-insert pattern as the XML 01 step, for group "XML 02". Here the listed
        /// vitri values are two-digit strings, "02" to "06", so a stored "2" or "002" does not
        /// count as present. The Hide update again covers NULLs in all groups and keeps the batch
        /// non-empty.
        /// </summary>
        public void cap_nhat_thiet_lap_xml_02()
        {
            try
            {
                HashSet<string> existingEntries = new HashSet<string>();
                // Kiểm tra mục thiết lập đã tồn tại hay chưa
                string queryCheck = "SELECT vitri FROM CAUHINH WHERE nhom_tl = 'XML 02'";
                using (SqlConnection conn = new SqlConnection(connectionString_130))
                {
                    conn.Open();
                    using (SqlCommand cmd = new SqlCommand(queryCheck, conn))
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            existingEntries.Add(reader["vitri"].ToString());
                        }
                    }
                }
                // Danh sách các thiết lập cần thêm
                var newEntries = new[]
                {
                    new { Ten = "BAT_LOI_AX_THUOC", DienGiai = "Kiểm tra thuốc sử dụng đã có trong danh mục đã ánh xạ trên cổng giám định chưa (1 là có)", ViTri = "02",NgayTao = "2024/07/09 09:30", CauHinh = "1" },
                    new { Ten = "KeDonBangKetThucKham", DienGiai = "Bắt lỗi khi giờ kê đơn XML2 [NGAY_YL] bằng giờ kết thúc khám XML3 [NGAY_KQ] (1 là có)", ViTri = "03",NgayTao = "2024/10/24 15:10", CauHinh = "1" },
                    new { Ten = "TrungGioBatDauKham", DienGiai = "Giờ bắt đầu khám của BN trùng với (1 - giờ bắt đầu khám của BN khác, 2 - nằm trong khung giờ kê đơn đến kết thúc khám BN khác) (1 là có)", ViTri = "04",NgayTao = "2024/10/24 15:20", CauHinh = "1" },
                    new { Ten = "TrungGioChanDoanBenh", DienGiai = "Giờ bắt kê đơn đến kết thúc khám của BN gối thời gian với khung giờ kê đơn đến kết thúc khám BN khác (1 là có)", ViTri = "05",NgayTao = "2024/10/24 15:30", CauHinh = "1" },
                    new { Ten = "TTThauCoKhoangTrang", DienGiai = "Bắt lỗi trong thông tin thầu thuốc có chứa khoảng trắng (có ký tự cách) (1 là có)", ViTri = "06",NgayTao = "2025/08/17 22:20", CauHinh = "1" }
                };

                var queryInsertBuilder = new System.Text.StringBuilder();

                // Each listed vitri not found in existingEntries adds one INSERT; with all five
                // present, only the Hide update remains in the batch.
                foreach (var entry in newEntries)
                {
                    if (!existingEntries.Contains(entry.ViTri))
                    {
                        queryInsertBuilder.AppendLine($@"
                        INSERT INTO CAUHINH(
                            nhom_tl, ten_cau_hinh, cau_hinh, dien_giai, vitri, ngay_tao, Hide, loai_tl, ghi_chu, bat_buoc
                        ) VALUES (
                            N'XML 02',
                            N'{entry.Ten}',
                            '{entry.CauHinh}',
                            N'{entry.DienGiai}',
                            '{entry.ViTri}',
                            '{entry.NgayTao}',
                            '0',
                            'PhamMem',
                            '',
                            ''
                        );");
                    }
                }

                // Cập nhật lại Hide nếu NULL
                queryInsertBuilder.AppendLine("UPDATE CAUHINH SET Hide = '0' WHERE Hide IS NULL;");

                // Thực thi nếu có thêm dữ liệu
                if (queryInsertBuilder.Length > 0)
                {
                    using (SqlConnection conn = new SqlConnection(connectionString_130))
                    {
                        conn.Open();
                        using (SqlCommand cmd = new SqlCommand(queryInsertBuilder.ToString(), conn))
                        {
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in lookup or batch lands here, so an error in this step does not
                // stop the later settings steps.
                Thong_bao($@"Lỗi cập nhật thiết lập XML 02: {ex.Message}", "cap_nhat_thiet_lap_xml_02");
            }
        }
        /// <summary>
        /// Inserts missing "XML 03" settings one statement at a time over Connection_130, keyed by
        /// vitri (the ThuTu field). Each insert has its own try/catch, so a failed row is reported
        /// and the rest are still attempted. Opening the connection and loading the existing vitri
        /// values are not guarded, so a failure there leaves cap_nhat_thiet_lap and ends the
        /// sequence.
        /// </summary>
        public void cap_nhat_thiet_lap_xml_03()
        {

            // Tuple order is (vitri, name, description, default value, creation stamp, ghi_chu).
            // The entries at vitri 64 and 65 carry ghi_chu "TT23"; cap_nhat_data_type deletes
            // older rows at those positions whose ghi_chu is empty, so they come back here with
            // the new values.
            List<(string ThuTu, string TenCauHinh, string DienGiai, string CauHinh, string NgayTao, string GhiChu)> cauHinhList = new List<(string, string, string, string, string, string)>
            {
                ("51", "BAT_LOI_PVCM_XML3", "Bắt lỗi bác sĩ/KTV thực hiện dịch vụ kỹ thuật ngoài phạm vi chuyên môn được phân công (1 là có)", "1", "2024/07/07 20:30", ""),
                ("52", "BAT_LOI_AX_VATTU", "Kiểm tra vật tư sử dụng đã có trong danh mục đã ánh xạ trên cổng giám định chưa (1 là có)", "1", "2024/07/09 09:15", ""),
                ("53", "BAT_LOI_AX_DICHVU", "Kiểm tra dịch vụ kỹ thuật sử dụng đã có trong danh mục đã ánh xạ trên cổng giám định chưa (1 là có)", "1", "2024/07/09 09:20", ""),
                ("54", "KIEM_TRA_THUC_HIEN_KET_QUA", "Bắt lỗi giờ thực hiện dịch vụ và giờ lập kết quả có thời gian bằng nhau (1 là có)", "1", "2024/07/10 15:50", ""),
                ("55", "KIEM_TRA_AX_CCHN", "Bắt lỗi số CCHN/GPHN chưa có trong danh mục nhân viên đã gửi cổng (1 là có)", "1", "2024/07/13 09:20", ""),
                ("56", "BAT_LOI_TRUNG_GIO", "Bắt lỗi BS/KTV làm dịch vụ kỹ thuật có thời gian trùng nhau (1 là có)", "1", "2024/07/21 10:20", ""),
                ("57", "BAT_LOI_DV_BN_DONG_THOI", "Bắt lỗi bệnh nhân làm từ 2 DVKT trở lên cùng một thời điểm (1 là có)", "1", "2024/07/21 10:21", ""),
                ("58", "CHO_PHEP_DE_GIO", "Cho phép BS/KTV thực hiện 2 dịch vụ có giờ đè nhau (1 là có)", "1", "2024/07/21 10:22", ""),
                ("59", "BAT_LOI_GIUONG_GHEP", "Bắt lỗi nếu trong cùng 1 ngày có từ 2 bệnh nhân trở lên cùng phát sinh trên cùng một giường (1 là có)", "1", "2024/07/29 22:20", ""),
                ("60", "BAT_LOI_MA_MAY_TRONG", "Bắt lỗi nếu các dịch vụ yêu cầu phải có mã máy mà trường MA_MAY trống (1 là có)", "1", "2024/07/29 23:10", ""),
                ("61", "CHI_BAT_TRUNG_THEO_NHOM", "Bắt lỗi trùng giờ theo nhóm người thực hiện y lệnh không tách kiểm tra trùng của từng cán bộ thực hiện (1 kiểm tra trùng theo nhóm)", "0", "2024/08/22 14:10", ""),
                ("62", "Bat_loi_THOIGIAN_TUAN", "Bắt lỗi người chỉ định (hoặc thực hiện dịch vụ) nằm ngoài khung thời gian THOIGIAN_TUAN (1 là có bắt)", "1", "2024/09/16 14:00", ""),
                ("63", "NGAY_TH_YL_GIUONG", "Bắt lỗi trống ngày thực hiện y lệnh đối với dịch vụ Giường bệnh điều trị (Thiết lập = 1 là có bắt)", "1", "2024/11/26 08:00", "Theo Quyết định 3176/QĐ-BYT là bắt buộc"),
                ("64", "COT_TEN_DICH_VU", "Tên cột lấy thông tin tên dịch vụ theo thông tư (ví dụ TEN_TT23)", "TEN_TT23", "2025/02/15 09:10", "TT23"),
                ("65", "COT_GIA_DICH_VU", "Tên cột lấy thông tin giá dịch vụ theo thông tư (ví dụ GIA_TT23)", "GIA_TT23","2025/02/15 09:20", "TT23"),
                ("66", "BAT_TRUNG_MAY_LAM", "Bắt trùng máy thực hiện XQ, SA, PTTT (1 bắt trùng, 2 bắt trùng cho phép gối giờ bắt đầu và kết thúc)", "1", "2025/07/13 07:20", "")
            };

            // Connection_130 must be closed on entry; SqlConnection.Open throws on a connection
            // that is already open.
            Connection_130.Open(); // Mở kết nối một lần

            string queryCheck = "SELECT vitri FROM CAUHINH WHERE nhom_tl = 'XML 03'";
            SqlCommand cmdCheck = new SqlCommand(queryCheck, Connection_130);
            SqlDataAdapter daCheck = new SqlDataAdapter(cmdCheck);
            DataTable dtExoderah = new DataTable();
            daCheck.Fill(dtExoderah);

            // All stored vitri values are read into a set once, so the list is checked without
            // further queries.
            HashSet<string> existingEntries = new HashSet<string>(
                dtExoderah.AsEnumerable().Select(r => r["vitri"].ToString())
            );

            foreach (var cauHinh in cauHinhList)
            {
                // Kiểm tra trong danh sách đã tải trước
                if (existingEntries.Contains(cauHinh.ThuTu))
                {
                    // The skip is by vitri only, so an existing row at that position keeps its
                    // name, value and description unchanged.
                    continue;
                }

                // Tạo câu lệnh SQL INSERT
                string query = $@"
                    INSERT INTO CAUHINH 
                    (nhom_tl, ten_cau_hinh, cau_hinh, dien_giai, vitri, ngay_tao, Hide, loai_tl, ghi_chu, bat_buoc)
                    VALUES
                    ('XML 03', '{cauHinh.TenCauHinh}', '{cauHinh.CauHinh}', N'{cauHinh.DienGiai}', '{cauHinh.ThuTu}', '{cauHinh.NgayTao}', '0', 'PhamMem', N'{cauHinh.GhiChu}', '0')";

                // Each new row gets Hide "0", loai_tl "PhamMem" and bat_buoc "0". ghi_chu and
                // dien_giai use N'...', while the group name and setting name are plain literals.
                SqlCommand cmdInsert = new SqlCommand(query, Connection_130);
                try
                {
                    cmdInsert.ExecuteNonQuery(); // Gọi ExecuteNonQuery để chạy câu lệnh
                }
                catch (Exception ex)
                {
                    // The failed row's name goes into the message and the loop moves on to the
                    // next entry.
                    Thong_bao($@"Lỗi thêm cấu hình {cauHinh.TenCauHinh}: {ex.Message}", "EXML03");
                }
            }

            // Because every insert error is caught inside the loop, the loop always completes and
            // this Close is reached once the opening steps succeed.
            Connection_130.Close(); // Đóng kết nối ở cuối
        }
        public void cap_nhat_thiet_lap_xml_04()
        {
            string SQL = "SELECT * FROM CAUHINH WHERE nhom_tl = 'XML 03'";
            Connection_130.Open();
            SqlCommand cmd2 = new SqlCommand(SQL, Connection_130);
            SqlDataAdapter dta2 = new SqlDataAdapter(cmd2);
            DataTable tab2 = new DataTable();
            dta2.Fill(tab2);
            {
                string query = $@"
 INSERT INTO CAUHINH(nhom_tl,ten_cau_hinh,cau_hinh,dien_giai,vitri,ngay_tao,Hide,loai_tl,ghi_chu,bat_buoc) VALUES ('XML 03','BAT_LOI_PVCM_XML3','1',N'Bắt lỗi bác sĩ/KTV thực hiện dịch vụ kỹ thuật ngoài phạm vi chuyên môn được phân công (1 là có)','51','07/07/2024 18:30','','XML 03','','bat_buoc')";
                SQL_CODE_UPDATE += query;
                foreach (DataRow dr in tab2.Rows)
                {
                    string nhom = "";
                    string vitri = "";
                    try
                    {
                        vitri = dr["vitri"].ToString();
                        nhom = dr["nhom_tl"].ToString();
                        if (vitri == "51")
                        {
                            SQL_CODE_UPDATE = SQL_CODE_UPDATE.Replace(query, "");

                        }
                    }
                    catch (Exception ex)
                    {
                        Thong_bao($@"Lưu cấu hình {nhom} thất bại. Lỗi: {ex.Message}", "E407071846");
                    }
                }
            }
            Connection_130.Close();
        }
        /// <summary>
        /// First renames a placeholder row to MA_TTDV_XML07 and sets its description, value "2" and
        /// Hide, then inserts any of vitri 50 and 26 missing from "XML 07". The rename runs before
        /// the lookup, so a renamed row at vitri 50 already counts as present and no second
        /// MA_TTDV_XML07 row is added. The rename part sits outside the try, so an error there
        /// reaches CHAY_UPDATE's handler.
        /// </summary>
        public void cap_nhat_thiet_lap_xml_07()
        {
            // Connection_130 is used only for the rename and closed before the try; the lookup and
            // inserts below use fresh connections from connectionString_130.
            Connection_130.Open();
            string query = "";
            // The WHERE uses lowercase "xml 07" while the lookup below uses "XML 07"; whether both
            // reach the same rows depends on the database collation's case sensitivity. If no row
            // is named "a" at vitri 50, the UPDATE changes nothing.
            query += $@" UPDATE CAUHINH SET dien_giai = N'Bắt lỗi MA_TTDV (1 = trống báo lỗi, 2 = so sánh với XML1)',Ngay_tao = '2025-02-20 09:16:00.000',ten_cau_hinh='MA_TTDV_XML07', Hide = '0',cau_hinh = '2' WHERE nhom_tl = 'xml 07' AND ten_cau_hinh = 'a' AND vitri = '50' ";
            SqlCommand cmd_update = new SqlCommand(query, Connection_130);
            cmd_update.ExecuteNonQuery();
            Connection_130.Close();

            try
            {
                // Lấy danh sách thiết lập hiện có
                string queryCheck = "SELECT vitri FROM CAUHINH WHERE nhom_tl = 'XML 07'";
                HashSet<string> existingEntries = new HashSet<string>();

                using (SqlConnection conn = new SqlConnection(connectionString_130))
                {
                    conn.Open();
                    using (SqlCommand cmd = new SqlCommand(queryCheck, conn))
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            existingEntries.Add(reader["vitri"].ToString());
                        }
                    }
                }

                // DU_PHONG at vitri 26 has an empty description and value "0"; it is inserted only
                // when vitri 26 is free in the group.
                var newEntries = new[]
                {
                    new { Ten = "MA_TTDV_XML07", DienGiai = "Bắt lỗi MA_TTDV (1 = trống báo lỗi, 2 = so sánh với XML1)", ViTri = "50", NgayTao = "2024/07/13 15:26", CauHinh = "2" },
                    new { Ten = "DU_PHONG",DienGiai = "",ViTri = "26",NgayTao = "2025/07/01 09:40",CauHinh = "0" }
                };

                var queryInsertBuilder = new System.Text.StringBuilder();

                foreach (var entry in newEntries)
                {
                    if (!existingEntries.Contains(entry.ViTri))
                    {
                        queryInsertBuilder.AppendLine($@"
                        INSERT INTO CAUHINH(
                            nhom_tl, ten_cau_hinh, cau_hinh, dien_giai, vitri, ngay_tao, Hide, loai_tl, ghi_chu, bat_buoc
                        ) VALUES (
                            N'XML 07',
                            N'{entry.Ten}',
                            '{entry.CauHinh}',
                            N'{entry.DienGiai}',
                            '{entry.ViTri}',
                            '{entry.NgayTao}',
                            '0',
                            'PhamMem',
                            '',
                            ''
                        );");
                    }
                }

                // Cập nhật Hide nếu NULL
                queryInsertBuilder.AppendLine("UPDATE CAUHINH SET Hide = '0' WHERE Hide IS NULL;");

                // Chỉ thực thi nếu có thao tác cần xử lý
                if (queryInsertBuilder.Length > 0)
                {
                    using (SqlConnection conn = new SqlConnection(connectionString_130))
                    {
                        conn.Open();
                        using (SqlCommand cmd = new SqlCommand(queryInsertBuilder.ToString(), conn))
                        {
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Thong_bao($@"Lỗi cập nhật thiết lập XML 07: {ex.Message}", "cap_nhat_thiet_lap_xml_07");
            }
        }
        /// <summary>
        /// Renames existing NGAY_VAO and CHAN_DOAN_RV rows in group "xml 08" to their new names
        /// with value "1" and Hide "0", then inserts rows at vitri 81 and 82 if absent. The rename
        /// matches by name only, so every such row in the group is rewritten whatever its vitri. As
        /// in the XML 07 step, the rename is outside the try and its errors propagate.
        /// </summary>
        public void cap_nhat_thiet_lap_xml_08()
        {
            Connection_130.Open();
            string query = "";
            // The two UPDATE statements are joined with a leading space and sent as one command;
            // both set the same fields on differently named rows.
            query += $@" UPDATE CAUHINH SET dien_giai = N'Bắt lỗi nếu ngày vào XML1 khác ngày vào XML8',Ngay_tao= '2024-11-19 10:26:00.000',ten_cau_hinh='NGAY_VAO_XML08', Hide = '0',cau_hinh = '1' WHERE nhom_tl = 'xml 08' AND ten_cau_hinh = 'NGAY_VAO' ";
            query += $@" UPDATE CAUHINH SET dien_giai = N'Bắt lỗi nếu chẩn đoán ra viện XML1 khác chẩn đoán ra viện XML8',Ngay_tao= '2024-11-19 10:26:00.000',ten_cau_hinh='CHAN_DOAN_RV_XML8', Hide = '0',cau_hinh = '1' WHERE nhom_tl = 'xml 08' AND ten_cau_hinh = 'CHAN_DOAN_RV'";
            SqlCommand cmd_update = new SqlCommand(query, Connection_130);
            cmd_update.ExecuteNonQuery();
            Connection_130.Close();

            try
            {
                // Lấy danh sách thiết lập hiện có
                string queryCheck = "SELECT vitri FROM CAUHINH WHERE nhom_tl = 'XML 08'";
                HashSet<string> existingEntries = new HashSet<string>();

                using (SqlConnection conn = new SqlConnection(connectionString_130))
                {
                    conn.Open();
                    using (SqlCommand cmd = new SqlCommand(queryCheck, conn))
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            existingEntries.Add(reader["vitri"].ToString());
                        }
                    }
                }

                // The insert check is by vitri, so if a renamed row sits at a vitri other than 81
                // or 82, another row with the same name is inserted at the listed position.
                var newEntries = new[]
                {
                    new { Ten = "NGAY_VAO_XML08", DienGiai = "Bắt lỗi nếu ngày vào XML1 khác ngày vào XML8", ViTri = "81", NgayTao = "2024/07/13 15:26", CauHinh = "1" },
                    new { Ten = "CHAN_DOAN_RV_XML8",DienGiai = "Bắt lỗi nếu chẩn đoán ra viện XML1 khác chẩn đoán ra viện XML8",ViTri = "82",NgayTao = "2025/07/01 09:40",CauHinh = "1" }
                };

                var queryInsertBuilder = new System.Text.StringBuilder();

                foreach (var entry in newEntries)
                {
                    if (!existingEntries.Contains(entry.ViTri))
                    {
                        queryInsertBuilder.AppendLine($@"
                        INSERT INTO CAUHINH(
                            nhom_tl, ten_cau_hinh, cau_hinh, dien_giai, vitri, ngay_tao, Hide, loai_tl, ghi_chu, bat_buoc
                        ) VALUES (
                            N'XML 08',
                            N'{entry.Ten}',
                            '{entry.CauHinh}',
                            N'{entry.DienGiai}',
                            '{entry.ViTri}',
                            '{entry.NgayTao}',
                            '0',
                            'PhamMem',
                            '',
                            ''
                        );");
                    }
                }

                // Cập nhật Hide nếu NULL
                queryInsertBuilder.AppendLine("UPDATE CAUHINH SET Hide = '0' WHERE Hide IS NULL;");

                // Chỉ thực thi nếu có thao tác cần xử lý
                if (queryInsertBuilder.Length > 0)
                {
                    using (SqlConnection conn = new SqlConnection(connectionString_130))
                    {
                        conn.Open();
                        using (SqlCommand cmd = new SqlCommand(queryInsertBuilder.ToString(), conn))
                        {
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Thong_bao($@"Lỗi cập nhật thiết lập XML 07: {ex.Message}", "cap_nhat_thiet_lap_xml_07");
            }
        }
        /// <summary>
        /// Fills thoi_gian_lam in DM_DICH_VU_SU_DUNG only where it is NULL: "6" for names starting
        /// with N'Siêu âm' and "5" for names containing "x-quang". Rows already holding a value are
        /// left alone. A name matching both patterns gets "6", because the first statement fills it
        /// and the second then skips it as no longer NULL.
        /// </summary>
        public void cap_nhat_thiet_lap_danh_muc()
        {
            // Danh sách câu lệnh SQL cần thực thi
            string mySql = $@"UPDATE DM_DICH_VU_SU_DUNG SET thoi_gian_lam = '6' WHERE thoi_gian_lam IS NULL and ten_dv like N'Siêu âm%' UPDATE DM_DICH_VU_SU_DUNG SET thoi_gian_lam = '5' WHERE thoi_gian_lam IS NULL and ten_dv like N'%x-quang%' ";
            // Runs through HamDungChung.ExecuteSqlCommand with connectionString_130; the third
            // argument is passed along as a label.
            HamDungChung.ExecuteSqlCommand(connectionString_130, mySql, "Hàm Cập nhật");
        }
        // Hàm kiểm tra bảng trong CSDL
        private void EnsureTableExists(SqlConnection connection, string tableName, string createTableSql, string errorMessageCode, string errorMessageTitle)
        {
            // OBJECT_ID with type N'U' returns NULL unless a user table of that name exists in
            // dbo, and ExecuteScalar surfaces that NULL as DBNull.Value, so tableExists becomes
            // true only for an existing table. The CREATE script runs on the caller's open
            // connection. Any error is shown in a message box with the code, message and
            // connection string and is not rethrown, so tao_moi_table goes on to the next table.
            bool tableExists = false;

            try
            {
                using (SqlCommand cmd = new SqlCommand($"SELECT OBJECT_ID(N'dbo.{tableName}', N'U')", connection))
                {
                    object result = cmd.ExecuteScalar();
                    if (result != DBNull.Value && result != null)
                    {
                        tableExists = true;
                    }
                }

                if (!tableExists)
                {
                    // Tạo mới bảng
                    using (SqlCommand cmd = new SqlCommand(createTableSql, connection))
                    {
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"{errorMessageCode}\r\n{ex.Message}\r\nCON={connectionString_130}", errorMessageTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        // Hàm kiểm tra bảng trong CSDL
        private void EnsureTableAndInsertDataExists(SqlConnection connection, string tableName, string createTableSql, string insertDataSql, string errorMessageCode, string errorMessageTitle)
        {
            // Same existence check, but the seed script runs only right after the table is
            // created. Rows deleted or edited later are therefore not restored on later runs. If
            // the CREATE succeeds and the seed fails, the table stays empty, and the next run sees
            // it as existing and skips seeding.
            bool tableExists = false;

            try
            {
                using (SqlCommand cmd = new SqlCommand($"SELECT OBJECT_ID(N'dbo.{tableName}', N'U')", connection))
                {
                    object result = cmd.ExecuteScalar();
                    if (result != DBNull.Value && result != null)
                    {
                        tableExists = true;
                    }
                }

                if (!tableExists)
                {
                    // Tạo mới bảng
                    using (SqlCommand cmd = new SqlCommand(createTableSql, connection))
                    {
                        cmd.ExecuteNonQuery();
                    }

                    // Chèn dữ liệu ban đầu
                    using (SqlCommand cmd = new SqlCommand(insertDataSql, connection))
                    {
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"{errorMessageCode}\r\n{ex.Message}\r\nCON={connectionString_130}", errorMessageTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Gán khoá chính ID cho các bảng danh mục chưa có khoá chính
        /// </summary>
        public void SET_PRIMARY_KEY()
        {
            // For each listed table without a primary key, rebuilds an integer ID column, fills it
            // with distinct random values and makes it the key. A table with any existing primary
            // key is skipped, whatever column the key is on. Each table has its own try/catch, so
            // a failure is logged and the loop moves on; a failure partway can leave that table
            // with a new nullable ID and no key.
            try
            {
                using (var conn = new SqlConnection(connectionString_130))
                {
                    conn.Open();

                    // DM_DICH_VU_SU_DUNG as created by tao_moi_table already has a key on MA_DV,
                    // so it is skipped. DM_DICH_VU_AX can get an identity ID key from
                    // them_cot_du_lieu first, which also makes this step skip it.
                    var tableNames = new List<string>
            {
                "DM_THIET_BI_AX", "DM_THUOC_AX", "DM_DICH_VU_SU_DUNG", "DM_NHAN_VIEN", "DM_DICH_VU_AX"
            };

                    foreach (var tableName in tableNames)
                    {
                        // The column name is "ID" for every table in the list.
                        string idColumn = "ID";

                        try
                        {
                            // 1. Check nếu đã có khoá chính thì bỏ qua
                            string checkPkQuery = @"
                        SELECT COUNT(*) 
                        FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS 
                        WHERE TABLE_NAME = @TableName AND CONSTRAINT_TYPE = 'PRIMARY KEY'";
                            var checkPk = new SqlCommand(checkPkQuery, conn);
                            checkPk.Parameters.AddWithValue("@TableName", tableName);

                            // The INFORMATION_SCHEMA lookups match by TABLE_NAME only, so a
                            // same-named table in another schema also counts toward pkCount.
                            int pkCount = (int)checkPk.ExecuteScalar();
                            if (pkCount > 0)
                                continue; // Đã có PK, bỏ qua

                            // 2. Check cột ID đã tồn tại chưa
                            string checkColQuery = @"
                        SELECT COUNT(*) 
                        FROM INFORMATION_SCHEMA.COLUMNS 
                        WHERE TABLE_NAME = @TableName AND COLUMN_NAME = @ColumnName";
                            var checkCol = new SqlCommand(checkColQuery, conn);
                            checkCol.Parameters.AddWithValue("@TableName", tableName);
                            checkCol.Parameters.AddWithValue("@ColumnName", idColumn);

                            int columnExists = (int)checkCol.ExecuteScalar();
                            // An existing ID column is dropped even if it holds data, because new
                            // values are generated from scratch. DROP COLUMN fails while an index
                            // or constraint uses the column; the table is then logged and skipped.
                            if (columnExists > 0)
                            {
                                // Xoá cột cũ
                                string dropColSql = $"ALTER TABLE [{tableName}] DROP COLUMN [{idColumn}]";
                                new SqlCommand(dropColSql, conn).ExecuteNonQuery();
                                save_loi_phan_mem($"🗑 [{tableName}] - Đã xoá cột [{idColumn}].");
                            }

                            // 3. Thêm cột ID kiểu INT
                            string addColSql = $"ALTER TABLE [{tableName}] ADD [{idColumn}] INT NULL";
                            new SqlCommand(addColSql, conn).ExecuteNonQuery();
                            save_loi_phan_mem($"➕ [{tableName}] - Đã thêm cột [{idColumn}].");

                            // 4. Đếm số dòng trong bảng
                            string countSql = $"SELECT COUNT(*) FROM [{tableName}]";
                            // rowCount decides both how many random IDs are drawn and how many
                            // numbered rows are updated below.
                            int rowCount = (int)new SqlCommand(countSql, conn).ExecuteScalar();

                            if (rowCount > 0)
                            {
                                // Sinh số random không trùng
                                Random rnd = new Random();
                                HashSet<int> uniqueIds = new HashSet<int>();
                                // rnd.Next(100000, 999999) excludes the upper bound, giving
                                // 899,999 possible values. The loop draws until rowCount distinct
                                // values are collected, so it can only finish while rowCount stays
                                // within that range.
                                while (uniqueIds.Count < rowCount)
                                    uniqueIds.Add(rnd.Next(100000, 999999));
                                // ToList fixes an order over the set so randomIds[i] can be
                                // indexed; which row receives which value is arbitrary.
                                List<int> randomIds = uniqueIds.ToList();

                                // Thêm tạm cột thứ tự
                                string tempOrderCol = "ROWNUM_TMP";
                                // The temporary IDENTITY column numbers the existing rows 1 to
                                // rowCount, giving each row a handle for its UPDATE. Example: with
                                // 3 rows, ROWNUM_TMP holds 1, 2 and 3, and the loop runs three
                                // UPDATEs, each writing randomIds[i] to the row whose ROWNUM_TMP
                                // is i + 1. SQL Server allows one IDENTITY column per table, so
                                // adding this column fails on a table that already has one.
                                string addTempCol = $"ALTER TABLE [{tableName}] ADD [{tempOrderCol}] INT IDENTITY(1,1)";
                                string dropTempCol = $"ALTER TABLE [{tableName}] DROP COLUMN [{tempOrderCol}]";

                                try
                                {
                                    new SqlCommand(addTempCol, conn).ExecuteNonQuery();

                                    for (int i = 0; i < rowCount; i++)
                                    {
                                        // One statement per row, so a table with n rows costs n
                                        // round trips on this connection.
                                        string update = $"UPDATE [{tableName}] SET [{idColumn}] = {randomIds[i]} WHERE [{tempOrderCol}] = {i + 1}";
                                        new SqlCommand(update, conn).ExecuteNonQuery();
                                    }

                                    save_loi_phan_mem($"✅ [{tableName}] - Đã cập nhật giá trị random vào cột [{idColumn}].");
                                }
                                catch (Exception ex)
                                {
                                    save_loi_phan_mem($"⚠ Lỗi khi cập nhật ID: {ex.Message}");
                                }
                                finally
                                {
                                    try
                                    {
                                        // The temporary column is dropped in finally whether or
                                        // not the updates succeeded; a failed drop is ignored.
                                        new SqlCommand(dropTempCol, conn).ExecuteNonQuery();
                                    }
                                    catch { }
                                }

                                // Đặt NOT NULL
                                string alterNotNull = $"ALTER TABLE [{tableName}] ALTER COLUMN [{idColumn}] INT NOT NULL";
                                // Fails if an update error above left any row NULL; that exception
                                // reaches the per-table catch and no key is added.
                                new SqlCommand(alterNotNull, conn).ExecuteNonQuery();
                            }

                            // 5. Thêm PRIMARY KEY
                            string pkName = $"PK_{tableName}";
                            // The key is named PK_ plus the table name. Adding it fails if any ID
                            // value repeats, which the distinct random set prevents for the rows
                            // numbered above.
                            string addPk = $"ALTER TABLE [{tableName}] ADD CONSTRAINT [{pkName}] PRIMARY KEY ([{idColumn}])";
                            new SqlCommand(addPk, conn).ExecuteNonQuery();
                            save_loi_phan_mem($"🔐 [{tableName}] - Đã gán PRIMARY KEY.");
                        }
                        catch (Exception ex)
                        {
                            save_loi_phan_mem($"❌ Lỗi khi xử lý bảng [{tableName}]: {ex.Message}");
                        }
                    }

                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                // Only a failure outside the per-table handlers, such as opening the connection,
                // lands here; it is logged and not shown.
                save_loi_phan_mem($"❌ Lỗi hệ thống khi xử lý PK: {ex.Message}");
            }
        }
        /// <summary>
        /// Xử lý thêm table mới. Nếu table đã có thì bỏ qua
        /// </summary>
        public void tao_moi_table()
        {
            // All CREATE scripts run on the one connection opened below. Each EnsureTableExists
            // call handles its own errors, so essentially only a failure to open the connection
            // reaches the catch and shows the "Fatal Error" box.
            using (SqlConnection conn = new SqlConnection(connectionString_130))
            {
                try
                {
                    conn.Open();
                    string tableScript = "";

                    // Lấy năm hiện tại và tháng hiện tại
                    string currentYear = DateTime.Now.ToString("yyyy");
                    // Uses the local clock, so the first run in a new month creates that month's
                    // table; for example, the fourth month of a year gives a name ending in "_04",
                    // and earlier months keep their own tables.
                    string currentMonth = DateTime.Now.ToString("MM");
                    string tableName = "PTTT_Da_Lam_" + currentYear + "_" + currentMonth;
                    string tableScript172 = $@"CREATE TABLE [dbo].[{tableName}]([MA_LK] [nvarchar](50) NULL,[MA_DICH_VU] [nvarchar](20) NULL,[MA_NHOM] [nvarchar](2) NULL,[TEN_DICH_VU] [nvarchar](1024) NULL,[MA_KHOA] [nvarchar](20) NULL,[MA_GIUONG] [nvarchar](50) NULL,[MA_BAC_SI] [nchar](255) NULL,[NGUOI_THUC_HIEN] [nvarchar](255) NULL,[MA_BENH] [nvarchar](100) NULL,[MA_BENH_YHCT] [nvarchar](255) NULL,[NGAY_YL] [nvarchar](12) NULL,[NGAY_TH_YL] [nvarchar](12) NULL,[NGAY_KQ] [nvarchar](12) NULL,[MA_MAY] [nvarchar](1024) NULL,[ma_cchn] [nvarchar](30) NULL,[sophieu] [nvarchar](20) NULL,[ngaytt] [nvarchar](20) NULL,[ca_th] [nvarchar](1) NULL,[ngay_th] [nvarchar](10) NULL,[hoten] [nvarchar](100) NULL,[ghichu] [nvarchar](max) NULL ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]";
                    EnsureTableExists(conn, tableName, tableScript172, "E_DL.069", "*LỖI TẠO BẢNG PTTT_DA_LAM*");
                    tableScript = "CREATE TABLE [dbo].[DM_DVHC]([MA_DVHC] [nvarchar](10) NULL, [TEN_DVHC] [nvarchar](50) NULL) ON [PRIMARY]";
                    EnsureTableExists(conn, "DM_DVHC", tableScript, $@"Cap_nhat E_DL.063", "*LỖI TẠO BẢNG DM_DVHC*");
                    string tableScript64 = "CREATE TABLE [dbo].[LOG_GUI_XML]([MA_LK][nvarchar](50) NULL,[MA_GIAO_DICH] [nvarchar](100) NULL,[LOAI_HS] [nvarchar](10) NULL,[FILE_NAME] [nvarchar](500) NULL,[NGAY_GUI] [nvarchar](12) NULL,[NGAY_LUU] [nvarchar](16) NULL) ON[PRIMARY]";
                    EnsureTableExists(conn, "LOG_GUI_XML", tableScript64, $@"Cap_nhat - E_DL.095", "*LỖI TẠO BẢNG LOG_GUI_XML*");
                    string tableScript57 = "CREATE TABLE [dbo].[DS_HS_DA_KT]( [MA_LK] [nvarchar](50) NULL, [XML_Checkin] [nvarchar](1) NULL,[XML_01] [nvarchar](1) NULL,[XML_02] [nvarchar](1) NULL,[XML_03] [nvarchar](1) NULL,[XML_04] [nvarchar](1) NULL,[XML_05] [nvarchar](1) NULL,[XML_06] [nvarchar](1) NULL,[XML_07] [nvarchar](1) NULL,[XML_08] [nvarchar](1) NULL,[XML_09] [nvarchar](1) NULL,[XML_10] [nvarchar](1) NULL,[XML_11] [nvarchar](1) NULL,[XML_12] [nvarchar](1) NULL,[XML_13] [nvarchar](1) NULL,[XML_14] [nvarchar](1) NULL,[XML_15] [nvarchar](1) NULL, [ghichu] [nvarchar](max) NULL,[ngaygio_kiem_tra] [datetime] NULL ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]";
                    EnsureTableExists(conn, "DS_HS_DA_KT", tableScript57, $@"Cap_nhat - E_DL.057", "*LỖI TẠO BẢNG DS_HS_DA_KT*");
                    string tableScript4725 = "CREATE TABLE [dbo].[CHAM_CONG]( [stt] [int] IDENTITY(1,1) NOT NULL, [manv] [nvarchar](20) NULL, [hoten] [nvarchar](50) NULL, [calam] [nvarchar](10) NULL, [giobd] [datetime] NULL, [giokt] [datetime] NULL, [thoigian] [nvarchar](10) NULL, [doituong] [nvarchar](20) NULL, [thu] [nvarchar](10) NULL, [ngay] [nvarchar](2) NULL, [thang] [nvarchar](2) NULL, [nam] [nvarchar](4) NULL, [ngoai_gio] [int] NULL, [tong_so_dv] [int] NULL ) ON [PRIMARY]";
                    EnsureTableExists(conn, "CHAM_CONG", tableScript4725, $@"E_DL.4725", "*LỖI TẠO BẢNG CHAM_CONG*");
                    string tableScript60 = "CREATE TABLE [dbo].[DM_PHAN_LOAI_BAT_LOI]([STT][int] NULL, [MA_PHAN_LOAI] [int] NULL,[GHI_CHU] [nvarchar] (max) NULL) ON[PRIMARY] TEXTIMAGE_ON[PRIMARY]";
                    // The seed starts with DELETE, which on a freshly created table removes
                    // nothing, then inserts six MA_PHAN_LOAI codes, 0 to 5. STT stays NULL because
                    // the inserts do not list it.
                    string insertData = $@"DELETE DM_PHAN_LOAI_BAT_LOI; INSERT INTO DM_PHAN_LOAI_BAT_LOI(MA_PHAN_LOAI,GHI_CHU) VALUES ('0',N'Chưa phân loại [Mặc định là bắt tất cả] (Chi tiết phân loại bên [Danh mục phân loại bắt lỗi])'); INSERT INTO DM_PHAN_LOAI_BAT_LOI(MA_PHAN_LOAI,GHI_CHU) VALUES ('1',N'Bỏ qua bắt lỗi trùng giờ và lỗi đồng thời'); INSERT INTO DM_PHAN_LOAI_BAT_LOI(MA_PHAN_LOAI,GHI_CHU) VALUES ('2',N'Bỏ qua bắt lỗi đồng thời chỉ bắt lỗi trùng giờ'); INSERT INTO DM_PHAN_LOAI_BAT_LOI(MA_PHAN_LOAI,GHI_CHU) VALUES ('3',N'Bỏ qua bắt lỗi trùng giờ chỉ bắt lỗi đồng thời '); INSERT INTO DM_PHAN_LOAI_BAT_LOI(MA_PHAN_LOAI,GHI_CHU) VALUES ('4',N'Bắt lỗi nếu người thực hiện dịch vụ có giờ bắt đầu (hoặc kết thúc) trùng với BN khác, KHÔNG cho phép làm đồng thời với dịch vụ khác'); INSERT INTO DM_PHAN_LOAI_BAT_LOI(MA_PHAN_LOAI,GHI_CHU) VALUES ('5',N'Bắt lỗi nếu người thực hiện dịch vụ có giờ bắt đầu (hoặc kết thúc) trùng với BN khác, CHO PHÉP làm đồng thời với dịch vụ khác');";
                    EnsureTableAndInsertDataExists(conn, "DM_PHAN_LOAI_BAT_LOI", tableScript60, insertData, "E_DL.060", "*LỖI TẠO BẢNG DM_PHAN_LOAI_BAT_LOI*");
                    // DM_TT_CAP_NHAT is created without STT; them_cot_du_lieu adds that column,
                    // and the later statements of Thong_tin_cap_nhat write to it.
                    string tableScript62 = "CREATE TABLE [dbo].[DM_TT_CAP_NHAT]([NGAY][nvarchar] (20)NULL,[GHI_CHU] [nvarchar] (max) NULL) ON[PRIMARY] TEXTIMAGE_ON[PRIMARY]";
                    EnsureTableExists(conn, "DM_TT_CAP_NHAT", tableScript62, "E_DL.062", "*LỖI TẠO BẢNG DM_TT_CAP_NHAT*");
                    string tableScript5112 = @"CREATE TABLE [dbo].[DM_MA_BENH_SU_DUNG]([STT] [int] IDENTITY(1,1) NOT NULL, [MA_BENH] [nvarchar](20) NOT NULL, [PHAN_LOAI] [nvarchar](20) NOT NULL, [MA_LOAI_KCB] [nvarchar](20) NULL, [GHI_CHU] [nvarchar](200) NULL, CONSTRAINT [PK_DM_MA_BENH_SU_DUNG] PRIMARY KEY CLUSTERED ([STT] ASC)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]) ON [PRIMARY]";
                    EnsureTableExists(conn, "DM_MA_BENH_SU_DUNG", tableScript5112, $@"E_DL.063", "*LỖI TẠO BẢNG DM_MA_BENH_SU_DUNG*");
                    // DM_TAI_KHOAN_BH is keyed on SO_CCCD, so two rows with the same SO_CCCD
                    // cannot both be stored; MA_KHOA is added later by them_cot_du_lieu.
                    string tableScript64T = "CREATE TABLE [dbo].[DM_TAI_KHOAN_BH]([STT] [int] IDENTITY(1,1) NOT NULL, [HO_TEN] [nvarchar](50) NULL, [SO_CCCD] [nvarchar](50) NOT NULL, [MAT_KHAU] [nvarchar](50) NULL, [GHI_CHU] [nvarchar](max) NULL, CONSTRAINT [PK_DM_TAI_KHOAN_BH] PRIMARY KEY CLUSTERED ([SO_CCCD] ASC )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY] ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]";
                    EnsureTableExists(conn, "DM_TAI_KHOAN_BH", tableScript64T, $@"E_DL.064", "*LỖI TẠO BẢNG DM_TAI_KHOAN_BH*");
                    string tableScript65 = "CREATE TABLE [dbo].[DM_BENH_ICD10]( [STT] [int] NULL, [MA_BENH] [nvarchar](10) NULL, [TEN_BENH] [nvarchar](max) NULL, [NHOM_BENH] [nvarchar](500) NULL, [MAN_TINH] [nvarchar](10) NULL, [GIOI_TINH] [nvarchar](10) NULL, [THUONG_GAP] [nvarchar](500) NULL, [BENH_NAM] [nvarchar](10) NULL, [KHONG_BH] [nvarchar](10) NULL, [NGOAI_DS] [nvarchar](10) NULL, [CHUYEN_KHOA] [nvarchar](100) NULL, [MO_TA] [nvarchar](100) NULL, [HIEU_LUC] [nvarchar](10) NULL) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]";
                    EnsureTableExists(conn, "DM_BENH_ICD10", tableScript65, "E_DL.065", "*LỖI TẠO BẢNG DM_BENH_ICD10*");
                    string tableScript66 = "CREATE TABLE [dbo].[TRANG_THAI_KIEM_TRA]( [XML] [nvarchar](2) NULL, [Thread] [nvarchar](30) NULL, [NGAY_BD] [nvarchar](20) NULL, [NGAY_KT] [nvarchar](20) NULL)";
                    EnsureTableExists(conn, "TRANG_THAI_KIEM_TRA", tableScript66, "E_DL.066", "*LỖI TẠO BẢNG TRANG_THAI_KIEM_TRA*");
                    // If created here, DM_DICH_VU_SU_DUNG gets four columns and a key on MA_DV;
                    // them_cot_du_lieu adds the rest, and SET_PRIMARY_KEY leaves it alone because
                    // a key exists.
                    string tableScript67 = "CREATE TABLE [dbo].[DM_DICH_VU_SU_DUNG]([MA_DV] [nvarchar](20) NOT NULL, [TEN_DV] [nvarchar](max) NULL, [MA_BENH_YEU_CAU] [nvarchar](max) NULL, [MA_BENH_CAM] [nvarchar](50) NULL, CONSTRAINT [PK_DM_DICH_VU_SU_DUNG] PRIMARY KEY CLUSTERED ([MA_DV] ASC )WITH(PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON[PRIMARY] ) ON[PRIMARY] TEXTIMAGE_ON[PRIMARY]";
                    EnsureTableExists(conn, "DM_DICH_VU_SU_DUNG", tableScript67, "E_DL.067", "*LỖI TẠO BẢNG DM_DICH_VU_SU_DUNG*");
                    // DS_THE_BHYT_CHECKIN gets an identity id but no key. them_cot_du_lieu adds
                    // LOI_KET_NOI, and cap_nhat_data_type widens mandkbd, han_the_tu and
                    // han_the_den.
                    string tableScript68 = "CREATE TABLE [dbo].[DS_THE_BHYT_CHECKIN]([MA_LK] [nvarchar](20) NOT NULL, [ngay_tt] [nvarchar](20) NULL, [mathe] [nvarchar](100) NULL, [hoten] [nvarchar](50) NULL, [namsinh] [nvarchar](20) NULL, [gioi] [nvarchar](5) NULL, [mandkbd] [nvarchar](5) NULL, [han_the_tu] [nvarchar](20) NULL, [han_the_den] [nvarchar](20) NULL, [ngay_vv] [nvarchar](20) NULL, [ngay_rv] [nvarchar](20) NULL, [trung] [nvarchar](500) NULL, [sai_hoten] [nvarchar](100) NULL, [sai_kcbbd] [nvarchar](50) NULL, [sai_gioi] [nvarchar](50) NULL, [sai_han_tu] [nvarchar](100) NULL, [sai_han_den] [nvarchar](100) NULL, [ketqua] [nvarchar](max) NULL, [ngay_checkin] [nvarchar](25) NULL,[CCCD_CB] [nvarchar](22) NULL,[xu_ly] [nvarchar](1) NULL, [id] [int] IDENTITY(1,1) NOT NULL) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]";
                    EnsureTableExists(conn, "DS_THE_BHYT_CHECKIN", tableScript68, "E_DL.068", "*LỖI TẠO BẢNG DS_THE_BHYT_CHECKIN*");
                    // tableName is reused for DS_HS_OK; the monthly name held earlier has already
                    // been used by this point.
                    tableName = "DS_HS_OK";
                    string tableScript69 = $@"  CREATE TABLE [dbo].[{tableName}]([MA_LK] [nvarchar](50) NULL, [LOAI_HS] [nvarchar](50) NULL, [NGAYTHANH_TOAN] [datetime] NULL, [NGAY_KIEM_TRA] [datetime] NULL ) ON [PRIMARY] ";
                    EnsureTableExists(conn, tableName, tableScript69, "E_DL.068", $@"*LỖI TẠO BẢNG {tableName}*");
                }
                catch (Exception ex)
                {
                    MessageBox.Show("An unexpected error occurred: " + ex.Message, "Fatal Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
        /// <summary>
        /// Xử lý thêm cột cho các table
        /// </summary>
        public void them_cot_du_lieu()
        {
            // Danh sách các cột cần bổ sung cho các table
            var requiredColumns = new List<(string table, string column, string type, bool primaryKey)>
            {
                ("DM_Nghe","ID","INT IDENTITY(1,1)",true),
                ("Lich_kham_BS", "MA_LOAI_KCB", "nvarchar(2)",false),
                ("DM_Nhan_Vien", "DV_NGOAI_PVCM", "nvarchar(MAX)",false),
                ("DM_DICH_VU_AX", "GIA_TT23", "nvarchar(30)",false),
                ("DM_DICH_VU_AX", "TEN_TT23", "nvarchar(MAX)",false),
                ("DM_DICH_VU_AX","ID","INT IDENTITY(1,1) NOT NULL",true),
                ("LOG_GUI_XML", "MA_THE_BHYT", "nvarchar(20)",false),
                ("LOG_GUI_XML", "NGAY_THANH_TOAN", "nvarchar(20)",false),
                ("DS_THE_BHYT_CHECKIN", "LOI_KET_NOI", "nvarchar(MAX)",false),
                ("DM_DICH_VU_SU_DUNG", "MA_NHOM", "nvarchar(10)",false),
                ("DM_DICH_VU_SU_DUNG", "SO_NGUOI_LAM", "nvarchar(2)",false),
                ("DM_DICH_VU_SU_DUNG", "MA_MAY_LAM", "nvarchar(50)",false),
                ("DM_DICH_VU_SU_DUNG", "MA_MAY_LAM", "nvarchar(2)",false),
                ("DM_DICH_VU_SU_DUNG", "THOI_GIAN_LAM", "nvarchar(3)",false),
                ("DM_DICH_VU_SU_DUNG", "LAM_DAI_NGAY", "nvarchar(2)",false),
                ("DM_DICH_VU_SU_DUNG", "GIOI_TINH_LAM", "nvarchar(1)",false),
                ("DM_DICH_VU_SU_DUNG", "PHAN_LOAI", "nvarchar(1)",false),
                ("DM_DICH_VU_SU_DUNG", "CHUCDANH_NN", "nvarchar(20)",false),
                ("DM_DICH_VU_SU_DUNG", "MA_BENH_YEU_CAU", "nvarchar(200)",false),
                ("DM_DICH_VU_SU_DUNG", "BAT_BUOC_CO_MAY", "nvarchar(2)",false),
                ("DM_DICH_VU_SU_DUNG", "TOAN_THOI_GIAN", "nvarchar(2)",false),
                ("DM_DICH_VU_SU_DUNG", "CHO_PHEP_NGUOI_LON", "nvarchar(2)",false),
                ("DM_DICH_VU_SU_DUNG", "CHO_PHEP_DONG_THOI", "nvarchar(2)",false),
                ("DS_HS_LOI", "NGAY_RV", "nvarchar(20)",false),
                ("DS_HS_LOI", "LOAI_HS", "nvarchar(20)",false),
                ("DS_HS_LOI", "SO_LOI", "int",false),
                ("DM_MA_BENH_SU_DUNG", "CHO_PHEP", "nvarchar(1)",false),
                ("DM_LOAI_KCB", "TEN_LOAI_KCB", "nvarchar(500)",false),
                ("DS_HS_DA_KT", "NGAY_VAO_NOI_TRU", "nvarchar(500)",false),
                ("DM_TAI_KHOAN_BH","MA_KHOA", "nvarchar(12)",false),
                ("DM_TT_CAP_NHAT","STT", "nvarchar(4)",false),
                ("DM_THUOC_AX","MA_BENH_CAM", "nvarchar(MAX)",false),
                ("DM_THUOC_AX","MA_BENH_YEU_CAU", "nvarchar(MAX)",false),
                ("Lich_kham_BS", "HO_TEN_BN", "nvarchar(50)",false),
                ("XML_LIST", "maGiaoDich", "nvarchar(500)",false),
                ("XML_LIST", "NGAY_TT", "nvarchar(20)",false),
                ("XML_LIST", "thoiGianTiepNhan", "nvarchar(50)",false),
                ("XML_LIST", "thongDiep", "nvarchar(MAX)",false),
                ("XML_LIST", "maKetQua", "nvarchar(100)",false),
                ("XML_LIST", "DOI_TUONG", "nvarchar(20)",false),
                ("XML_LIST", "ID_CPU", "nvarchar(50)",false)
            };
            // Thêm cột vào bảng nếu thiếu
            try
            {
                // Uses Connection_130, opening it only if closed; the finally block closes it. The
                // whole loop sits in one try, so the first failing ALTER, for example on a table
                // that does not exist, stops all remaining columns for this run. They are tried
                // again on the next run, because each column is checked afresh.
                if (Connection_130.State != ConnectionState.Open) Connection_130.Open();
                // Example: DM_DICH_VU_SU_DUNG.MA_MAY_LAM is listed twice. The first entry adds it
                // as nvarchar(50); when the second entry is checked the column already exists, so
                // its nvarchar(2) type is never applied.
                foreach (var (table, column, type, primaryKey) in requiredColumns)
                {
                    // Kiểm tra cột đã tồn tại chưa
                    string checkColumnQuery = @"
                    SELECT COUNT(*) FROM INFORMATION_SCHEMA.COLUMNS 
                    WHERE TABLE_NAME = @table AND COLUMN_NAME = @column";
                    using (SqlCommand checkCmd = new SqlCommand(checkColumnQuery, Connection_130))
                    {
                        checkCmd.Parameters.AddWithValue("@table", table);
                        checkCmd.Parameters.AddWithValue("@column", column);

                        // The check matches TABLE_NAME and COLUMN_NAME as parameters; with a
                        // case-insensitive collation, "DM_Nhan_Vien" and "DM_NHAN_VIEN" name the
                        // same table.
                        int exists = (int)checkCmd.ExecuteScalar();
                        if (exists > 0) continue; // ✅ Cột đã tồn tại => bỏ qua
                    }

                    // Tạo câu lệnh ALTER TABLE
                    string addColumn = $"ALTER TABLE {table} ADD {column} {type};\n";
                    save_loi_phan_mem($"[THÊM CỘT] Đang thêm cột '{column}' vào bảng '{table}' với kiểu '{type}'");
                    // Nếu là cột ID => thêm PRIMARY KEY nếu bảng chưa có
                    if (primaryKey)
                    {
                        // For key columns, the constraint PK_table_column is added in the same
                        // batch only when the table has no primary key yet. The identity column
                        // already fills every row, so it can carry the key at once. SQL Server
                        // rejects a second IDENTITY column, so a table that already has one fails
                        // here and ends the loop.
                        addColumn += $@"
                        IF NOT EXISTS (
                            SELECT * FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS 
                            WHERE TABLE_NAME = N'{table}' AND CONSTRAINT_TYPE = 'PRIMARY KEY'
                        )
                        BEGIN
                            ALTER TABLE {table} ADD CONSTRAINT PK_{table}_{column} PRIMARY KEY ({column});
                        END";
                        save_loi_phan_mem($"[KHÓA CHÍNH] Dự kiến đặt khóa chính trên cột '{column}' của bảng '{table}' nếu chưa có");

                    }

                    using (SqlCommand cmd = new SqlCommand(addColumn, Connection_130))
                    {
                        cmd.ExecuteNonQuery();
                        // Logged after success; the earlier entry records the attempt, so an
                        // attempt entry with no success entry after it points at the column that
                        // failed.
                        save_loi_phan_mem($"[THÀNH CÔNG] Đã cập nhật bảng '{table}'");
                    }
                }
            }
            catch (Exception ex)
            {
                string msg = $"[LỖI] Khi cập nhật cột: {ex.Message}";
                save_loi_phan_mem(msg);
                // The error is logged, shown, then swallowed; CHAY_UPDATE goes on with
                // cap_nhat_data_type.
                System.Windows.Forms.MessageBox.Show(msg, "Lỗi");
            }
            finally
            {
                if (Connection_130.State == ConnectionState.Open) Connection_130.Close();
            }
        }
        /// <summary>
        /// Xử lý cập nhật lại nội dung cho các cột có đổi type
        /// </summary>
        public void cap_nhat_data_type()
        {
            // Cập nhật thiết lập hệ thống
            List<string> sql_list = new List<string>
                    {
                        // Khi chuyển đổi nếu có data lỗi thì dừng lại
                        // 1. Xoá các trường rỗng
                        "DELETE CAUHINH WHERE nhom_tl IS NULL",// Xoá giá trị cấu hình nhóm rỗng
                        "UPDATE CAUHINH SET vitri = '29' WHERE ten_cau_hinh = 'Kiem_tra_MA_TTDV' AND vitri = '01'",// bổ sung update lỗi
                        "UPDATE CAUHINH SET dien_giai = N'PM chỉ đọc và lưu thông tin XML để kiểm tra sau, gửi luôn HS XML sang VAS để đẩy cổng GDBHYT (1 là có)' WHERE ten_cau_hinh = N'Luon_gui_VAS'",
                        "UPDATE CAUHINH SET dien_giai = N'Mật khẩu đăng nhập cổng giám định BHYT' WHERE ten_cau_hinh = N'mat_khau_dang_nhap_cong'",
                        // Cập nhật DM_LOAI_KCB
                        "UPDATE DM_LOAI_KCB SET TEN_LOAI_KCB = DIEN_GIAI",
                        "UPDATE DM_LOAI_KCB SET TEN_LOAI_KCB = N'Điều trị ngoại trú các bệnh mạn tính dài ngày (05)' WHERE MA_LOAI_KCB = '05'",
                        "UPDATE DM_LOAI_KCB SET TEN_LOAI_KCB = N'Điều trị ngoại trú các bệnh mạn tính dài ngày (08)' WHERE MA_LOAI_KCB = '08'",
                        // DM_TT_CAP_NHAT
                         "UPDATE DM_TT_CAP_NHAT SET STT = '001' WHERE NGAY = '21/07/2024 22:00'",
                        "UPDATE DM_TT_CAP_NHAT SET STT = '002' WHERE NGAY = '22/07/2024 23:00'",
                        "UPDATE DM_TT_CAP_NHAT SET STT = '003' WHERE NGAY = '28/07/2024 17:30'",
                        "UPDATE DM_TT_CAP_NHAT SET STT = '004' WHERE NGAY = '28/07/2024 07:30'",
                        "UPDATE DM_TT_CAP_NHAT SET STT = '005' WHERE NGAY = '28/07/2024 23:25'",
                        "UPDATE DM_TT_CAP_NHAT SET STT = '006' WHERE NGAY = '28/07/2024 23:35'",
                        "UPDATE DM_TT_CAP_NHAT SET STT = '007' WHERE NGAY = '29/07/2024 20:25'",
                        "UPDATE DM_TT_CAP_NHAT SET STT = '008' WHERE NGAY = '29/07/2024 22:20'",
                        "UPDATE DM_TT_CAP_NHAT SET STT = '009' WHERE NGAY = '30/07/2024 16:35'",
                        "UPDATE DM_TT_CAP_NHAT SET STT = '010' WHERE NGAY = '30/07/2024 22:35'",
                        "UPDATE DM_TT_CAP_NHAT SET STT = '011' WHERE NGAY = '31/07/2024 10:30'",
                        "UPDATE DM_TT_CAP_NHAT SET STT = '012' WHERE NGAY = '03/08/2024 09:30'",
                        "UPDATE DM_TT_CAP_NHAT SET STT = '013' WHERE NGAY = '05/08/2024 12:30'",
                        "UPDATE DM_TT_CAP_NHAT SET STT = '014' WHERE NGAY = '07/08/2024 13:30'",
                        "UPDATE DM_TT_CAP_NHAT SET STT = '015' WHERE NGAY = '08/08/2024 16:10'",
                        "UPDATE DM_TT_CAP_NHAT SET STT = '016' WHERE NGAY = '08/08/2024 16:30'",
                        "UPDATE DM_TT_CAP_NHAT SET STT = '017' WHERE NGAY = '09/08/2024 16:00'",
                        "UPDATE DM_TT_CAP_NHAT SET STT = '018' WHERE NGAY = '07/08/2024 23:10'",
                        "UPDATE DM_TT_CAP_NHAT SET STT = '019' WHERE NGAY = '09/08/2024 07:30'",
                        "UPDATE CAUHINH SET ten_cau_hinh = 'Ten_cot_ma_dv' WHERE ten_cau_hinh = 'ten_cot_dm'",
                        "UPDATE CAUHINH SET vitri = '001', loai_tl = 'PhamMem', Ngay_tao = '2024-07-10 10:26:00.000' WHERE ten_cau_hinh = 'Kiem_tra_MA_BS_XML1'",
                        @"UPDATE CAUHINH SET ten_cau_hinh = 'Dinh_Dang_File_XML', cau_hinh = '4750', dien_giai = N'Định dạng file XML xuất ra từ HIS theo quyết định 4750/QĐ-BYT hay 3176/QĐ-BYT (TL = 4750 hoặc TL = 3167)' WHERE (ten_cau_hinh = 'Ten_cot_ma_dv' OR ten_cau_hinh = 'Dinh_Dang_File_XML') AND dien_giai = N'Định dạng file XML xuất ra từ HIS (TL = 0 là File XML không mã hoá BASE64, 1 là có mã hoá theo BASE 64)'",
                        "DELETE DM_TT_CAP_NHAT WHERE NGAY = '19/12/2024 08:100'",
                        "DELETE CAUHINH WHERE nhom_tl = 'XML 03' AND vitri IN ('65','64') AND ghi_chu = ''",
                        // 2. Thay đổi kiểu dữ liệu cột
                    "ALTER TABLE XML_LIST ALTER COLUMN maGiaoDich nvarchar(MAX) NULL",
                    "ALTER TABLE DM_THUOC_AX ALTER COLUMN SO_DANG_KY nvarchar(1000) NULL",
                    "ALTER TABLE DM_Nhan_Vien ALTER COLUMN TEN_KHOA nvarchar(100) NULL",
                    "ALTER TABLE DS_HS_LOI ALTER COLUMN khoa nvarchar(200) NULL",
                    "ALTER TABLE XML_LIST ALTER COLUMN DOI_TUONG nvarchar(50) NULL",
                    "ALTER TABLE DM_VAT_TU_AX ALTER COLUMN MA_HIEU nvarchar(500) NULL",
                    "ALTER TABLE DS_THE_BHYT_CHECKIN ALTER COLUMN mathe nvarchar(100) NULL",
                    "ALTER TABLE DS_THE_BHYT_CHECKIN ALTER COLUMN mandkbd nvarchar(50) NULL",
                    "ALTER TABLE DS_THE_BHYT_CHECKIN ALTER COLUMN han_the_tu nvarchar(50) NULL",
                    "ALTER TABLE DS_THE_BHYT_CHECKIN ALTER COLUMN han_the_den nvarchar(50) NULL",
                    "ALTER TABLE xml_list ALTER COLUMN LOI_GUI_XML nvarchar(max);",
                    "ALTER TABLE DS_HS_DA_KT ALTER COLUMN Loai_KCB nvarchar(200) NULL",
                    };

            // Connection_130 must be closed on entry. A failure to open it is not caught here and
            // ends CHAY_UPDATE's sequence.
            Connection_130.Open();

            try
            {
                int lineNumber = 0;

                // Statements run one at a time in list order. The first failure is reported with
                // its 1-based position in sql_list, and the loop stops, so statements after it
                // wait for a later run. The UPDATEs give the same result when repeated and each
                // ALTER COLUMN restates a type, so a completed list can run again on every start.
                foreach (var sql in sql_list)
                {
                    lineNumber++;
                    try
                    {
                        // Order matters in the list. The rename of ten_cot_dm to Ten_cot_ma_dv
                        // comes before the Dinh_Dang_File_XML update, whose WHERE accepts either
                        // name while the description still holds the older base-64 text.
                        using (var cmd = new SqlCommand(sql, Connection_130))
                        {
                            // The bulk copy of DIEN_GIAI into TEN_LOAI_KCB runs before the two
                            // overrides for codes 05 and 08; in the reverse order the copy would
                            // overwrite them.
                            cmd.ExecuteNonQuery();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Thong_bao blocks on its message box, so the loop stops only after the
                        // user closes it; the break leaves closing the connection to finally.
                        Thong_bao($"Lỗi ở dòng {lineNumber}: {sql}\n\nChi tiết lỗi: {ex.Message}", "cap_nhat_data_type");
                        break; // Dừng lại khi có lỗi
                    }
                }
            }
            finally
            {
                Connection_130.Close();
            }
        }
        /// <summary>
        /// When the update server answers a ping within 200 ms, fetches each listed file into the
        /// application folder if it is missing locally. Restart.exe is downloaded on every run,
        /// replacing the local copy; other files already present are never refreshed. A failed
        /// download is logged and the loop moves on. If the ping does not succeed, nothing is
        /// downloaded and nothing is logged.
        /// </summary>
        public void Download()
        {
            Ping myPing = new Ping();
            // Pings only the host part of the configured base address, using ICMP, so a server
            // that does not answer ping skips this step. An exception while parsing the address or
            // pinging, such as an unknown host, is not caught here and ends the sequence before
            // Check_update.
            PingReply reply = myPing.Send(new Uri(System.Configuration.ConfigurationManager.AppSettings["update-server.example"]).Host, 200);
            if (reply.Status == IPStatus.Success)
            {
                // Liệt kê các tệp cần tải
                var filesToDownload = new[]
                {
                    //("File cần tải", "Đường URL trên máy chủ")
                    ("UPDATE.xml", "UPDATE/UPDATE.xml"),
                    ("DM_MA_NHOM_DICH_VU.xml", "UPDATE/DM_MA_NHOM_DICH_VU.xml"),
                    ("DIA_CHI_2_CAP.xml", "UPDATE/DIA_CHI_2_CAP.xml"),
                    ("dvhc_data.xml", "UPDATE/dvhc_data.xml"),
                    ("Check_giamdinh4750.exe", "UPDATE/Check_giamdinh4750.exe"),
                    ("MA_BENH_ICD10.xml", "UPDATE/MA_BENH_ICD10.xml"),
                    ("MA_BENH_YHCT.xml", "UPDATE/MA_BENH_YHCT.xml"),
                    ("DM_CSKCB.xml", "UPDATE/DM_CSKCB.xml"),
                    ("DM_MA_NHOM_5937.xml", "UPDATE/DM_MA_NHOM_5937.xml"),
                    ("Spire.XLS.xml", "UPDATE/Spire.XLS.xml"),
                    ("DM_2010.xml", "UPDATE/DM_2010.xml"),
                    ("Spire.XLS.dll", "UPDATE/Spire.XLS.dll"),
                    ("Restart.exe", "UPDATE/Restart.exe"),
                    ("GUI_HS_WEB_SERVICE.exe", "UPDATE/GUI_HS_WEB_SERVICE.exe")

                };

                foreach (var fileInfo in filesToDownload)
                {
                    // Item1 is the local file name and Item2 the path appended to the base
                    // address; every entry pairs a name with the same name under "UPDATE/".
                    string fileName = fileInfo.Item1;
                    string downloadPath = fileInfo.Item2;

                    // Đường dẫn tệp sẽ được lưu
                    string savePath = Path.Combine(Folder_Path, fileName);
                    // Restart.exe bypasses the existence check; for every other file, an existing
                    // local copy means no download.
                    if (fileName == "Restart.exe" || File.Exists(savePath) == false)
                    {
                        try
                        {
                            // A new WebClient per file, disposed by its using block whether or not
                            // the download succeeds.
                            using (WebClient client = new WebClient())
                            {
                                // Tải tệp từ máy chủ cập nhật
                                string oUrl = System.Configuration.ConfigurationManager.AppSettings["update-server.example"] + downloadPath;

                                client.DownloadFile(oUrl, savePath);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Per-file errors are logged with the file name, and the loop
                            // continues with the next entry.
                            save_loi_phan_mem($"Lỗi tải {fileName}: {ex.Message}");
                        }
                    }

                }
            }

        }
        /// <summary>
        /// For three setting names, counts CAUHINH rows and, when there are two or more, deletes
        /// every row with that name, not only the extras. Example: two Tu_dong_chay rows are both
        /// removed, and cap_nhat_thiet_lap_he_thong later in the same run inserts one at vitri 19
        /// with its listed default, provided no other "Hệ thống" row holds that vitri. A single
        /// row, or none, is left as it is.
        /// </summary>
        public void xoa_cau_hinh_loi()
        {
            Int32 sl = 0;
            string query = @"SELECT COUNT (*) AS SL FROM CAUHINH WHERE ten_cau_hinh = 'Tu_dong_chay'";
            SqlConnection cnn = new SqlConnection(connectionString_130);
            SqlCommand comm = new SqlCommand(query, cnn);
            // Opened outside the try, so a connection failure here ends CHAY_UPDATE's sequence
            // before any table is created.
            cnn.Open();
            try
            {
                SqlDataReader data = comm.ExecuteReader();
                if (data.Read())
                {
                    // COUNT(*) returns one row, so Read succeeds whenever the query runs; the
                    // count is parsed from its text form.
                    sl = Int32.Parse(data["SL"].ToString());
                }
            }
            catch (Exception ex)
            {
                Thong_bao($@"{query} - {ex.Message}" + "\r\n", "E48121721");
            }
            // Closing the connection also closes the reader left open above, which lets the same
            // connection object be opened again for the next command.
            cnn.Close();
            // Only two or more rows trigger the delete; with the count left at 0 after a failed
            // query, the delete is skipped.
            if (sl > 1)
            {
                cnn.Open();
                try
                {
                    SqlCommand comm1 = new SqlCommand("DELETE CAUHINH WHERE ten_cau_hinh = 'Tu_dong_chay'", cnn);
                    comm1.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    Thong_bao($@"{query} - {ex.Message}" + "\r\n", "E48121722");
                }
                cnn.Close();
            }
            // Reset before each count, so a failed count leaves 0 and skips that name's delete
            // instead of reusing the previous result.
            sl = 0;
            // Same count-then-delete pass for Luon_gui_VAS, reusing cnn after each Close; when
            // duplicates are removed, the system step re-inserts it at vitri 20 with its listed
            // default.
            query = @"SELECT COUNT (*) AS SL FROM CAUHINH WHERE ten_cau_hinh = 'Luon_gui_VAS'";
            cnn.Open();
            comm = new SqlCommand(query, cnn);
            try
            {
                SqlDataReader data = comm.ExecuteReader();
                if (data.Read())
                {
                    sl = Int32.Parse(data["SL"].ToString());
                }
            }
            catch (Exception ex)
            {
                Thong_bao($@"{query} - {ex.Message}" + "\r\n", "E48121723");
            }
            cnn.Close();
            if (sl > 1)
            {
                cnn.Open();
                try
                {
                    SqlCommand comm1 = new SqlCommand("DELETE CAUHINH WHERE ten_cau_hinh = 'Luon_gui_VAS'", cnn);
                    comm1.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    Thong_bao($@"{query} - {ex.Message}" + "\r\n", "E48121724");
                }
                cnn.Close();
            }
            sl = 0;
            // Third pass, for HIEN_CHU_KY. When duplicates are removed here, the system step later
            // re-inserts it at vitri 18 with Hide "1" and an empty value.
            query = @"SELECT COUNT (*) AS SL FROM CAUHINH WHERE ten_cau_hinh = 'HIEN_CHU_KY'";
            cnn.Open();
            comm = new SqlCommand(query, cnn);
            try
            {
                SqlDataReader data = comm.ExecuteReader();
                if (data.Read())
                {
                    sl = Int32.Parse(data["SL"].ToString());
                }
            }
            catch (Exception ex)
            {
                Thong_bao($@"{query} - {ex.Message}" + "\r\n", "E48121723");
            }
            cnn.Close();
            if (sl > 1)
            {
                cnn.Open();
                try
                {
                    SqlCommand comm1 = new SqlCommand("DELETE CAUHINH WHERE ten_cau_hinh = 'HIEN_CHU_KY'", cnn);
                    comm1.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    Thong_bao($@"{query} - {ex.Message}" + "\r\n", "E48121724");
                }
                cnn.Close();
            }
        }

    }
}
