/*
 * Sets up the main form and the shared state behind its record-checking screens. On load it reads
 * the connection settings from config.sys, starts a background update task and a one-second timer,
 * and subscribes to HamDungChung.GuiThongBao. Worker threads report progress to CapNhatTienDo_XML
 * as a (text, kind) pair. That method moves onto the UI thread, updates labels and counters, and
 * feeds Check_hoan_thanh. Check_hoan_thanh keeps one completion flag per part (CHECKIN and XML1 to
 * XML15) for the current record and calls XUAT_LOI_XML once every flag is true, so it must be
 * reset before each record. The remaining methods read the CAUHINH and XML_LIST tables, record
 * which machine is running a file, and fill the record grid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using ObsaVio;
using HamDungChung = ObsaVio.HamDungChung;

namespace ElveDor
{
    public partial class ElveDor : Form
    {
        /// <summary>
        /// Connection string for the program's own database, which holds CAUHINH and XML_LIST.
        /// ElveDor_Load sets it only when config.sys exists; otherwise it stays null until
        /// load_setting fills it.
        /// </summary>
        private string connectionString_130;
        private string Folder_Path;
        private string TrangThaiKiemTra = "Đợi lệnh mới";
        private string MA_LK = "", LOAI_HS = "", MA_CSKCB = "", KET_QUA_DTRI = "", MA_LOAI_RV = "";
        private string Kiem_Tra_TT_The_BHYT = "", TL_Gui_HS_qua_WEB_SERVICE = "", Tu_dong_chay = "", HIEN_CHU_KY = "";
        private string ma_cs_cho_phep = "";
        private string new_ver = "", ver = "";
        private int so_ngay_key;
        private string loi_XML00, loi_XML01, loi_XML02, loi_XML03, loi_XML04, loi_XML05, loi_XML06, loi_XML07,
            loi_XML08, loi_XML09, loi_XML10, loi_XML11, loi_XML12, loi_XML13, loi_XML14, loi_XML15;
        private int so_loi_XML00, so_loi_XML01, so_loi_XML02, so_loi_XML03, so_loi_XML04, so_loi_XML05, so_loi_XML06, so_loi_XML07,
            so_loi_XML08, so_loi_XML09, so_loi_XML10, so_loi_XML11, so_loi_XML12, so_loi_XML13, so_loi_XML14, so_loi_XML15, so_loi_checkin;
        private string loi_checkin_the = "", lech_tien = "", loi_tien_3360 = "", loi_dinh_dang = "", trang_thai_ky = "";
        private readonly string xuong_dong_tab = "\r\n    ";
        private string LOG_OK = "", LOG_XML = "", LOG_LOI = "";
        private int sl_file_sql, sl_ok, sl_xml, hs_loi, tong_hs_moi, SL_HS_Moi_Kiem_Tra, SL_HS_Da_Luu, SL_HS_Da_Gui, SL_XML_Chua_Gui;
        private int so_luong_file_checkin, so_luong_file_checkout, file_local = -2;
        private int count_time, Max_time, time_300, start_time, dang_chay_kiem_tra, dang_luu_xml, dang_kiem_tra_xml, Cho5Giay;
        /// <summary>
        /// CapNhatTienDo_XML looks up ChuaKT0 to ChuaKT15 by name through reflection, so renaming
        /// one makes that lookup return null and its Done_XML report is silently dropped. A value
        /// of 1 means the part still has work and 0 means it is done.
        /// </summary>
        private int ChuaKT0, ChuaKT1, ChuaKT2, ChuaKT3, ChuaKT4, ChuaKT5, ChuaKT6, ChuaKT7, ChuaKT8, ChuaKT9,
            ChuaKT10, ChuaKT11, ChuaKT12, ChuaKT13, ChuaKT14, ChuaKT15, ChuaKT_ck, SoDongChuaKiemTra;
        private bool DangLayDuLieu, isLuuFileXmlRunning;
        /// <summary>
        /// Declared volatile so that a write on one thread is seen by reads on other threads
        /// without locking.
        /// </summary>
        private volatile bool Gui_WEB_Service_isRunning, daDocFile;
        private string Name_file_read_old = "", lastLoggedMaLK = "", DanhSachStop = "", now = "";
        private SqlCommand TL_Command;
        private SqlDataAdapter TL_Adapter;
        private SqlCommandBuilder TL_Builder;
        private DataSet TL_Ds;
        private DataTable TL_Table;
        /// <summary>
        /// GiaiPhongDuLieu replaces this instance after clearing the shared storage.
        /// </summary>
        private Xml_RAM_Storage _xmlStorage = new Xml_RAM_Storage();
        private Point _imageLocation = new Point(20, 4);
        private Point _imgHitArea = new Point(20, 4);
        /// <summary>
        /// Assigned in ElveDor_Load and null until then.
        /// </summary>
        private Image closeR;

        public ElveDor()
        {
            // The completion map must exist before Check_hoan_thanh runs, and ElveDor_Load resets
            // it first thing.
            trangThaiHoanThanh = new Dictionary<string, bool>();
            InitializeComponent();
        }

        private void ElveDor_Load(object sender, EventArgs e)
        {
            // config.sys below is opened by a relative path, so it resolves against the current
            // working directory and not against this folder.
            Folder_Path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // Starts with CHECKIN and XML1 to XML15 all marked not done, before any worker can
            // report.
            Check_hoan_thanh("reset");
            closeR = ObsaVio.Properties.Resources.Famfamfam_Silk_Cancel_16;
            // Owner-draw mode hands the painting of each tab header to tabControl_DrawItem.
            tabControl_130.DrawMode = TabDrawMode.OwnerDrawFixed;
            tabControl_130.DrawItem += tabControl_DrawItem;
            // Reports can arrive from worker threads, which is why the handler checks
            // InvokeRequired.
            HamDungChung.GuiThongBao += CapNhatTienDo_XML;
            ver = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            lbl_ver.Text = ver;
            lbl_dotnet_ver.Text = Environment.Version.ToString();
            lbl_open_date.Text = DateTime.Now.ToString("dd/MM/yyyy HH:mm");
            lbl_ID_CPU.Text = Environment.MachineName;
            // The connection string and the updater are set up only inside this branch, so without
            // config.sys both are skipped.
            if (File.Exists("config.sys"))
            {
                try
                {
                    string[] lines = File.ReadAllLines("config.sys");
                    LoadConfig.Load_Config config = new LoadConfig.Load_Config();
                    cbo_server_130.Text = config.unlock_config(lines[0]);
                    txt_username_130.Text = config.unlock_config(lines[1]);
                    txt_password_130.Text = config.unlock_config(lines[2]);
                    cbo_data_130.Text = config.unlock_config(lines[3]);
                }
                catch (Exception ex)
                {
                    save_loi_phan_mem("Lỗi đọc config.sys: " + ex.Message);
                }
                // Sits outside the try, so it runs even when reading config.sys failed.
                connectionString_130 = HamDungChung.GetConnectionString();
                CapNhat capNhat = new CapNhat();
                capNhat.BaoLoi += loi => save_loi_phan_mem("CapNhat: " + loi);
                System.Threading.Tasks.Task.Run(() => capNhat.Run());
            }
            // Ticks once per second; the Tick handler drives the work.
            timer2.Interval = 1000;
            timer2.Start();
        }

        public void Thong_bao(string noi_dung, string ma)
        {
            // The log file entry is written even when the form is already disposed.
            save_loi_phan_mem(ma + "\r\n" + noi_dung);
            if (IsDisposed) return;
            // BeginInvoke makes this callable from any thread. Each message is prepended, so the
            // newest appears at the top.
            BeginInvoke((MethodInvoker)(() =>
                richTextBox_log_loi.Text = "\r\n" + ma + " " + noi_dung + "\r\n" + richTextBox_log_loi.Text));
        }

        public void save_loi_phan_mem(string log)
        {
            // Builds a new logger for each call, using the base directory and the runtime class
            // name.
            new SaveLogger(AppDomain.CurrentDomain.BaseDirectory, GetType().Name).SaveLoiPhanMem(log, this);
        }

        /// <summary>Đọc bảng CAUHINH vào các ô của tab thiết lập và các biến mà vòng kiểm tra dùng.</summary>
        public void load_setting()
        {
            // Fills the connection string lazily when ElveDor_Load did not, for example when
            // config.sys was missing.
            if (string.IsNullOrEmpty(connectionString_130)) connectionString_130 = HamDungChung.GetConnectionString();
            try
            {
                DataTable table = new DataTable();
                using (SqlConnection conn = new SqlConnection(connectionString_130))
                using (SqlDataAdapter adapter = new SqlDataAdapter("SELECT ten_cau_hinh, cau_hinh FROM CAUHINH", conn))
                    adapter.Fill(table);
                // Unknown setting names are ignored. If a name appears twice, the last row wins.
                foreach (DataRow row in table.Rows)
                {
                    string value = row["cau_hinh"].ToString();
                    switch (row["ten_cau_hinh"].ToString())
                    {
                        case "SERVER_HIS": cbo_server_his.Text = value; break;
                        case "USERNAME_HIS": txt_username_his.Text = value; break;
                        case "PASSWORD_HIS": txt_password_his.Text = value; break;
                        case "DATA_HIS": cbo_data_his.Text = value; break;
                        case "phien_ban_HIS": cbo_phien_ban_his.Text = value; break;
                        case "THU_MUC_CHECKIN_HIS": txt_path_checkin_his.Text = value; break;
                        case "THU_MUC_CHECKIN_VAS": txt_path_checkin_vas.Text = value; break;
                        case "THU_MUC_CHECKOUT_VAS": txt_path_checkout_vas.Text = value; break;
                        case "THU_MUC_CHECKOUT_HIS": txt_path_checkout_his.Text = value; break;
                        case "ten_dang_nhap_cong": txt_username_gdbh.Text = value; break;
                        case "mat_khau_dang_nhap_cong": txt_password_gdbh.Text = value; break;
                        case "ma_khoa_phan_mem": txt_key.Text = value; break;
                        case "ma_mo_khoa_phan_mem": txt_key_unlock.Text = value; break;
                        case "Gui_HS_qua_WEB_SERVICE": TL_Gui_HS_qua_WEB_SERVICE = value; break;
                        case "Kiem_Tra_TT_The_BHYT": Kiem_Tra_TT_The_BHYT = value; break;
                        case "Tu_dong_chay": Tu_dong_chay = value; break;
                        case "HIEN_CHU_KY": HIEN_CHU_KY = value; break;
                    }
                }
                // Lay_thong_tin_dang_ky is async void, so it returns at its first await and this
                // try does not cover anything it does after that.
                Lay_thong_tin_dang_ky();
            }
            catch (Exception ex)
            {
                Thong_bao(ex.Message, "Lỗi đọc thiết lập E4061380:");
            }
        }

        /// <summary>Tên cơ sở, mã khóa và ngày hết hạn theo máy chủ đăng ký; khi bị từ chối, mã khóa và ngày hết hạn giữ nguyên.</summary>
        private async void Lay_thong_tin_dang_ky()
        {
            // The "_BV" text is removed from the user name before the lookup. Item1 is always
            // shown, while Item2 and Item3 replace the current values only when they are
            // non-empty.
            Tuple<string, string, string> dangKy = await DangKyHelper.LayThongTinDangKy(txt_username_gdbh.Text.Replace("_BV", ""));
            label_ten_cskcb.Text = dangKy.Item1;
            if (dangKy.Item2 != "") txt_key.Text = dangKy.Item2;
            if (dangKy.Item3 != "") lbl_ngay_het_han.Text = dangKy.Item3;
        }

        /// <summary>Nhận tiến độ từ các luồng kiểm tra, lưu, gửi và hiện lên form.</summary>
        public void CapNhatTienDo_XML(string dong, string loai)
        {
            if (IsDisposed) return;
            // Posts the same call to the UI thread and returns, so everything below runs on the UI
            // thread.
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker)(() => CapNhatTienDo_XML(dong, loai)));
                return;
            }
            // A null text becomes empty so that the Split, StartsWith and comparison calls below
            // cannot throw.
            dong = dong ?? "";
            switch (loai)
            {
                case "Done_XML":
                    // Example: "XML3_0" splits into ["XML3","0"], so so = 3, ChuaKT3 is set to 0,
                    // and Check_hoan_thanh("XML3") is called. "XML3_1" sets ChuaKT3 to 1 with no
                    // completion, and any other suffix sets 0 without completing. "XML0_0" calls
                    // Check_hoan_thanh("XML0"), which is not a key, so no flag changes, but the
                    // all-done test still runs.
                    string[] parts = dong.Split('_');
                    if (parts.Length == 2 && int.TryParse(parts[0].Replace("XML", ""), out int so))
                    {
                        FieldInfo chuaKT = GetType().GetField("ChuaKT" + so, BindingFlags.Instance | BindingFlags.NonPublic);
                        chuaKT?.SetValue(this, parts[1] == "1" ? 1 : 0);
                        if (parts[1] == "0") Check_hoan_thanh(parts[0]);
                    }
                    break;
                case "CHECKIN":
                    lbl_checkin.Text = dong;
                    // Only the exact text "done" clears the flag and completes CHECKIN; any other
                    // text marks it pending.
                    ChuaKT_ck = dong == "done" ? 0 : 1;
                    if (dong == "done") Check_hoan_thanh("CHECKIN");
                    break;
                case "STEP":
                    label_step_gui.Text = dong;
                    lbl_step_kien_count.Text = dong;
                    break;
                case "STOP":
                    richTextBox_log_loi.Text = "\r\nDừng kiểm tra: " + dong + "\r\n" + richTextBox_log_loi.Text;
                    dung(dong);
                    break;
                case "ThongBao":
                    richTextBox_log_loi.Text = "\r\n" + dong + "\r\n" + richTextBox_log_loi.Text;
                    break;
                case "LUU_XML":
                    chk_HoanThanhLuu.Text = dong;
                    if (dong.StartsWith("Đang lưu Check")) SL_HS_Da_Luu++;   // one report per file saved
                    if (dong == "done")
                    {
                        chk_HoanThanhLuu.Checked = true;
                    }
                    break;
                case "GUI_XML":
                    // "done" ticks the box. Every other message counts as one more sent file and
                    // is prepended to LOG_XML with a timestamp.
                    if (dong == "done") chk_HoanThanhGui.Checked = true;
                    else
                    {
                        sl_xml++;
                        SL_HS_Da_Gui++;
                        LOG_XML = DateTime.Now + " - " + dong + "\r\n" + LOG_XML;
                    }
                    break;
                case "GUI_XML_OK":
                    LOG_XML = dong + "\r\n" + LOG_XML;
                    break;
                case "GUI_XML_LOI":
                    LOG_LOI = dong + "\r\n" + LOG_LOI;
                    break;
                case "Try":
                    label_step_gui.Text = dong;
                    break;
                case "SL_HS_GUI_XML":
                    // On non-numeric text, TryParse sets SL_XML_Chua_Gui to 0, while the label
                    // still shows the raw text.
                    int.TryParse(dong, out SL_XML_Chua_Gui);
                    label_so_hs_gui.Text = "Số XML chưa gửi: " + dong;
                    break;
                case "TongLuotCheckin":
                    label_Tong_luot_checkin.Text = dong;
                    break;
                default:
                    if (loai != null && loai.StartsWith("XML"))
                    {
                        // Maps the kind to a label name: "XML0" goes to lbl_run_xml1 and "XML12"
                        // goes to lbl_run_xml12. The search covers nested controls, and a missing
                        // label is skipped.
                        Control label = Controls.Find("lbl_run_xml" + (loai == "XML0" ? "1" : loai.Substring(3)), true).FirstOrDefault();
                        if (label != null) label.Text = dong;
                        // "XML0" has no completion flag, so its "done" only re-runs the all-done
                        // test.
                        if (dong.StartsWith("done")) Check_hoan_thanh(loai);
                    }
                    break;
            }
        }

        /// <summary>
        /// Ghi nhận phần kiểm tra đã xong; khi mọi phần của hồ sơ đều xong thì xuất lỗi.
        /// "reset" bắt đầu hồ sơ mới, "DONE_CHECKOUT" là hồ sơ checkin (không có XML1..15).
        /// </summary>
        public void Check_hoan_thanh(string key)
        {
            // "reset" marks every part not done. "DONE_CHECKOUT" marks XML1 to XML15 done and
            // leaves only CHECKIN open, so the next CHECKIN completion finishes the record.
            if (key == "reset" || key == "DONE_CHECKOUT")
            {
                lastLoggedMaLK = "";
                trangThaiHoanThanh.Clear();
                trangThaiHoanThanh["CHECKIN"] = false;
                for (int i = 1; i <= 15; i++) trangThaiHoanThanh["XML" + i] = key == "DONE_CHECKOUT";
                return;
            }
            // Unknown keys change nothing but still trigger the all-done test.
            if (trangThaiHoanThanh.ContainsKey(key)) trangThaiHoanThanh[key] = true;
            // The Count guard stops All from returning true on an empty map. Flags stay true until
            // the next reset, so any later report for the same record calls XUAT_LOI_XML again.
            if (trangThaiHoanThanh.Count > 0 && trangThaiHoanThanh.All(x => x.Value))
            {
                label24.Text = "✅ Hoàn thành tất cả";
                XUAT_LOI_XML();
            }
        }

        public void GhiLogOK(string text)
        {
            // Replaces the whole text, whereas the error log prepends.
            richTextBox_log_OK.Text = text;
        }

        public void Luu_richTextBox_log_loi(string text)
        {
            richTextBox_log_loi.Text = "\r\n" + text + "\r\n" + richTextBox_log_loi.Text;
        }

        public Dictionary<string, string> Doc_XML(string path)
        {
            var data = new Dictionary<string, string>();
            if (!File.Exists(path)) return data;
            // Only direct children of the root are read, keyed by local name with trimmed values,
            // and a repeated name keeps its last value. A missing file gives an empty map, while
            // malformed XML throws from XElement.Load.
            foreach (XElement element in XElement.Load(path).Elements())
                data[element.Name.LocalName] = element.Value.Trim();
            return data;
        }

        /// <summary>Giá trị một trường TONG_HOP của XML1 hồ sơ đang kiểm tra; doDai &lt; 0 là lấy cả.</summary>
        public string SafeGet(string tenCot, int doDai)
        {
            // A relative path, so it depends on the working directory.
            string path = @"Temp_XML\" + HamDungChung.DocMaHoSo() + "_XML1.xml";
            Dictionary<string, string> data = Doc_XML(path);
            string value = data.ContainsKey(tenCot) ? data[tenCot] : "";
            // Example: with a value of "ABCDE", doDai 3 returns "ABC", doDai 10 returns "ABCDE",
            // and doDai -1 returns "ABCDE". A missing field returns "".
            return doDai >= 0 && value.Length > doDai ? value.Substring(0, doDai) : value;
        }

        public bool KiemTraKetNoi_SQL(string connectionString)
        {
            try
            {
                // Opens the connection and closes it at once. Any exception, including one from a
                // malformed connection string, yields false.
                using (SqlConnection conn = new SqlConnection(connectionString))
                {
                    conn.Open();
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        public void ChayLaiHoSo(string maLk)
        {
            HamDungChung.ChayLaiHoSo(connectionString_130, maLk);
        }

        public void CapNhatCPUChay(string fileName, string cpuId)
        {
            // Updates every row with this file name, not just one.
            using (SqlConnection conn = new SqlConnection(connectionString_130))
            using (SqlCommand cmd = new SqlCommand("UPDATE XML_LIST SET ID_CPU = @ID_CPU WHERE FILE_NAME = @FILE_NAME", conn))
            {
                cmd.Parameters.AddWithValue("@ID_CPU", cpuId);
                cmd.Parameters.AddWithValue("@FILE_NAME", fileName);
                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        public bool IsDangChayTrenMayKhac(string fileName, out string cpuKhac)
        {
            using (SqlConnection conn = new SqlConnection(connectionString_130))
            using (SqlCommand cmd = new SqlCommand("SELECT TOP 1 ID_CPU FROM XML_LIST WHERE FILE_NAME = @FILE_NAME", conn))
            {
                cmd.Parameters.AddWithValue("@FILE_NAME", fileName);
                conn.Open();
                // ?? only covers the case where no row is found. A NULL ID_CPU comes back as
                // DBNull.Value, whose ToString is "", so both cases count as free.
                cpuKhac = (cmd.ExecuteScalar() ?? "").ToString();
            }
            // True only when the stored id is non-empty and differs from lbl_ID_CPU, which
            // ElveDor_Load fills with the machine name.
            return cpuKhac != "" && cpuKhac != lbl_ID_CPU.Text;
        }

        public void ResetTrangThaiLabel()
        {
            // Clears the per-part labels and ChuaKT flags but leaves the completion map untouched;
            // Check_hoan_thanh("reset") does that.
            for (int i = 1; i <= 15; i++)
            {
                Control label = Controls.Find("lbl_run_xml" + i, true).FirstOrDefault();
                if (label != null) label.Text = "";
            }
            lbl_checkin.Text = "";
            ChuaKT0 = ChuaKT1 = ChuaKT2 = ChuaKT3 = ChuaKT4 = ChuaKT5 = ChuaKT6 = ChuaKT7 = ChuaKT8 = ChuaKT9 = 0;
            ChuaKT10 = ChuaKT11 = ChuaKT12 = ChuaKT13 = ChuaKT14 = ChuaKT15 = ChuaKT_ck = 0;
        }

        public void End_Task(string tenChuongTrinh)
        {
            // The name is matched without an extension. Every process with that name is killed,
            // and a failure on one is logged before moving on to the next.
            foreach (Process process in Process.GetProcessesByName(tenChuongTrinh))
            {
                try { process.Kill(); } catch (Exception ex) { save_loi_phan_mem("End_Tast: " + ex.Message); }
            }
        }

        /// <summary>"True" khi thư viện mã bệnh ICD10 đã có và chứa mã bệnh.</summary>
        public string TEST_DOWNLOAD_ICD10(string maBenh)
        {
            // Any exception from the lookup becomes the string "False".
            try { return HamDungChung.GetICDCode_ICD10(maBenh); }
            catch { return "False"; }
        }

        public void GiaiPhongDuLieu()
        {
            // Clears the shared store first, then replaces this form's instance, and then forces a
            // garbage collection.
            Xml_RAM_Storage.ClearTatCa();
            _xmlStorage = new Xml_RAM_Storage();
            GC.Collect();
        }

        /// <summary>Danh sách hồ sơ theo trạng thái chọn ở cbo_phan_loai_hs.</summary>
        public void Nap_HS_API()
        {
            string dieuKien;
            // Any text not listed, including empty, falls through to records not yet checked.
            switch (cbo_phan_loai_hs.Text)
            {
                case "Hồ sơ đã kiểm tra": dieuKien = "NGAY_KIEM_TRA IS NOT NULL"; break;
                case "Hồ sơ chưa gửi": dieuKien = "(maGiaoDich IS NULL OR maGiaoDich = '')"; break;
                // A SQL comparison with NULL is never true, so rows with a NULL maGiaoDich are
                // left out here.
                case "Hồ sơ đã gửi": dieuKien = "maGiaoDich <> ''"; break;
                case "Hồ sơ gửi thất bại": dieuKien = "maKetQua <> '' AND maKetQua <> '200'"; break;
                case "Hồ sơ gửi lỗi": dieuKien = "LOI_GUI_XML <> ''"; break;
                default: dieuKien = "NGAY_KIEM_TRA IS NULL"; break;
            }
            try
            {
                DataTable table = new DataTable();
                using (SqlConnection conn = new SqlConnection(connectionString_130))
                using (SqlDataAdapter adapter = new SqlDataAdapter("SELECT MA_LK, FILE_NAME, LOAI_HS, NGAY_KIEM_TRA, maKetQua, thongDiep, maGiaoDich, LOI_GUI_XML FROM XML_LIST WHERE " + dieuKien, conn))
                    adapter.Fill(table);
                // Adds a 1-based row number as the first column before the table is bound.
                table.Columns.Add("STT", typeof(int)).SetOrdinal(0);
                for (int i = 0; i < table.Rows.Count; i++) table.Rows[i]["STT"] = i + 1;
                dataGridView_ds_hs_gui_loi.DataSource = table;
                label_hs_gui.Text = "Số hồ sơ: " + table.Rows.Count;
            }
            catch (Exception ex)
            {
                Thong_bao(ex.Message, "Lỗi nạp danh sách hồ sơ E4061381:");
            }
        }

        private void dataGridView_ds_hs_gui_loi_RowHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // A row index of -1 means the column header row was clicked, so it is ignored.
            if (e.RowIndex < 0) return;
            DataGridViewRow row = dataGridView_ds_hs_gui_loi.Rows[e.RowIndex];
            txt_ma_lk_hs.Text = row.Cells["MA_LK"].Value.ToString();
            label_stt.Text = row.Cells["STT"].Value.ToString();
            txt_ten_hs_dm.Text = row.Cells["FILE_NAME"].Value.ToString();
        }
    }
}
