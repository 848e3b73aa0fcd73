/*
 * Checks a patient's health-insurance card data against an online gateway and records the outcome.
 * The host creates the form with a mode. "THU_CONG" wires Load for a manual check that the CHECKIN
 * button runs. Other modes call CHAY_KIEM_TRA, which reads settings from CAUHINH, checks today's
 * counter in Log_Checkin_Theo_Ngay and then runs Nap_bn. Nap_bn fills the card text boxes from
 * XML1 data (CHECKOUT) or from the XML_Checkin table (CHECKIN), and takes an officer account from
 * DM_TAI_KHOAN_BH. CheckThongTinTheAsync then probes connectivity, takes a token, posts the card
 * query and passes the JSON to three parsers that fill the grids and write DS_THE_BHYT_CHECKIN.
 * The text boxes carry the card data between these steps, while Loi_TXT, so_loi and ketqua_ghichu
 * gather the result that goes to Temp_XML\KetQuaCheckIn.txt; progress reaches the host through the
 * BaoCaoTienDo event.
 */
using ObsaVio;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using static ObsaVio.API_BH;
using static ObsaVio.HamDungChung;

namespace ElveDor
{
    public partial class Kiem_Tra_T_Tin_The_BH : Form
    {
        /// <summary>
        /// Connection string for every query except Them_ngay_checkin, which fetches its own.
        /// load_setting and KiemTraCheckInTrongNgay assign it from
        /// HamDungChung.GetConnectionString(), so a method that opens a connection before either
        /// has run gets a null string.
        /// </summary>
        private string connectionString_130;

        /// <summary>
        /// Mode given to the constructor; the code compares it with "THU_CONG", "CHECKIN" and
        /// "CHECKOUT". It is copied into lbl_Phan_loai, and several branches test that label rather
        /// than this field, so the two must agree.
        /// </summary>
        private string phan_loai = "";

        /// <summary>
        /// The ghiChu text from the gateway reply. luu_tt_the_bhyt stores it in the ketqua column,
        /// and Nap_bn appends it to the result file.
        /// </summary>
        private string ketqua_ghichu = "";
        /// <summary>
        /// Filled with the runtime type name on the first save_loi_phan_mem call; until then it is
        /// empty, which is what KQ_lich_su_kcb shows if it reports an error before anything has
        /// been logged.
        /// </summary>
        private string className = "";
        /// <summary>
        /// Facility code of the current visit, from MA_CSKCB. KQ_lich_su_kcb uses it to tell the
        /// current visit from treatment periods at another facility.
        /// </summary>
        private string ma_cs_kcb = "";
        /// <summary>
        /// Twelve-character timestamp layout: year, month, day, hour and minute, with no
        /// separators. The same layout is used for the visit dates held in txt_ngay_vv and
        /// txt_ngay_rv and for history times from the gateway.
        /// </summary>
        private string format_date = "yyyyMMddHHmm";

        /// <summary>
        /// Payment time written by luu_tt_the_bhyt: NGAY_TTOAN from XML1 in CHECKOUT, and the
        /// current time in CHECKIN.
        /// </summary>
        private string ngay_tt = "";
        /// <summary>
        /// Run switch read from the CAUHINH row of the same name. It starts as "4", which
        /// CHAY_KIEM_TRA rejects, so when the setting row is missing no check runs.
        /// </summary>
        private string Kiem_Tra_TT_The_BHYT = "4";
        /// <summary>
        /// Result text written into KetQuaCheckIn.txt. Steps append to it or replace it as the run
        /// goes on, and btn_checkin_Click resets it before a manual check.
        /// </summary>
        private string Loi_TXT = "Kết quả:";

        /// <summary>
        /// Field initializers, so DocMaHoSo() is called once when the form is constructed. The
        /// paths are relative to the process working directory. Nap_bn waits for the XML1 file and
        /// uses the existence of the XML7 file to choose which department code to read.
        /// </summary>
        string pathXML1 = "Temp_XML\\" + DocMaHoSo() + "_XML1.xml";
        string pathXML7 = "Temp_XML\\" + DocMaHoSo() + "_XML7.xml";

        /// <summary>
        /// So_Luong_Da_Checkin holds today's count from Log_Checkin_Theo_Ngay, and luu_tt_the_bhyt
        /// raises it by one. da_checkin is 1 when a valid check from the last three days was found.
        /// so_loi is the error count written on the file's first line.
        /// </summary>
        private int So_Luong_Da_Checkin = 0, da_checkin = 0, so_loi = 0;
        /// <summary>
        /// Only the manual mode hooks Load. The other modes stay unloaded until the host calls
        /// CHAY_KIEM_TRA, which does its own setup.
        /// </summary>
        public Kiem_Tra_T_Tin_The_BH(string loai)
        {
            phan_loai = loai;
            InitializeComponent();
            if (loai == "THU_CONG") Load += Kiem_Tra_T_Tin_The_BH_Load;
        }

        // THU_CONG (menu "Kiểm tra thông tin thẻ BHYT", in a tab): settings, today's check count and the officer list
        // before a manual check (visit dates default to now, as yyyyMMddHHmm like XML1); the Close() calls of the
        // check flow then only end the check, the tab stays.
        private void Kiem_Tra_T_Tin_The_BH_Load(object sender, EventArgs e)
        {
            this.ControlBox = false;
            this.Text = string.Empty;
            FormClosing += (s, ev) => { if (ev.CloseReason == CloseReason.UserClosing) ev.Cancel = true; };
            lbl_Phan_loai.Text = phan_loai;
            txt_ngay_vv.Text = txt_ngay_rv.Text = DateTime.Now.ToString(format_date);
            load_setting();
            Them_ngay_checkin();
            // Reuses the button handler to fill the officer list. It must run after load_setting,
            // because it opens connectionString_130.
            btn_doi_tk_Click(sender, e);
        }

        /// <summary>
        /// Error channel for the host. RaiseLoi uses ?.Invoke, so raising it with no subscriber
        /// does nothing.
        /// </summary>
        public event Action<string> BaoLoi;

        private void RaiseLoi(string message)
        {
            BaoLoi?.Invoke(message);
        }

        /// <summary>
        /// Entry point for the automatic modes. Settings and the daily counter are loaded first,
        /// because both the gate below and Nap_bn depend on them. Closing the form ends the run
        /// (result file and "done" message aside).
        /// </summary>
        public void CHAY_KIEM_TRA()
        {
            load_setting();
 
            Them_ngay_checkin();
           // Them_ngay_checkin may already have called Close(), so the form's properties are
           // touched only while it is not disposed or disposing.
           if (!this.IsDisposed && !this.Disposing)
            {
                this.ControlBox = false;
                this.Text = string.Empty;
            }
            GuiVeMain("Checkin: " + Kiem_Tra_TT_The_BHYT, "CHECKIN");

            // Setting values other than "1", "2" and "3" end the run here without writing a result
            // file.
            if (Kiem_Tra_TT_The_BHYT != "1" && Kiem_Tra_TT_The_BHYT != "2" && Kiem_Tra_TT_The_BHYT != "3")
            {
                this.Close();
                return;
            }

            lbl_Phan_loai.Text = phan_loai;

            // In CHECKIN mode, setting "2" stops the check: the result file records one error with
            // the setting value, and the host gets "done".
            if (lbl_Phan_loai.Text == "CHECKIN" && (Kiem_Tra_TT_The_BHYT == "2" || Kiem_Tra_TT_The_BHYT == "0" || Kiem_Tra_TT_The_BHYT == ""))
            {
                GuiVeMain("done", "CHECKIN");
                ObsaVio.SaveLogger.SaveStringToTXT("Temp_XML", "KetQuaCheckIn.txt", "SoLoiCheckin:1" + "\r\n" + " - Không bật checkin khi đăng ký: " + Kiem_Tra_TT_The_BHYT);
                this.Close();
            }
            if (Kiem_Tra_TT_The_BHYT == "1" || Kiem_Tra_TT_The_BHYT == "2" || Kiem_Tra_TT_The_BHYT == "3")
            {
                GuiVeMain("Checkin TL=" + Kiem_Tra_TT_The_BHYT, "CHECKIN");
                // Nap_bn is async void, so control comes back here at its first pending await and
                // Close() runs while the rest of Nap_bn continues.
                Nap_bn();
                this.Close();
            }
        }

        /// <summary>
        /// Reads every CAUHINH row. ten_cau_hinh names a setting and cau_hinh holds its value, and
        /// matching values go into the hidden HIS fields, the gateway user and password boxes and
        /// Kiem_Tra_TT_The_BHYT. When a key appears twice, the later row wins. A row lacking one of
        /// the three read columns throws and is skipped by the empty catch.
        /// </summary>
        public void load_setting()
        {
            // Sets the shared connection string that the later steps reuse, which is why this
            // method runs first in both Load and CHAY_KIEM_TRA.
            connectionString_130 = HamDungChung.GetConnectionString();
            string query = "SELECT * FROM CAUHINH";
            using (SqlConnection connection = new SqlConnection(connectionString_130))
            {
                using (SqlCommand command = new SqlCommand(query, connection))
                {
                    connection.Open();
                    SqlDataAdapter adapter = new SqlDataAdapter(command);
                    DataTable dataTable = new DataTable();
                    adapter.Fill(dataTable);

                    foreach (DataRow row in dataTable.Rows)
                    {
                        string loi = "";
                        string dong = "";
                        try
                        {
                            loi = row["ten_cau_hinh"].ToString();
                            string col2 = row["cau_hinh"].ToString();
                            dong = row["vitri"].ToString();

                            if (loi == "SERVER_HIS")
                            {
                                txt_server_his.Text = col2;
                            }
                            if (loi == "USERNAME_HIS")
                            {
                                txt_username_his.Text = col2;
                            }
                            if (loi == "PASSWORD_HIS")
                            {
                                txt_password_his.Text = col2;
                            }
                            if (loi == "DATA_HIS")
                            {
                                cbo_data_his.Text = col2;
                            }
                            if (loi == "ten_dang_nhap_cong")
                            {
                                txt_user_BV.Text = col2;
                            }
                            if (loi == "mat_khau_dang_nhap_cong")
                            {
                                txt_password_BV.Text = col2;
                            }
                            if (loi == "Kiem_Tra_TT_The_BHYT")
                            {
                                Kiem_Tra_TT_The_BHYT = col2;
                            }
                        }
                        catch
                        {
                           
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps one counter row per calendar day, keyed by yyyyMMdd text. The row is read first
        /// and inserted with 0 when missing. For example, a stored 550 is reported and the form
        /// closes, while 450 is kept in So_Luong_Da_Checkin. Database errors are only logged, and
        /// the count then stays at its previous value.
        /// </summary>
        public void Them_ngay_checkin()
        {
            string today = DateTime.Now.ToString("yyyyMMdd");
            int count = 0;
            bool exists = false;
            string connectionString = HamDungChung.GetConnectionString();

            // 1. Kiểm tra ngày đã tồn tại chưa
            string selectQuery = "SELECT SoLuong FROM Log_Checkin_Theo_Ngay WHERE Ngay = @Ngay";

            try
            {
                using (SqlConnection conn = new SqlConnection(connectionString))
                {
                    using (SqlCommand cmd = new SqlCommand(selectQuery, conn))
                    {
                        cmd.Parameters.AddWithValue("@Ngay", today);
                        conn.Open();
                        using (SqlDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                exists = true;
                                // A NULL SoLuong makes Convert.ToInt32 throw InvalidCastException,
                                // which ends up in the logging catch below.
                                count = Convert.ToInt32(reader["SoLuong"]);
                                GuiVeMain(count.ToString(), "TongLuotCheckin");

                                // Nếu >500 → đóng
                                if (count > 500)
                                {
                                    // Returning here skips the insert and the 600 test. The using
                                    // blocks still close the reader and connection.
                                    this.Close();
                                    return;
                                }

                                So_Luong_Da_Checkin = count;
                            }
                        }
                    }
                }

                // 2. Nếu chưa tồn tại ngày thì thêm mới với giá trị 0
                if (!exists)
                {
                    // Creating the row with 0 lets the UPDATE in luu_tt_the_bhyt find it later the
                    // same day.
                    string insertQuery = "INSERT INTO Log_Checkin_Theo_Ngay (Ngay, SoLuong) VALUES (@Ngay, 0)";
                    using (SqlConnection conn = new SqlConnection(connectionString))
                    {
                        using (SqlCommand cmd = new SqlCommand(insertQuery, conn))
                        {
                            cmd.Parameters.AddWithValue("@Ngay", today);
                            conn.Open();
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                save_loi_phan_mem("Lỗi khi thêm/check ngày checkin: " + ex.Message + "\r\n" + ex.StackTrace);
            }

            // Loi_TXT carries the stop reason, and "done" goes to the host before the close.
            if (So_Luong_Da_Checkin > 600)
            {
                Loi_TXT = " - Vượt quá 600 lượt. dừng checkin";
                GuiVeMain("done", "CHECKIN");
                this.Close();
            }
        }

        /// <summary>
        /// Fills the card and officer fields for the current mode, then starts the gateway check.
        /// CHECKOUT reads XML1 through LayDuLieu_XML1 and awaits the check, then writes the result
        /// file. CHECKIN reads the first XML_Checkin row, starts the check without awaiting it and
        /// picks a random officer. Both branches report failures through Thong_bao or ShowE rather
        /// than throwing.
        /// </summary>
        public async void Nap_bn()
        {
            GuiVeMain("Nap_bn", "CHECKIN");
            // Not awaited. KiemTraCheckInTrongNgay sets da_checkin to 0 before its first await and
            // to 1 only after its query, so the next line can report the reset value.
            KiemTraCheckInTrongNgay();
            GuiVeMain("Đã Checkin=" + da_checkin.ToString(), "CHECKIN");
            try
            {
               
                if (lbl_Phan_loai.Text == "CHECKOUT")
                {
                    int sl_khoa = 0;
                    string ma_khoa_rv = await LayDuLieu_XML1("MA_KHOA");
                    int delayMilliseconds = 1000;
                    int max_time = 10;
                    // Polls once a second, up to 10 times (about 10 s), for the XML1 file, then
                    // goes on whether or not the file has appeared.
                    while (!File.Exists(pathXML1) && max_time > 0)
                    {
                        max_time--;
                        await Task.Delay(delayMilliseconds);
                    }

                    if (File.Exists(pathXML7))
                    {
                        ma_khoa_rv = await LayDuLieu_XML1("MA_KHOA_RV");
                    }

                    // Takes the last segment of a ';'-separated list: for "K01;K02;K03", sl_khoa
                    // becomes 2, the loop visits indexes 0 to 2, and ma_khoa_rv ends as "K03".
                    if (ma_khoa_rv.IndexOf(";") != -1)
                    {
                        char charToCount = ';';
                        foreach (char c in ma_khoa_rv)
                        {
                            if (c == charToCount)
                            {
                                sl_khoa++;
                            }
                        }
                        string[] arrListStr = ma_khoa_rv.Split(';');

                        for (int i = 0; i <= sl_khoa; i++)
                        {
                            ma_khoa_rv = arrListStr[i];
                        }
                    }

                    String SQL_BN = "";
                    GuiVeMain("CHECKIN B9", "CHECKIN");
                    // Matches an account for this department or one marked 'ALL'. When both exist,
                    // TOP 1 with descending order keeps the row whose ma_khoa sorts highest.
                    SQL_BN = "SELECT TOP 1 * FROM DM_TAI_KHOAN_BH WHERE (MA_KHOA = @MA_KHOA OR MA_KHOA ='ALL') ORDER BY ma_khoa DESC";
                    using (SqlConnection connection = new SqlConnection(connectionString_130))
                    {
                        using (SqlCommand cmd = new SqlCommand(SQL_BN, connection))
                        {
                            cmd.Parameters.AddWithValue("@MA_KHOA", ma_khoa_rv);
                            connection.Open();
                            try
                            {
                                SqlDataReader dr = cmd.ExecuteReader();
                                if (dr.Read())
                                {
                                    try
                                    {
                                        cbo_ho_ten_CB.Text = dr["HO_TEN"].ToString();
                                        txt_CCCD_CB.Text = dr["SO_CCCD"].ToString();

                                        // The XML1 fields below are formatted to match what
                                        // KQ_thong_tin_the compares against the gateway. Any parse
                                        // or substring failure jumps to the catch with code
                                        // E48291003 and leaves the remaining boxes as they were.
                                        string gioi = "Nam";
                                        if (await LayDuLieu_XML1("GIOI_TINH") == "2")
                                        {
                                            gioi = "Nữ";
                                        }
                                        txt_MA_LK.Text = await LayDuLieu_XML1("MA_LK");
                                        txt_ho_ten.Text = await LayDuLieu_XML1("HO_TEN");
                                        txt_SO_CCCD_BN.Text = await LayDuLieu_XML1("SO_CCCD");
                                        txt_ngay_sinh.Text = DateTime.ParseExact(await LayDuLieu_XML1("NGAY_SINH"), format_date, CultureInfo.InvariantCulture).ToString("dd/MM/yyyy");
                                        txt_gioi_tinh.Text = gioi;
                                        // Keeps the first 15 characters of the card code, and the
                                        // next line keeps the first 5 of MA_DKBD. A shorter value
                                        // throws ArgumentOutOfRangeException, which the catch
                                        // below handles.
                                        txt_ma_the.Text = (await LayDuLieu_XML1("MA_THE_BHYT")).Substring(0, 15);
                                        txt_noi_kbd.Text = (await LayDuLieu_XML1("MA_DKBD")).Substring(0, 5);
                                        // The first 8 characters are read as yyyyMMdd and shown as
                                        // dd/MM/yyyy. That dd/MM/yyyy text is what
                                        // KQ_thong_tin_the compares with gtTheTu and gtTheTuMoi,
                                        // and the next line does the same for the end date.
                                        txt_hantu.Text = DateTime.ParseExact((await LayDuLieu_XML1("GT_THE_TU")).Substring(0, 8), "yyyyMMdd", CultureInfo.InvariantCulture).ToString("dd/MM/yyyy");
                                        txt_handen.Text = DateTime.ParseExact((await LayDuLieu_XML1("GT_THE_DEN")).Substring(0, 8), "yyyyMMdd", CultureInfo.InvariantCulture).ToString("dd/MM/yyyy");
                                        txt_MA_DOITUONG_KCB.Text = await LayDuLieu_XML1("MA_DOITUONG_KCB");
                                        // This formatted value is replaced two lines down by the
                                        // raw NGAY_VAO, which KQ_lich_su_kcb parses as
                                        // yyyyMMddHHmm. The parse here still throws, and so stops
                                        // the fill, when NGAY_VAO is not in that layout.
                                        txt_ngay_vv.Text = DateTime.ParseExact(await LayDuLieu_XML1("NGAY_VAO"), "yyyyMMddHHmm", CultureInfo.InvariantCulture).ToString("dd/MM/yyyy HH:mm");
                                        ma_cs_kcb = await LayDuLieu_XML1("MA_CSKCB");
                                        txt_ngay_vv.Text = await LayDuLieu_XML1("NGAY_VAO");
                                        txt_ngay_rv.Text = await LayDuLieu_XML1("NGAY_RA");
                                        ngay_tt = await LayDuLieu_XML1("NGAY_TTOAN");
                                        // The gateway query needs the officer's CCCD. Without it
                                        // the check is skipped and an error naming the department
                                        // is shown.
                                        if (txt_CCCD_CB.Text != "")
                                        {
                                            await CheckThongTinTheAsync();
                                            GuiVeMain("Hoàn thành 1", "CHECKIN");
                                        }
                                        else
                                        {
                                            GuiVeMain("Hoàn thành 2", "CHECKIN");
                                            ShowE("E48291030: Không có tài khoản để Checkin mã khoa: " + ma_khoa_rv);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        GuiVeMain("Hoàn thành 3", "CHECKIN");
                                        Thong_bao(ex.ToString(),"E48291003");
                                    }

                                    GuiVeMain("Hoàn thành 4", "CHECKIN");
                                }
                                else
                                {
                                    GuiVeMain("Hoàn thành 5", "CHECKIN");
                                    // No account row was found. The message reaches the result
                                    // file written a few lines further down.
                                    Loi_TXT = "Không có tài khoản để Checkin mã khoa: " + ma_khoa_rv;
                                }
                                GuiVeMain("Hoàn thành 6", "CHECKIN");
                            }
                            catch (Exception ex)
                            {
                                GuiVeMain("Hoàn thành 7", "CHECKIN");
                                Thong_bao("SQL = " + SQL_BN + "\r\n" + ex.Message, "E407301402");
                            }
                            GuiVeMain("Hoàn thành 8", "CHECKIN");
                        }
                    }
                    GuiVeMain("Hoàn thành 9", "CHECKIN");
                }

                GuiVeMain("Checkin ✅", "CHECKIN");
                // The result file starts with "SoLoiCheckin:" and the error count, followed by
                // Loi_TXT and ketqua_ghichu. It is written in both modes, before the CHECKIN block
                // below runs, and Doc_KetQuaCheckIn reads the same name back.
                ObsaVio.SaveLogger.SaveStringToTXT("Temp_XML", "KetQuaCheckIn.txt", "SoLoiCheckin:" + so_loi.ToString() + "\r\n" + Loi_TXT + "\r\n" + ketqua_ghichu);
                GuiVeMain("done", "CHECKIN");
            }
            catch (Exception ex)
            {
                Thong_bao(ex.Message, "E4941529");
            }

            try
            {
                // CHECKIN takes the first row that SELECT * returns from XML_Checkin, with no
                // filter. The values are copied without the substring cuts used for XML1.
                if (lbl_Phan_loai.Text == "CHECKIN")
                {
                    using (SqlConnection Connection_130 = new SqlConnection(connectionString_130))
                    {
                        using (SqlCommand cmd = new SqlCommand("SELECT * FROM XML_Checkin", Connection_130))
                        {
                            Connection_130.Open();
                            try
                            {
                                SqlDataReader dr = cmd.ExecuteReader();
                                if (dr.Read())
                                {
                                    try
                                    {

                                        string gioi = "Nam";
                                        if (dr["GIOI_TINH"].ToString() == "2")
                                        {
                                            gioi = "Nữ";
                                        }
                                        txt_MA_LK.Text = dr["MA_LK"].ToString();
                                        txt_ho_ten.Text = dr["HO_TEN"].ToString();
                                        txt_SO_CCCD_BN.Text = dr["SO_CCCD"].ToString();
                                        // NGAY_SINH is parsed with format_date (yyyyMMddHHmm) and
                                        // shown as dd/MM/yyyy. A failed parse lands in the catch
                                        // with message E02.
                                        txt_ngay_sinh.Text = DateTime.ParseExact(dr["NGAY_SINH"].ToString(), format_date, CultureInfo.InvariantCulture).ToString("dd/MM/yyyy");
                                        txt_gioi_tinh.Text = gioi;
                                        txt_ma_the.Text = dr["MA_THE_BHYT"].ToString();
                                        txt_noi_kbd.Text = dr["MA_DKBD"].ToString();
                                        txt_hantu.Text = DateTime.ParseExact(dr["GT_THE_TU"].ToString(), "yyyyMMdd", CultureInfo.InvariantCulture).ToString("dd/MM/yyyy");
                                        txt_handen.Text = DateTime.ParseExact(dr["GT_THE_DEN"].ToString(), "yyyyMMdd", CultureInfo.InvariantCulture).ToString("dd/MM/yyyy");
                                        txt_MA_DOITUONG_KCB.Text = dr["MA_DOITUONG_KCB"].ToString();
                                        txt_ngay_vv.Text = DateTime.ParseExact(dr["NGAY_VAO"].ToString(), "yyyyMMddHHmm", CultureInfo.InvariantCulture).ToString("dd/MM/yyyy HH:mm");
                                        ma_cs_kcb = dr["MA_CSKCB"].ToString();
                                        // As in CHECKOUT, the raw NGAY_VAO replaces the formatted
                                        // one because KQ_lich_su_kcb parses it. The discharge and
                                        // payment times are both set to now, as yyyyMMddHHmm.
                                        txt_ngay_vv.Text = dr["NGAY_VAO"].ToString();
                                        txt_ngay_rv.Text = DateTime.Now.ToString("yyyyMMddHHmm");
                                        ngay_tt = txt_ngay_rv.Text;
                                        // Not awaited. The method runs until its first pending
                                        // await, the token request, and control then returns here.
                                        // The officer fields chosen below are therefore already
                                        // set when it later builds the gateway query from them.
                                        CheckThongTinTheAsync();
                                    }
                                    catch (Exception ex)
                                    {
                                        Thong_bao("E02: Không có bệnh nhân cần tìm!\r\n SQL=SELECT * FROM XML_Checkin \r\n" + ex?.ToString(),"E48291045");
                                    }
                                }
                                else
                                {
                                    ShowE("E01: Không có bệnh nhân cần tìm!");
                                }
                            }
                            catch (Exception ex)
                            {
                                Thong_bao(connectionString_130 + "\r\n" + ex.Message, "E407301402");
                            }
                        }
                    }



                    //Lấy thông tin cán bộ

                    int SL_TK = 0;

                    try
                    {
                        using (SqlConnection Connection_130 = new SqlConnection(connectionString_130))
                        {
                            // Counts the accounts that have a department, and that count bounds
                            // the random pick below.
                            using (SqlCommand cmd = new SqlCommand("SELECT COUNT (*) FROM DM_TAI_KHOAN_BH WHERE MA_KHOA IS NOT NULL", Connection_130))
                            {
                                Connection_130.Open();
                                try
                                {
                                    SqlDataReader dr = cmd.ExecuteReader();
                                    if (dr.Read())
                                    {
                                        SL_TK =  int.Parse(dr[0].ToString());
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Thong_bao(connectionString_130 + "\r\n" + ex.Message, "E4829945");
                                }
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        Thong_bao(ex.Message, "E4941531");
                    }

                    try
                    {
                        Random rnd = new Random();
                        // Random.Next excludes its upper bound: with SL_TK = 5, tk falls in 1 to
                        // 4. With SL_TK = 1 it returns 1, and with SL_TK = 0 it throws
                        // ArgumentOutOfRangeException, which the outer catch reports as
                        // E407301402.
                        int tk = rnd.Next(1, SL_TK);
                        // The account is found by its GHI_CHU text equal to the picked number, so
                        // GHI_CHU holds sequence numbers as text.
                        string get_info = "SELECT * FROM DM_TAI_KHOAN_BH WHERE GHI_CHU='" + tk.ToString() + "'";
                        using (SqlConnection Connection_130 = new SqlConnection(connectionString_130))
                        {
                            using (SqlCommand cmd = new SqlCommand(get_info, Connection_130))
                            {
                                try
                                {
                                    Connection_130.Open();
                                    SqlDataReader dr = cmd.ExecuteReader();
                                    if (dr.Read())
                                    {
                                        try
                                        {
                                            cbo_ho_ten_CB.Text = dr["HO_TEN"].ToString();
                                            txt_CCCD_CB.Text = dr["SO_CCCD"].ToString();
                                        }
                                        catch (Exception ex)
                                        {
                                            Thong_bao(ex.Message + "SQL=" + get_info,"E48291002");
                                        }
                                    }
                                    else
                                    {
                                        ShowE("Không có cán bộ cần tìm!\r\n" + get_info);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    save_loi_phan_mem("E55202246 " + ex.Message);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Thong_bao(connectionString_130 + "\r\n" + ex.Message, "E407301402");
                    }
                }
            }
            catch (Exception ex)
            {
                Thong_bao(ex.Message,"E4941530");
            }
        }


        /// <summary>
        /// Looks for a valid check of the same card and the same visit dates made today, yesterday
        /// or the day before. When one is found, it counts the mismatch columns stored with it into
        /// so_loi, writes them to Loi_TXT and closes the form, so no new gateway call is made.
        /// da_checkin reports the outcome to the callers.
        /// </summary>
        public async void KiemTraCheckInTrongNgay()
        {
          
            GuiVeMain("CheckDay", "CHECKIN");
            string sql = @"
                        SELECT TOP 1 * 
                        FROM DS_THE_BHYT_CHECKIN 
                        WHERE mathe = @mathe
                          AND ngay_vv = @ngayvv
                          AND ngay_rv = @ngayrv
                          AND ketqua LIKE N'Thẻ còn giá trị sử dụng%' 
                          AND (
                              ngay_checkin LIKE @ngay_checkin_today
                              OR ngay_checkin LIKE @ngay_checkin_yesterday
                              OR ngay_checkin LIKE @ngay_checkin_daybefore
                              )
                          ORDER BY ngay_checkin DESC";
            string ketqua = "?";
            string ngay = "";
            string trung = "";
            string saiten = "";
            string saindk = "";
            string saigioi = "";
            string saihantu = "";
            string saihanden = "";
            string loithe = "";
            da_checkin = 0;
            connectionString_130 = HamDungChung.GetConnectionString();

            using (SqlConnection conn = new SqlConnection(connectionString_130))
            {
                using (SqlCommand cmd = new SqlCommand(sql, conn))
                {
                    GuiVeMain("CK1", "CHECKIN");
                    // These values must equal, character for character, what luu_tt_the_bhyt
                    // stored from the text boxes, since the query compares plain strings.
                    cmd.Parameters.AddWithValue("@mathe", await LayDuLieu_XML1("MA_THE_BHYT"));
                    cmd.Parameters.AddWithValue("@ngayvv", await LayDuLieu_XML1("NGAY_VAO"));
                    cmd.Parameters.AddWithValue("@ngayrv", await LayDuLieu_XML1("NGAY_RA"));
                  
                    // luu_tt_the_bhyt writes ngay_checkin as dd/MM/yyyy HH:mm:ss, so a
                    // "dd/MM/yyyy%" LIKE pattern matches one whole day. Both sides format with the
                    // current culture, whose date separator replaces '/', so they agree on the
                    // same machine.
                    string today = DateTime.Today.ToString("dd/MM/yyyy") + "%";
                    string yesterday = DateTime.Today.AddDays(-1).ToString("dd/MM/yyyy") + "%";
                    string dayBeforeYesterday = DateTime.Today.AddDays(-2).ToString("dd/MM/yyyy") + "%";

                    cmd.Parameters.AddWithValue("@ngay_checkin_today", today);
                    cmd.Parameters.AddWithValue("@ngay_checkin_yesterday", yesterday);
                    cmd.Parameters.AddWithValue("@ngay_checkin_daybefore", dayBeforeYesterday);
                    GuiVeMain("CK2", "CHECKIN");
                    try
                    {
                        conn.Open();
                        using (SqlDataReader dr = cmd.ExecuteReader())
                        {
                            GuiVeMain("CK3", "CHECKIN");
                            if (dr.Read())
                            {
                                da_checkin = 1;
                                GuiVeMain("Đã checkin", "CHECKIN");
                                if (dr["ketqua"] != DBNull.Value)
                                {
                                    ketqua = dr["ketqua"].ToString();
                                    ngay = dr["ngay_checkin"].ToString();
                                    trung = dr["trung"].ToString();

                                    // Each non-empty mismatch column adds a line to loithe and one
                                    // to so_loi. For example, a filled trung and sai_gioi add 2
                                    // errors and two lines.
                                    if (trung != "")
                                    {
                                        loithe = loithe + "\r\n" + trung;
                                        so_loi++;
                                    }
                                    saiten = dr["sai_hoten"].ToString();
                                    if (saiten != "")
                                    {
                                        loithe = loithe + "\r\n" + saiten;
                                        so_loi++;
                                    }
                                    saindk = dr["sai_kcbbd"].ToString();
                                    if (saindk != "")
                                    {
                                        loithe = loithe + "\r\n" + saindk;
                                        so_loi++;
                                    }
                                    saigioi = dr["sai_gioi"].ToString();
                                    if (saigioi != "")
                                    {
                                        loithe = loithe + "\r\n" + saigioi;
                                        so_loi++;
                                    }
                                    saihantu = dr["sai_han_tu"].ToString();
                                    if (saihantu != "")
                                    {
                                        loithe = loithe + "\r\n" + saihantu;
                                        so_loi++;
                                    }
                                    saihanden = dr["sai_han_den"].ToString();
                                    if (saihanden != "")
                                    {
                                        loithe = loithe + "\r\n" + saihanden;
                                        so_loi++;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Ghi lỗi chi tiết để kiểm tra
                        HamDungChung.ShowE(ex.ToString());
                    }
                }
            }

            // A recent valid check ends the run: Loi_TXT gets its time, result and stored
            // mismatches, and the form closes before a new check can start.
            if (da_checkin == 1)
            {
                Loi_TXT = "Kết quả Checkin lúc: " + ngay + "\r\n " + ketqua + loithe;
                GuiVeMain("done", "CHECKIN");
                this.Close();

            }
        }

        // Bat lỗi internet
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
        private struct ConnectionLog
        {
            public string logTime;
        }
        /// <summary>
        /// Returns true only for HTTP 200. GetResponse throws WebException for error statuses,
        /// timeouts and unreachable hosts; those land in the catch, are logged with the URL and
        /// log.logTime, and return false. A non-200 success status returns false without a log
        /// entry.
        /// </summary>
        private bool TestConnection(string url, int timeoutMs, ref ConnectionLog log)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Timeout = timeoutMs;
                request.Credentials = CredentialCache.DefaultNetworkCredentials;
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    return response.StatusCode == HttpStatusCode.OK;
                }
            }
            catch (Exception ex)
            {
                save_loi_phan_mem("\r\n***LỖI KẾT NỐI: " + url + " - " + log.logTime + "\r\n" + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Runs one gateway check with the values currently in the text boxes. It needs no recent
        /// check and fewer than 600 today. It first confirms some network path answers, then takes
        /// a token, then posts the card query, and then parses the reply. On failures after the
        /// connectivity test it writes the result file and closes. When no connectivity probe
        /// succeeds, it simply reaches the end without writing anything.
        /// </summary>
        private async Task CheckThongTinTheAsync()
        { 
            GuiVeMain("CHECKIN B11", "CHECKIN");
            // The manual mode skips the recent-check lookup and always asks the gateway again. For
            // the others, this async void call resets da_checkin to 0 before its first await,
            // which is the value the next test sees.
            if (phan_loai != "THU_CONG") KiemTraCheckInTrongNgay();
            GuiVeMain("12", "CHECKIN");
            if (da_checkin == 0 && So_Luong_Da_Checkin < 600)
            {
                GuiVeMain("CHECKIN B13", "CHECKIN");
                // The password goes through Ma_Hoa_MD5, and that result is sent in both the token
                // form and the query string.
                string password = Ma_Hoa_MD5(txt_password_BV.Text);
                string username = txt_user_BV.Text;
                // The base address is read from appSettings under the gateway host name as key. A
                // missing key leaves baseUrl null, and the Uri constructor then throws.
                string baseUrl = System.Configuration.ConfigurationManager.AppSettings["egw.baohiemxahoi.gov.vn"];

                using (HttpClient client = new HttpClient())
                {
                    client.BaseAddress = new Uri(baseUrl);
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    var values = new Dictionary<string, string> { { "username", username }, { "password", password } };

                    GuiVeMain("CHECKIN(14)", "CHECKIN");
                    int delayMilliseconds = 1000;
                    int max_time = 10;
                    GuiVeMain("CHECKIN B15", "CHECKIN");

                    string internet_status = "ERROR";
                    ConnectionLog log = new ConnectionLog
                    {
                        logTime = DateTime.Now.ToString("dd/MM/yyyy HH:mm")
                    };


                    // Probes in order and stops at the first success: the insurance site by HTTP,
                    // a general site by HTTP (each with a 5 s timeout), then three pings of 200
                    // ms. The targets also come from appSettings keys, and a missing key makes
                    // that probe fail.
                    if (TestConnection(System.Configuration.ConfigurationManager.AppSettings["gdbhyt.baohiemxahoi.gov.vn"], 5000, ref log))
                    {
                        internet_status = "Success";
                    }
                    else if (TestConnection(System.Configuration.ConfigurationManager.AppSettings["www.google.com"], 5000, ref log))
                    {
                        internet_status = "Success";
                    }
                    else if (CheckInternet(System.Configuration.ConfigurationManager.AppSettings["ping:8.8.8.8"]) || CheckInternet(System.Configuration.ConfigurationManager.AppSettings["ping:www.google.com"]) || CheckInternet(System.Configuration.ConfigurationManager.AppSettings["ping:www.youtube.com"]))
                    {
                        internet_status = "Success";
                    }

                    // When no probe succeeded, nothing below runs: no token, no result file and no
                    // close.
                    if (internet_status == "Success")
                    {
                        HttpResponseMessage response = null;

                        max_time = 10;
                        // Up to 10 attempts. Each is cancelled after 5 s, and a 1 s pause follows
                        // each failed attempt, so the worst case is about 60 s. A timeout surfaces
                        // as TaskCanceledException and is retried, while other exceptions leave
                        // the method.
                        while (max_time > 0)
                        {
                            GuiVeMain("Response1", "CHECKIN");
                            try
                            {
                                using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5)))
                                {
                                    GuiVeMain("Response2", "CHECKIN");
                                    // A new body for each try: .NET Framework's HttpClient disposes the one it has sent.
                                    response = await client.PostAsync("/api/token/take", new FormUrlEncodedContent(values), cts.Token);
                                    GuiVeMain("Response3", "CHECKIN");
                                    if (response.IsSuccessStatusCode)
                                        break;
                                }
                                GuiVeMain("Response4", "CHECKIN");
                            }
                            catch (TaskCanceledException)
                            {
                                GuiVeMain("Timeout: " + max_time, "CHECKIN");
                            }
                            max_time--;
                            await Task.Delay(delayMilliseconds);
                        }
                        GuiVeMain("Response6" + max_time, "CHECKIN");
                        // Covers both a last attempt that failed and one that never got a
                        // response. The result file records one error and the form closes.
                        if (response == null || !response.IsSuccessStatusCode)
                        {
                            Loi_TXT = "Không nhận được phản hồi từ cổng BH";
                            ObsaVio.SaveLogger.SaveStringToTXT("Temp_XML", "KetQuaCheckIn.txt", "SoLoiCheckin:1" + "\r\n" + "Không lấy được Token...");
                            GuiVeMain("done", "CHECKIN");
                            Close();
                            return;
                        }

                        GuiVeMain("Response7" + max_time, "CHECKIN");
                        KQPhienLamViec plv = await response.Content.ReadAsAsync<KQPhienLamViec>();
                        string token = plv.APIKey.access_token;
                        string id_token = plv.APIKey.id_token;
                        // The card and officer fields, the credentials and both tokens travel in
                        // this query string. The card and officer fields also appear in the JSON
                        // body below, and all values are concatenated as they stand.
                        string DuLieuDauVao = "maThe=" + txt_ma_the.Text + "&hoTen=" + txt_ho_ten.Text + "&ngaySinh=" +
                                              txt_ngay_sinh.Text + "&username=" + username + "&password=" + password +
                                              "&hoTenCb=" + cbo_ho_ten_CB.Text + "&cccdCb=" + txt_CCCD_CB.Text +
                                              "&token=" + token + "&id_token=" + id_token;
                        ApiTheBHYT2024 Request_Body = new ApiTheBHYT2024(
                            txt_ma_the.Text, txt_ho_ten.Text, txt_ngay_sinh.Text,
                            cbo_ho_ten_CB.Text, txt_CCCD_CB.Text);

                        try
                        {
                            GuiVeMain("Lấy Token ID", "CHECKIN");
                            HttpResponseMessage Response_Body = null;
                            max_time = 10;
                            // Same retry pattern as the token: up to 10 posts, 1 s apart. An
                            // exception from PostAsJsonAsync jumps to the outer catch, which logs
                            // it and closes the form.
                            while (max_time > 0)
                            {
                                Response_Body = await client.PostAsJsonAsync("api/egw/KQNhanLichSuKCB2024?" + DuLieuDauVao, Request_Body);
                                if (Response_Body.IsSuccessStatusCode) break;
                                GuiVeMain("Lấy Token ID: " + max_time, "CHECKIN");
                                max_time--;
                                await Task.Delay(delayMilliseconds);
                            }

                            if (!Response_Body.IsSuccessStatusCode)
                            {
                                Loi_TXT = "Không nhận được phản hồi từ cổng BH";
                                ObsaVio.SaveLogger.SaveStringToTXT("Temp_XML", "KetQuaCheckIn.txt", "SoLoiCheckin:1 \r\n Không nhận được phản hồi từ cổng BH");
                                GuiVeMain("done", "CHECKIN");
                                Close();
                                return;
                            }

                            if (Response_Body.IsSuccessStatusCode)
                            {
                                GuiVeMain("Body2: " + max_time, "CHECKIN");
                                string json = await Response_Body.Content.ReadAsStringAsync();
                                KQLichSuKCB kqua = null;

                                // Parses the same json text up to 10 times, 1 s apart, and stops
                                // at the first result with a non-blank ghiChu. A reply without
                                // ghiChu therefore costs about 10 s and ends with the placeholder
                                // text.
                                max_time = 10;
                                while (max_time > 0)
                                {
                                   
                                    GuiVeMain("Body2: " + max_time, "CHECKIN");
                                    try
                                    {
                                        kqua = JsonConvert.DeserializeObject<KQLichSuKCB>(json);
                                        if (kqua != null && !string.IsNullOrWhiteSpace(kqua.ghiChu))
                                        {
                                            ketqua_ghichu = kqua.ghiChu;
                                            break; // Thành công → thoát
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        GuiVeMain("Lỗi JSON: " + ex.Message, "CHECKIN");
                                    }

                                    max_time--;
                                    await Task.Delay(delayMilliseconds);
                                }

                                if (string.IsNullOrWhiteSpace(ketqua_ghichu))
                                {
                                    ketqua_ghichu = "Không có kết quả sau nhiều lần thử.";
                                }
                                 

                                // maKetQua "101" is handled as a failed session and closes the
                                // form. Other codes run the three parsers in this order:
                                // KQ_thong_tin_the inserts the DS_THE_BHYT_CHECKIN row that
                                // KQ_lich_su_kcb later updates through cap_nhat_checkin. A null
                                // kqua throws here and ends in the logging catch.
                                if (kqua.maKetQua != "101")
                                {
                                    GuiVeMain("ketqua: " + kqua.maKetQua, "CHECKIN");
                                    // Appends the text GiaiThichMaThe returns for the result code.
                                    Loi_TXT = Loi_TXT + " Kết quả kiểm tra: " + GiaiThichMaThe(kqua.maKetQua);
                                    KQ_thong_tin_the(json);
                                    KQ_lich_su_kcb(json);
                                    KQ_lich_su_kiem_tra(json);
                                }
                                else
                                {
                                    Loi_TXT = "Lỗi kết nối lấy token: " + kqua.maKetQua + " - Kiem_Tra_T_Tin_The_BHYT";
                                    GuiVeMain("done", "CHECKIN");
                                    Close();
                                    return;
                                }
                            }
                            else
                            {
                                Loi_TXT = "Lỗi kết nối lấy Response_Body - Kiem_Tra_T_Tin_The_BHYT";
                                save_loi_phan_mem("Lỗi kết nối lấy Response_Body");
                                GuiVeMain("done", "CHECKIN");
                                Close();
                                return;
                            }
                        }
                        catch (Exception ex)
                        {
                            save_loi_phan_mem("Lỗi: Response_Body - " + ex.Message);
                            GuiVeMain("done", "CHECKIN");
                            Close();
                            return;
                        }
                    }
                }
            }
            GuiVeMain("Hoàn thành", "CHECKIN");
        }//Check_Thong_Tin_The


        /// <summary>
        /// Replaces the stored check for this MA_LK by deleting and then inserting, so one row per
        /// visit remains. It then adds one to today's counter. The insert must come before any
        /// cap_nhat_checkin call, because those only update this row. A failed insert is only
        /// logged, and the counter is raised anyway.
        /// </summary>
        public void luu_tt_the_bhyt()
        {
            // Lấy thời gian hiện tại dưới dạng chuỗi
            string formattedDate = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");

            // Tạo câu lệnh INSERT SQL
            string query = @"
    DELETE DS_THE_BHYT_CHECKIN WHERE MA_LK = @MA_LK
    INSERT INTO DS_THE_BHYT_CHECKIN 
    (MA_LK, mathe, hoten, namsinh, gioi, mandkbd, han_the_tu, han_the_den, ngay_tt, ngay_vv, ngay_rv, ngay_checkin, ketqua, CCCD_CB)
    VALUES (@MA_LK, @mathe, @hoten, @namsinh, @gioi, @mandkbd, @han_the_tu, @han_the_den, @ngay_tt, @ngay_vv, @ngay_rv, @ngay_checkin, @ketqua, @CCCD_CB)";

            // Kết nối và thực thi lệnh SQL
            using (SqlConnection conn = new SqlConnection(connectionString_130))
            {
                // The connection is opened outside the try, so a connection failure is thrown to
                // the caller rather than logged.
                conn.Open();
                try
                {
                    SqlCommand cmd = new SqlCommand(query, conn);
                    cmd.Parameters.AddWithValue("@MA_LK", txt_MA_LK.Text);
                    cmd.Parameters.AddWithValue("@mathe", txt_ma_the.Text);
                    cmd.Parameters.AddWithValue("@hoten", txt_ho_ten.Text);
                    cmd.Parameters.AddWithValue("@namsinh", txt_ngay_sinh.Text);
                    cmd.Parameters.AddWithValue("@gioi", txt_gioi_tinh.Text);
                    cmd.Parameters.AddWithValue("@mandkbd", txt_noi_kbd.Text);
                    cmd.Parameters.AddWithValue("@han_the_tu", txt_hantu.Text);
                    cmd.Parameters.AddWithValue("@han_the_den", txt_handen.Text);
                    cmd.Parameters.AddWithValue("@ngay_tt", ngay_tt);
                    cmd.Parameters.AddWithValue("@ngay_vv", txt_ngay_vv.Text);
                    cmd.Parameters.AddWithValue("@ngay_rv", txt_ngay_rv.Text);
                    // Stored as dd/MM/yyyy HH:mm:ss text, the format that the LIKE patterns in
                    // KiemTraCheckInTrongNgay match by day.
                    cmd.Parameters.AddWithValue("@ngay_checkin", formattedDate);
                    cmd.Parameters.AddWithValue("@ketqua", ketqua_ghichu);
                    cmd.Parameters.AddWithValue("@CCCD_CB", txt_CCCD_CB.Text);
                    // Thực thi truy vấn
                    cmd.ExecuteNonQuery();
                   
                }
                catch (Exception ex)
                {
                    save_loi_phan_mem("E48282237\r\n" + ex.Message+"\r\n SQL="+ query);
                }
             }

            // lay so luot checkin
            string today = DateTime.Now.ToString("yyyyMMdd");
            So_Luong_Da_Checkin ++;
            // The new count is written as quoted text. The row is matched by the same yyyyMMdd key
            // that Them_ngay_checkin creates, and when that row is missing, no row changes.
            string updateQuery = " UPDATE Log_Checkin_Theo_Ngay SET SoLuong = '"+ So_Luong_Da_Checkin.ToString() +"' WHERE Ngay = '"+today+"'";
            using (SqlConnection conn = new SqlConnection(connectionString_130))
            {
                using (SqlCommand cmd = new SqlCommand(updateQuery, conn))
                {
                    conn.Open();
                    try
                    {
                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        save_loi_phan_mem("E4102924/r/n" + ex.Message + "\r\n SQL=" + updateQuery);
                    }

                }
            }
        }
         
        /// <summary>
        /// Compares the card fields in the text boxes with the gateway's data. Each mismatch goes
        /// into txt_loi, into Loi_TXT or the local loi, and into a column of the stored row. The
        /// row is saved first so those column updates have a target. An exception at any point is
        /// swallowed by the empty catch, so the checks after it are skipped.
        /// </summary>
        public void KQ_thong_tin_the(string result)
        {
            GuiVeMain("Đọc thông tin thẻ", "CHECKIN");
            KQLichSuKCB kqua = JsonConvert.DeserializeObject<KQLichSuKCB>(result);
            if (kqua.maKetQua != "101")
            {
                try
                {
                    luu_tt_the_bhyt();
                    string loi = "";
                    // The error count restarts here, so errors counted earlier from a stored check
                    // are discarded.
                    so_loi = 0;
                    // The comparison runs only when both sides have a name. With an empty name,
                    // the gender, date and registration checks are skipped too.
                    if (txt_ho_ten.Text != null && txt_ho_ten.Text != "" && kqua != null && (kqua.hoTen ?? "") != "")
                    {
                        // Both names are uppercased and passed through HamDungChung.Bo_dau. A
                        // difference is reported only when the results still differ and the plain
                        // uppercased names differ as well. Leading or trailing spaces get their
                        // own message.
                        if (HamDungChung.Bo_dau(txt_ho_ten.Text.ToUpper()) != HamDungChung.Bo_dau(kqua.hoTen.ToUpper()))
                        {
                            if (txt_ho_ten.Text.ToUpper() != kqua.hoTen.ToUpper())
                            {
                                txt_loi.Text = loi;
                                if (txt_ho_ten.Text.StartsWith(" "))
                                {
                                    string noi_dung_loi = "Sai họ tên[" + txt_ho_ten.Text + "] họ tên chứa khoảng trắng ở đầu, Tên đúng: " + kqua.hoTen;
                                    loi = loi + "\r\n" + noi_dung_loi;
                                    so_loi++;
                                    Loi_TXT = Loi_TXT + "\r\n" + noi_dung_loi;
                                    cap_nhat_checkin("sai_hoten", noi_dung_loi);
                                }
                                else if (txt_ho_ten.Text.EndsWith(" "))
                                {
                                    string noi_dung_loi = "Sai họ tên [" + txt_ho_ten.Text + "]  họ tên chứa khoảng trắng ở cuối, Tên đúng: " + kqua.hoTen;
                                    loi = loi + "\r\n" + noi_dung_loi;
                                    so_loi++;
                                    Loi_TXT = Loi_TXT + "\r\n" + noi_dung_loi;
                                    cap_nhat_checkin("sai_hoten", noi_dung_loi);
                                }
                                else
                                {
                                    string noi_dung_loi = "Sai họ tên: " + txt_ho_ten.Text.ToUpper() + ", Tên đúng: " + kqua.hoTen.ToUpper();
                                    loi = loi + "\r\n" + noi_dung_loi;
                                    so_loi++;
                                    Loi_TXT = Loi_TXT + "\r\n" + noi_dung_loi;
                                    cap_nhat_checkin("sai_hoten", noi_dung_loi);
                                }
                            }
                        }
                        // The box holds "Nam" or "Nữ", set by Nap_bn, and must equal gioiTinh
                        // exactly.
                        if (txt_gioi_tinh.Text != kqua.gioiTinh)
                        {
                            loi = loi + "\r\n" + " Sai giới tính. ";
                            so_loi++;
                            txt_loi.Text = loi;
                            cap_nhat_checkin("sai_gioi", "Sai giới tính");
                        }
                        // A date counts as wrong only when it matches neither the current nor the
                        // new validity value. The end-date test below works the same way.
                        if (txt_hantu.Text != kqua.gtTheTu && txt_hantu.Text != kqua.gtTheTuMoi)
                        {
                            string noi_dung_loi = "Sai hạn thẻ (từ ngày): " + txt_hantu.Text;
                            loi = loi + "\r\n" + noi_dung_loi;
                            so_loi++;
                            txt_loi.Text = loi;
                            cap_nhat_checkin("sai_han_tu", noi_dung_loi);
                        }
                        if (txt_handen.Text != kqua.gtTheDen && txt_handen.Text != kqua.gtTheDenMoi)
                        {
                            string noi_dung_loi = "Sai hạn thẻ (đến ngày): " + txt_handen.Text;
                            loi = loi + "\r\n" + noi_dung_loi;
                            so_loi++;
                            txt_loi.Text = loi;
                            cap_nhat_checkin("sai_han_den", noi_dung_loi);
                        }
                        // Containment test: a registration code "12345" passes when the box holds
                        // "12345". A null maDKBDMoi passes the != "" test and makes IndexOf throw,
                        // which the empty catch swallows.
                        if (kqua.maDKBDMoi != "" && txt_noi_kbd.Text.IndexOf(kqua.maDKBDMoi) == -1)
                        {
                            string noi_dung_loi = "Sai nơi KCB ban đầu (XML = " + txt_noi_kbd.Text + " - maDKBDMoi = " + kqua.maDKBDMoi + ")";
                            loi = loi + "\r\n" + noi_dung_loi;
                            so_loi++;
                            txt_loi.Text = loi;
                            cap_nhat_checkin("sai_kcbbd", noi_dung_loi);
                        }

                        if (kqua.maDKBD != "" && txt_noi_kbd.Text.IndexOf(kqua.maDKBD) == -1)
                        {
                            string noi_dung_loi = "Sai nơi KCB ban đầu (XML = " + txt_noi_kbd.Text + " - maDKBD = " + kqua.maDKBD + ")";
                            loi = loi + "\r\n" + noi_dung_loi;
                            so_loi++;
                            txt_loi.Text = loi;
                            cap_nhat_checkin("sai_kcbbd", noi_dung_loi);
                        }

                        Loi_TXT = Loi_TXT + loi;
                        // For result code "000" the errors are only shown. For other codes the
                        // gateway's note is appended to Loi_TXT as well.
                        if (kqua.maKetQua == "000")
                        {
                            txt_loi.Text = loi;
                        }
                        else
                        {
                            Loi_TXT = Loi_TXT + ketqua_ghichu;
                        }

                        if (loi != "")
                        {
                            save_loi_phan_mem(txt_ho_ten.Text + "\r\n" + loi);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Lists the gateway's past checks in the check-history grid. Rows are appended without
        /// clearing the grid first.
        /// </summary>
        public void KQ_lich_su_kiem_tra(string result)
        {
            GuiVeMain("Đọc lịch sử kiểm tra", "CHECKIN");
            KQLichSuKCB kqua = JsonConvert.DeserializeObject<KQLichSuKCB>(result);
            GuiVeMain("Lich sử kiểm tra: " + kqua.maKetQua, "CHECKIN");
            if (kqua.maKetQua != "101")
            {
                // The entries are counted by replacing "userKT" with '*' and counting '*' from
                // index 1 onward. Any other '*' in the reply counts too.
                string data = result.Replace("userKT", "*");
                int len = data.Length;
                int count_no = 0;
                for (int idx = 1; idx <= len - 1; idx++)
                {
                    if (data[idx].ToString() == "*")
                    {
                        count_no++;
                    }
                }
                try
                {
                    // The loop runs through index count_no inclusive. With three entries, it
                    // reaches index 3 after adding three rows; the resulting
                    // ArgumentOutOfRangeException ends the loop in the empty catch, and those
                    // three rows stay. A thoiGianKT that does not match format_date ends it the
                    // same way.
                    for (int i = 0; i <= count_no; i++)
                    {
                        string userKT = kqua.dsLichSuKT2018[i].userKT;
                        string thoiGianKT = DateTime.ParseExact(kqua.dsLichSuKT2018[i].thoiGianKT, format_date, null).ToString("dd/MM/yyyy HH:mm");
                        string thongBao = kqua.dsLichSuKT2018[i].thongBao;
                        string maLoi = kqua.dsLichSuKT2018[i].maLoi;
                        String[] row = { userKT, thoiGianKT, thongBao, maLoi };
                        dataGridView_lich_su_kt.Rows.Add(row);
                        dataGridView_lich_su_kt.Rows[i].Height = 40;
                    }

                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Lists the gateway's treatment history and flags the periods that overlap the current
        /// visit. The grid is cleared first, and each flag is written to the stored row's trung
        /// column. Unparsable history dates skip that row with a message, and a null reply or null
        /// list returns early with a log entry.
        /// </summary>
        public void KQ_lich_su_kcb(string result)
        {
            GuiVeMain("Đọc lịch sử KCB", "CHECKIN");
            KQLichSuKCB kqua = JsonConvert.DeserializeObject<KQLichSuKCB>(result);

            if (kqua == null)
            {
                save_loi_phan_mem("KQ_lich_su_kcb: Không parse được JSON - MA_LK: " + txt_MA_LK.Text);
                return;
            }
            if (kqua.maKetQua == "101") return;

            string ngayvao_the = txt_ngay_vv.Text;
            string ngayra_the = txt_ngay_rv.Text;

            // Both dates default to now and are replaced only by successful parses. If the second
            // parse fails, the first keeps its parsed value while the discharge stays at now.
            DateTime ngayvao_the_date = DateTime.Now;
            DateTime ngayra_the_date = DateTime.Now;
            try
            {
                ngayvao_the_date = DateTime.ParseExact(ngayvao_the, "yyyyMMddHHmm", CultureInfo.InvariantCulture);
                ngayra_the_date = DateTime.ParseExact(ngayra_the, "yyyyMMddHHmm", CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                string d = "E48291040 - MA_LK: " + txt_MA_LK.Text + "Ngày ĐK: " + ngayvao_the + ", Ngày TT: " + ngayra_the + "\r\n" + ex.Message;
                ShowE(d + " - " + className);
                save_loi_phan_mem("E587505 - " + d);
            }

            // Kiểm tra nếu dsLichSuKCB2018 bị null hoặc rỗng  
            if (kqua.dsLichSuKCB2018 == null || kqua.dsLichSuKCB2018.Count == 0)
            {
                save_loi_phan_mem("KQ_lich_su_kcb: dsLichSuKCB2018 rỗng - MA_LK: " + txt_MA_LK.Text);
                return;
            }

            // Clear DataGridView trước khi thêm dữ liệu mới, tránh bị lặp  
            dataGridView_lichsu_kcb.Rows.Clear();
            dataGridView_lichsu_kcb.Refresh();

            // Kiểm tra DataGridView đã có cột chưa (tránh lỗi duplicate columns)  
            if (dataGridView_lichsu_kcb.Columns.Count == 0)
            {
                dataGridView_lichsu_kcb.Columns.Add("maHoSo", "Mã Hồ Sơ");
                dataGridView_lichsu_kcb.Columns.Add("maCSKCB", "Mã CSKCB");
                dataGridView_lichsu_kcb.Columns.Add("ngayVao", "Ngày Vào");
                dataGridView_lichsu_kcb.Columns.Add("ngayRa", "Ngày Ra");
                dataGridView_lichsu_kcb.Columns.Add("tenBenh", "Tên Bệnh");
                dataGridView_lichsu_kcb.Columns.Add("tinhTrang", "Tình Trạng");
                dataGridView_lichsu_kcb.Columns.Add("kqDieuTri", "KQ Điều Trị");
                dataGridView_lichsu_kcb.Columns.Add("lyDoVV", "Lý Do Vào Viện");
                dataGridView_lichsu_kcb.Columns.Add("TEMP1", "TEMP1");
                dataGridView_lichsu_kcb.Columns.Add("TEMP2", "TEMP2");
                dataGridView_lichsu_kcb.Columns.Add("TEMP3", "TEMP3");
                dataGridView_lichsu_kcb.Columns.Add("TEMP4", "TEMP4");
                dataGridView_lichsu_kcb.Columns.Add("TEMP5", "TEMP5");
            }

            // A null row or an unparsable date skips that entry, so it never reaches the grid.
            // Other exceptions inside an entry are logged, and the loop goes on.
            for (int i = 0; i < kqua.dsLichSuKCB2018.Count; i++)
            {
                try
                {
                    var row = kqua.dsLichSuKCB2018[i];
                    if (row == null)
                    {
                        save_loi_phan_mem($"KQ_lich_su_kcb: Bản ghi thứ {i} null - MA_LK: " + txt_MA_LK.Text);
                        continue;
                    }
                    string maHoSo = row.maHoSo ?? "";
                    string maCSKCB = row.maCSKCB ?? "";
                    string tenBenh = row.tenBenh ?? "";
                    string tinhTrang = row.tinhTrang ?? "";
                    string kqDieuTri = row.kqDieuTri ?? "";
                    string lyDoVV = row.lyDoVV ?? "";
                    string ngayVao_str = "", ngayRa_str = "";
                    DateTime ngayVao = DateTime.Now, ngayRa = DateTime.Now;

                    try
                    {
                        ngayVao = DateTime.ParseExact(row.ngayVao, "yyyyMMddHHmm", CultureInfo.InvariantCulture);
                        ngayRa = DateTime.ParseExact(row.ngayRa, "yyyyMMddHHmm", CultureInfo.InvariantCulture);
                        ngayVao_str = ngayVao.ToString("dd/MM/yyyy HH:mm");
                        ngayRa_str = ngayRa.ToString("dd/MM/yyyy HH:mm");
                    }
                    catch (Exception ex)
                    {
                        ShowE(row.ngayVao + "-" + row.ngayRa + "-" + ex.Message + " - E2012");
                        continue;
                    }

                    // Numeric codes become labels. Codes outside the listed ones are shown
                    // unchanged.
                    switch (tinhTrang)
                    {
                        case "1": tinhTrang = "Ra viện"; break;
                        case "2": tinhTrang = "Chuyển viện"; break;
                        case "3": tinhTrang = "Trốn viện"; break;
                        case "4": tinhTrang = "Xin ra viện"; break;
                    }
                    switch (kqDieuTri)
                    {
                        case "1": kqDieuTri = "Khỏi"; break;
                        case "2": kqDieuTri = "Đỡ"; break;
                        case "3": kqDieuTri = "Không thay đổi"; break;
                        case "4": kqDieuTri = "Nặng hơn"; break;
                        case "5": kqDieuTri = "Tử vong"; break;
                    }
                    switch (lyDoVV)
                    {
                        case "1": lyDoVV = "Đúng tuyến"; break;
                        case "2": lyDoVV = "Cấp cứu"; break;
                        case "3": lyDoVV = "Trái tuyến"; break;
                        case "4": lyDoVV = "Thông tuyến"; break;
                    }
                    String[] r = { maHoSo, maCSKCB, ngayVao_str, ngayRa_str, tenBenh, tinhTrang, kqDieuTri, lyDoVV, row.TEMP1, row.TEMP2, row.TEMP3, row.TEMP4, row.TEMP5 };
                    dataGridView_lichsu_kcb.Rows.Add(r);

                    // The two periods overlap when either one contains an endpoint of the other.
                    // For example, a history period 08:00–12:00 and the current visit 11:00–15:00
                    // on the same day match the second condition.
                    if ((ngayVao <= ngayvao_the_date && ngayvao_the_date <= ngayRa) ||
                        (ngayVao <= ngayra_the_date && ngayra_the_date <= ngayRa) ||
                        (ngayvao_the_date <= ngayVao && ngayVao <= ngayra_the_date) ||
                        (ngayvao_the_date <= ngayRa && ngayRa <= ngayra_the_date))
                    {
                        string trung1 = $"([{ngayvao_the_date:dd/MM/yyyy HH:mm}] - [{ngayra_the_date:dd/MM/yyyy HH:mm}]) Trùng đợt điều trị với {Lay_CSKCB(maCSKCB)} - {maCSKCB} ([{ngayVao_str}] - [{ngayRa_str}])";
                        // The match is flagged when it comes from another facility. At the same
                        // facility, it is flagged only when both its start and its end differ from
                        // the current visit, so the current visit is not flagged against itself.
                        // Each flagged match overwrites trung, and the last one is kept.
                        if (maCSKCB != ma_cs_kcb || (ngayVao != ngayvao_the_date && ngayra_the_date != ngayRa))
                        {
                            if (lbl_Phan_loai.Text != "THU_CONG")
                            {
                                Loi_TXT = Loi_TXT + "\r\n " + trung1;
                            }
                            cap_nhat_checkin("trung", $"[{ngayvao_the_date} - {ngayra_the_date}]{trung1}");
                        }
                    }
                }
                catch (Exception ex)
                {
                    save_loi_phan_mem("KQ_lich_su_kcb - E57242317" + ex.Message);
                }
            }
            // Blocks the UI thread for 100 ms, then Application.DoEvents processes the queued
            // window messages.
            System.Threading.Thread.Sleep(100);
            Application.DoEvents();
        }

        /// <summary>
        /// Runs the given SQL text through HamDungChung.ExecuteSqlCommand, using this form's
        /// connection and class name.
        /// </summary>
        public void cap_nhat_checkin(string code)
        {
            HamDungChung.ExecuteSqlCommand(connectionString_130, code, "Kiem_Tra_T_Tin_The_BH");
        }

        private void cap_nhat_checkin(string cot, string noi_dung)
        {
            // A column name cannot be a SQL parameter, so it is concatenated in; callers in this
            // form pass fixed names. The value and MA_LK are parameters. When luu_tt_the_bhyt has
            // not inserted the row, the update changes nothing.
            string sql = "UPDATE DS_THE_BHYT_CHECKIN SET " + cot + " = @noi_dung WHERE MA_LK = @MA_LK";
            using (SqlConnection conn = new SqlConnection(connectionString_130))
            {
                using (SqlCommand cmd = new SqlCommand(sql, conn))
                {
                    cmd.Parameters.AddWithValue("@noi_dung", noi_dung ?? "");
                    cmd.Parameters.AddWithValue("@MA_LK", txt_MA_LK.Text);
                    try
                    {
                        conn.Open();
                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        save_loi_phan_mem("cap_nhat_checkin\r\n" + ex.Message + "\r\n SQL=" + sql);
                    }
                }
            }
        }

        /// <summary>
        /// Loads the CCCD and password of the first account with the selected name. When no account
        /// matches, the boxes keep their values.
        /// </summary>
        private void cbo_ho_ten_CB_SelectedIndexChanged(object sender, EventArgs e)
        {
            using (SqlConnection Connection_130 = new SqlConnection(connectionString_130))
            {
                using (SqlCommand cmd = new SqlCommand("SELECT * FROM DM_TAI_KHOAN_BH WHERE HO_TEN = @HO_TEN", Connection_130))
                {
                    cmd.Parameters.AddWithValue("@HO_TEN", cbo_ho_ten_CB.Text);
                    Connection_130.Open();
                    try
                    {
                        SqlDataReader dr = cmd.ExecuteReader();
                        if (dr.Read())
                        {
                            txt_CCCD_CB.Text = dr["SO_CCCD"].ToString();
                            txt_password_CB.Text = dr["MAT_KHAU"].ToString();
                            cbo_ho_ten_CB.Text = dr["HO_TEN"].ToString();
                        }
                    }
                    catch (Exception)
                    {
                        Loi_TXT = "Không tìm thấy tài khoản Checkin: " + cbo_ho_ten_CB.Text;
                    }
                }
            }
        }

        private void lbl_my_ip_Click(object sender, EventArgs e)
        {
            lbl_my_ip.Text = GetPublicIP();
        }
        /// <summary>
        /// Pings with a 200 ms timeout. A null or unresolvable host throws inside Ping.Send, and
        /// that counts as offline.
        /// </summary>
        internal static bool CheckInternet(string host)
        {
            try
            {
                Ping ping = new Ping();
                PingReply reply = ping.Send(host, 200);
                return reply.Status == IPStatus.Success;
            }
            catch
            {
                return false;
            }
        }
        private void label1_Click(object sender, EventArgs e)
        {
            // Clicking the "Mã LK" label reruns the full fill-and-check flow by hand.
            Nap_bn();
        }

        /// <summary>
        /// Binds every officer name, sorted, to the combo, with HO_TEN as the value. The connection
        /// is opened before the try, so a connection failure is thrown to the caller, while query
        /// failures leave the list unchanged.
        /// </summary>
        private void btn_doi_tk_Click(object sender, EventArgs e)
        {
            SqlConnection Connection_130 = new SqlConnection(connectionString_130);         // Open connection
            Connection_130.Open();
            try
            {
                SqlCommand cmd = new SqlCommand("SELECT HO_TEN FROM DM_TAI_KHOAN_BH ORDER BY HO_TEN", Connection_130);
                SqlDataReader dr = cmd.ExecuteReader();
                DataTable dt = new DataTable();
                dt.Columns.Add("HO_TEN", typeof(string));
                dt.Load(dr);
                cbo_ho_ten_CB.ValueMember = "HO_TEN";
                cbo_ho_ten_CB.DataSource = dt;
            }
            catch (Exception)
            {

            }
           Connection_130.Close();
        }

        /// <summary>
        /// Manual check with the current text boxes: the result text is reset, the check is
        /// awaited, and in manual mode the result is shown on one line in txt_loi.
        /// </summary>
        private async void btn_checkin_Click(object sender, EventArgs e)
        {
            Loi_TXT = "Kết quả:";
            await CheckThongTinTheAsync();
            if (phan_loai == "THU_CONG") txt_loi.Text = Loi_TXT.Replace("\r\n", " ");
        }
        public void Doc_KetQuaCheckIn()
        {
            // Reads the file that Nap_bn and the failure paths write, relative to the working
            // directory, and shows its text or a not-found message.
            string path = "Temp_XML//KetQuaCheckIn.txt";
            if (File.Exists(path))
            {
                string fileContent = File.ReadAllText(path);
                ShowE(fileContent + " - KetQuaCheckIn");
            }
            else
            {
                ShowE(path + " - Không tìm thấy file.");
            }
        }

        /// <summary>
        /// Progress messages to the host as (text, kind). The flow sends "done" with kind "CHECKIN"
        /// before it closes the form.
        /// </summary>
        public event Action<string,string> BaoCaoTienDo;
        private void GuiVeMain(string dong,string PhanLoai)
        {
            BaoCaoTienDo?.Invoke(dong, PhanLoai);
        }
        /// <summary>
        /// A new SaveLogger is created on each call under the application base directory, named
        /// after the runtime type. It also sets className for later messages.
        /// </summary>
        public void save_loi_phan_mem(string log)
        {
            className = this.GetType().Name;
            SaveLogger saveLogger = new SaveLogger(AppDomain.CurrentDomain.BaseDirectory, className);
            saveLogger.SaveLoiPhanMem(log, this);
        }

        /// <summary>
        /// A message containing SqlClient's "Timeout expired" text closes the form without showing
        /// anything. Other messages are shown and logged together with the code in ma.
        /// </summary>
        public void Thong_bao(string noi_dung, string ma)

        {
            if (noi_dung.IndexOf("Timeout expired") != -1)
            {
                this.Close();
                return;
            }
            ShowE("Kiem_Tra_T_Tin_The_BH: " + noi_dung + " - " + ma);
            save_loi_phan_mem(ma + "\r\n Kiem_Tra_T_Tin_The_BH: " + noi_dung);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Designer layout: a fixed 1170×700 window that starts minimized. Several hidden controls
        /// still receive values from load_setting. Clicking lbl_Phan_loai is routed to
        /// lbl_my_ip_Click as well, which writes the public IP into lbl_my_ip.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Kiem_Tra_T_Tin_The_BH));
            this.label9 = new System.Windows.Forms.Label();
            this.txt_server_130 = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.txt_username_130 = new System.Windows.Forms.TextBox();
            this.txt_password_130 = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.cbo_phien_ban_his = new System.Windows.Forms.ComboBox();
            this.label18 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.txt_username_gdbh = new System.Windows.Forms.TextBox();
            this.txt_password_gdbh = new System.Windows.Forms.TextBox();
            this.label17 = new System.Windows.Forms.Label();
            this.cbo_data_130 = new System.Windows.Forms.ComboBox();
            this.label23 = new System.Windows.Forms.Label();
            this.cbo_data_his = new System.Windows.Forms.ComboBox();
            this.txt_server_his = new System.Windows.Forms.TextBox();
            this.label29 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.txt_username_his = new System.Windows.Forms.TextBox();
            this.txt_password_his = new System.Windows.Forms.TextBox();
            this.label42 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txt_ngay_vv = new System.Windows.Forms.TextBox();
            this.txt_handen = new System.Windows.Forms.TextBox();
            this.txt_noi_kbd = new System.Windows.Forms.TextBox();
            this.txt_MA_DOITUONG_KCB = new System.Windows.Forms.TextBox();
            this.txt_hantu = new System.Windows.Forms.TextBox();
            this.txt_ma_the = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.txt_gioi_tinh = new System.Windows.Forms.TextBox();
            this.txt_ngay_sinh = new System.Windows.Forms.TextBox();
            this.txt_ho_ten = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txt_SO_CCCD_BN = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txt_MA_LK = new System.Windows.Forms.TextBox();
            this.label20 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.dataGridView_lich_su_kt = new System.Windows.Forms.DataGridView();
            this.userKT = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.thoiGianKT = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.thongBao = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.maLoi = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.txt_loi = new System.Windows.Forms.TextBox();
            this.dataGridView_lichsu_kcb = new System.Windows.Forms.DataGridView();
            this.maHoSo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.maCSKCB = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ngayVao = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ngayRa = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tenBenh = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tinhTrang = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.kqDieuTri = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lyDoVV = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TEMP1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TEMP2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TEMP3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TEMP4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TEMP5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.RichTextBox_ketqua = new System.Windows.Forms.RichTextBox();
            this.lbl_pass = new System.Windows.Forms.Label();
            this.txt_request_url = new System.Windows.Forms.TextBox();
            this.txt_CCCD_CB = new System.Windows.Forms.TextBox();
            this.label24 = new System.Windows.Forms.Label();
            this.lbl_user = new System.Windows.Forms.Label();
            this.txt_password_CB = new System.Windows.Forms.TextBox();
            this.label25 = new System.Windows.Forms.Label();
            this.label26 = new System.Windows.Forms.Label();
            this.label27 = new System.Windows.Forms.Label();
            this.label28 = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.txt_user_BV = new System.Windows.Forms.TextBox();
            this.txt_password_BV = new System.Windows.Forms.TextBox();
            this.label22 = new System.Windows.Forms.Label();
            this.btn_checkin = new System.Windows.Forms.Button();
            this.btn_doi_tk = new System.Windows.Forms.Button();
            this.cbo_ho_ten_CB = new System.Windows.Forms.ComboBox();
            this.lbl_my_ip = new System.Windows.Forms.Label();
            this.txt_ngay_rv = new System.Windows.Forms.TextBox();
            this.label30 = new System.Windows.Forms.Label();
            this.lbl_Phan_loai = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_lich_su_kt)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_lichsu_kcb)).BeginInit();
            this.SuspendLayout();
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(568, 628);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(81, 13);
            this.label9.TabIndex = 192;
            this.label9.Text = "Tên dữ liệu 130";
            this.label9.Visible = false;
            // 
            // txt_server_130
            // 
            this.txt_server_130.Location = new System.Drawing.Point(83, 624);
            this.txt_server_130.Name = "txt_server_130";
            this.txt_server_130.Size = new System.Drawing.Size(150, 20);
            this.txt_server_130.TabIndex = 186;
            this.txt_server_130.Visible = false;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(254, 627);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(55, 13);
            this.label13.TabIndex = 190;
            this.label13.Text = "Username";
            this.label13.Visible = false;
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(395, 627);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(53, 13);
            this.label14.TabIndex = 189;
            this.label14.Text = "Password";
            this.label14.Visible = false;
            // 
            // txt_username_130
            // 
            this.txt_username_130.Location = new System.Drawing.Point(312, 624);
            this.txt_username_130.Name = "txt_username_130";
            this.txt_username_130.Size = new System.Drawing.Size(68, 20);
            this.txt_username_130.TabIndex = 187;
            this.txt_username_130.Visible = false;
            // 
            // txt_password_130
            // 
            this.txt_password_130.Location = new System.Drawing.Point(449, 624);
            this.txt_password_130.Name = "txt_password_130";
            this.txt_password_130.PasswordChar = '*';
            this.txt_password_130.Size = new System.Drawing.Size(106, 20);
            this.txt_password_130.TabIndex = 188;
            this.txt_password_130.Visible = false;
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(8, 632);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(69, 13);
            this.label15.TabIndex = 191;
            this.label15.Text = "Máy chủ 130";
            this.label15.Visible = false;
            // 
            // cbo_phien_ban_his
            // 
            this.cbo_phien_ban_his.FormattingEnabled = true;
            this.cbo_phien_ban_his.Items.AddRange(new object[] {
            "3.0",
            "6.0",
            "Khác"});
            this.cbo_phien_ban_his.Location = new System.Drawing.Point(854, 596);
            this.cbo_phien_ban_his.Name = "cbo_phien_ban_his";
            this.cbo_phien_ban_his.Size = new System.Drawing.Size(56, 21);
            this.cbo_phien_ban_his.TabIndex = 185;
            this.cbo_phien_ban_his.Visible = false;
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(980, 596);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(55, 13);
            this.label18.TabIndex = 178;
            this.label18.Text = "Username";
            this.label18.Visible = false;
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(982, 632);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(53, 13);
            this.label16.TabIndex = 176;
            this.label16.Text = "Password";
            this.label16.Visible = false;
            // 
            // txt_username_gdbh
            // 
            this.txt_username_gdbh.Location = new System.Drawing.Point(1036, 593);
            this.txt_username_gdbh.Name = "txt_username_gdbh";
            this.txt_username_gdbh.Size = new System.Drawing.Size(68, 20);
            this.txt_username_gdbh.TabIndex = 171;
            this.txt_username_gdbh.Visible = false;
            // 
            // txt_password_gdbh
            // 
            this.txt_password_gdbh.Location = new System.Drawing.Point(1036, 629);
            this.txt_password_gdbh.Name = "txt_password_gdbh";
            this.txt_password_gdbh.PasswordChar = '*';
            this.txt_password_gdbh.Size = new System.Drawing.Size(106, 20);
            this.txt_password_gdbh.TabIndex = 173;
            this.txt_password_gdbh.Visible = false;
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(8, 604);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(72, 13);
            this.label17.TabIndex = 181;
            this.label17.Text = "Máy chủ HIS:";
            this.label17.Visible = false;
            // 
            // cbo_data_130
            // 
            this.cbo_data_130.FormattingEnabled = true;
            this.cbo_data_130.Location = new System.Drawing.Point(651, 624);
            this.cbo_data_130.Name = "cbo_data_130";
            this.cbo_data_130.Size = new System.Drawing.Size(170, 21);
            this.cbo_data_130.TabIndex = 184;
            this.cbo_data_130.Visible = false;
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(568, 600);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(81, 13);
            this.label23.TabIndex = 182;
            this.label23.Text = "Tên dữ liệu HIS";
            this.label23.Visible = false;
            // 
            // cbo_data_his
            // 
            this.cbo_data_his.FormattingEnabled = true;
            this.cbo_data_his.Location = new System.Drawing.Point(651, 596);
            this.cbo_data_his.Name = "cbo_data_his";
            this.cbo_data_his.Size = new System.Drawing.Size(170, 21);
            this.cbo_data_his.TabIndex = 165;
            this.cbo_data_his.Visible = false;
            // 
            // txt_server_his
            // 
            this.txt_server_his.Location = new System.Drawing.Point(83, 596);
            this.txt_server_his.Name = "txt_server_his";
            this.txt_server_his.Size = new System.Drawing.Size(150, 20);
            this.txt_server_his.TabIndex = 168;
            this.txt_server_his.Visible = false;
            // 
            // label29
            // 
            this.label29.AutoSize = true;
            this.label29.Location = new System.Drawing.Point(254, 599);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(55, 13);
            this.label29.TabIndex = 177;
            this.label29.Text = "Username";
            this.label29.Visible = false;
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(395, 599);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(53, 13);
            this.label19.TabIndex = 175;
            this.label19.Text = "Password";
            this.label19.Visible = false;
            // 
            // txt_username_his
            // 
            this.txt_username_his.Location = new System.Drawing.Point(312, 596);
            this.txt_username_his.Name = "txt_username_his";
            this.txt_username_his.Size = new System.Drawing.Size(68, 20);
            this.txt_username_his.TabIndex = 172;
            this.txt_username_his.Visible = false;
            // 
            // txt_password_his
            // 
            this.txt_password_his.Location = new System.Drawing.Point(449, 596);
            this.txt_password_his.Name = "txt_password_his";
            this.txt_password_his.PasswordChar = '*';
            this.txt_password_his.Size = new System.Drawing.Size(106, 20);
            this.txt_password_his.TabIndex = 174;
            this.txt_password_his.Visible = false;
            // 
            // label42
            // 
            this.label42.AutoSize = true;
            this.label42.Location = new System.Drawing.Point(827, 599);
            this.label42.Name = "label42";
            this.label42.Size = new System.Drawing.Size(25, 13);
            this.label42.TabIndex = 183;
            this.label42.Text = "HIS";
            this.label42.Visible = false;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(936, 11);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(53, 13);
            this.label12.TabIndex = 152;
            this.label12.Text = "Ngày vào";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(629, 12);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(55, 13);
            this.label4.TabIndex = 153;
            this.label4.Text = "Mã ĐKBĐ";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(864, 12);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(70, 13);
            this.label11.TabIndex = 155;
            this.label11.Text = "Mã đối tượng";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(776, 12);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(85, 13);
            this.label8.TabIndex = 156;
            this.label8.Text = "Hạn thẻ BH đến";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(693, 12);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(75, 13);
            this.label7.TabIndex = 157;
            this.label7.Text = "Hạn thẻ BH từ";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(519, 12);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(72, 13);
            this.label2.TabIndex = 158;
            this.label2.Text = "Mã thẻ BHYT";
            // 
            // txt_ngay_vv
            // 
            this.txt_ngay_vv.Location = new System.Drawing.Point(938, 28);
            this.txt_ngay_vv.Name = "txt_ngay_vv";
            this.txt_ngay_vv.Size = new System.Drawing.Size(100, 20);
            this.txt_ngay_vv.TabIndex = 142;
            // 
            // txt_handen
            // 
            this.txt_handen.Location = new System.Drawing.Point(780, 28);
            this.txt_handen.Name = "txt_handen";
            this.txt_handen.Size = new System.Drawing.Size(78, 20);
            this.txt_handen.TabIndex = 143;
            // 
            // txt_noi_kbd
            // 
            this.txt_noi_kbd.Location = new System.Drawing.Point(630, 28);
            this.txt_noi_kbd.Name = "txt_noi_kbd";
            this.txt_noi_kbd.Size = new System.Drawing.Size(60, 20);
            this.txt_noi_kbd.TabIndex = 144;
            // 
            // txt_MA_DOITUONG_KCB
            // 
            this.txt_MA_DOITUONG_KCB.Location = new System.Drawing.Point(864, 28);
            this.txt_MA_DOITUONG_KCB.Name = "txt_MA_DOITUONG_KCB";
            this.txt_MA_DOITUONG_KCB.Size = new System.Drawing.Size(70, 20);
            this.txt_MA_DOITUONG_KCB.TabIndex = 147;
            // 
            // txt_hantu
            // 
            this.txt_hantu.Location = new System.Drawing.Point(695, 28);
            this.txt_hantu.Name = "txt_hantu";
            this.txt_hantu.Size = new System.Drawing.Size(80, 20);
            this.txt_hantu.TabIndex = 145;
            // 
            // txt_ma_the
            // 
            this.txt_ma_the.Location = new System.Drawing.Point(519, 28);
            this.txt_ma_the.Name = "txt_ma_the";
            this.txt_ma_the.Size = new System.Drawing.Size(105, 20);
            this.txt_ma_the.TabIndex = 146;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(467, 12);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(47, 13);
            this.label10.TabIndex = 162;
            this.label10.Text = "Giới tính";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(363, 12);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(54, 13);
            this.label6.TabIndex = 160;
            this.label6.Text = "Ngày sinh";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(91, 12);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(39, 13);
            this.label3.TabIndex = 159;
            this.label3.Text = "Họ tên";
            // 
            // txt_gioi_tinh
            // 
            this.txt_gioi_tinh.Location = new System.Drawing.Point(467, 28);
            this.txt_gioi_tinh.Name = "txt_gioi_tinh";
            this.txt_gioi_tinh.Size = new System.Drawing.Size(47, 20);
            this.txt_gioi_tinh.TabIndex = 149;
            // 
            // txt_ngay_sinh
            // 
            this.txt_ngay_sinh.Location = new System.Drawing.Point(363, 28);
            this.txt_ngay_sinh.Name = "txt_ngay_sinh";
            this.txt_ngay_sinh.Size = new System.Drawing.Size(100, 20);
            this.txt_ngay_sinh.TabIndex = 150;
            // 
            // txt_ho_ten
            // 
            this.txt_ho_ten.Location = new System.Drawing.Point(91, 28);
            this.txt_ho_ten.Name = "txt_ho_ten";
            this.txt_ho_ten.Size = new System.Drawing.Size(161, 20);
            this.txt_ho_ten.TabIndex = 151;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(259, 12);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(52, 13);
            this.label5.TabIndex = 161;
            this.label5.Text = "Số CCCD";
            // 
            // txt_SO_CCCD_BN
            // 
            this.txt_SO_CCCD_BN.Location = new System.Drawing.Point(259, 28);
            this.txt_SO_CCCD_BN.Name = "txt_SO_CCCD_BN";
            this.txt_SO_CCCD_BN.Size = new System.Drawing.Size(98, 20);
            this.txt_SO_CCCD_BN.TabIndex = 148;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(4, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(38, 13);
            this.label1.TabIndex = 154;
            this.label1.Text = "Mã LK";
            this.label1.Click += new System.EventHandler(this.label1_Click);
            // 
            // txt_MA_LK
            // 
            this.txt_MA_LK.Location = new System.Drawing.Point(4, 28);
            this.txt_MA_LK.Name = "txt_MA_LK";
            this.txt_MA_LK.Size = new System.Drawing.Size(82, 20);
            this.txt_MA_LK.TabIndex = 141;
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label20.Location = new System.Drawing.Point(783, 91);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(42, 13);
            this.label20.TabIndex = 195;
            this.label20.Text = "Họ tên:";
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(87, 190);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(1055, 20);
            this.textBox1.TabIndex = 193;
            // 
            // dataGridView_lich_su_kt
            // 
            this.dataGridView_lich_su_kt.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView_lich_su_kt.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.userKT,
            this.thoiGianKT,
            this.thongBao,
            this.maLoi});
            this.dataGridView_lich_su_kt.Location = new System.Drawing.Point(7, 442);
            this.dataGridView_lich_su_kt.Name = "dataGridView_lich_su_kt";
            this.dataGridView_lich_su_kt.ReadOnly = true;
            this.dataGridView_lich_su_kt.Size = new System.Drawing.Size(1136, 215);
            this.dataGridView_lich_su_kt.TabIndex = 199;
            // 
            // userKT
            // 
            this.userKT.DataPropertyName = "userKT";
            this.userKT.HeaderText = "User_kiểm_tra";
            this.userKT.MinimumWidth = 82;
            this.userKT.Name = "userKT";
            this.userKT.ReadOnly = true;
            this.userKT.Width = 82;
            // 
            // thoiGianKT
            // 
            this.thoiGianKT.DataPropertyName = "thoiGianKT";
            this.thoiGianKT.HeaderText = "Ngày";
            this.thoiGianKT.MinimumWidth = 100;
            this.thoiGianKT.Name = "thoiGianKT";
            this.thoiGianKT.ReadOnly = true;
            // 
            // thongBao
            // 
            this.thongBao.DataPropertyName = "thongBao";
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.thongBao.DefaultCellStyle = dataGridViewCellStyle1;
            this.thongBao.HeaderText = "Kết quả";
            this.thongBao.MinimumWidth = 900;
            this.thongBao.Name = "thongBao";
            this.thongBao.ReadOnly = true;
            this.thongBao.Width = 900;
            // 
            // maLoi
            // 
            this.maLoi.DataPropertyName = "maLoi";
            this.maLoi.HeaderText = "Mã lỗi";
            this.maLoi.MinimumWidth = 80;
            this.maLoi.Name = "maLoi";
            this.maLoi.ReadOnly = true;
            // 
            // txt_loi
            // 
            this.txt_loi.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.txt_loi.ForeColor = System.Drawing.Color.Red;
            this.txt_loi.Location = new System.Drawing.Point(106, 54);
            this.txt_loi.Name = "txt_loi";
            this.txt_loi.ReadOnly = true;
            this.txt_loi.Size = new System.Drawing.Size(1039, 22);
            this.txt_loi.TabIndex = 196;
            // 
            // dataGridView_lichsu_kcb
            // 
            this.dataGridView_lichsu_kcb.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView_lichsu_kcb.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.maHoSo,
            this.maCSKCB,
            this.ngayVao,
            this.ngayRa,
            this.tenBenh,
            this.tinhTrang,
            this.kqDieuTri,
            this.lyDoVV,
            this.TEMP1,
            this.TEMP2,
            this.TEMP3,
            this.TEMP4,
            this.TEMP5});
            this.dataGridView_lichsu_kcb.Location = new System.Drawing.Point(8, 214);
            this.dataGridView_lichsu_kcb.Name = "dataGridView_lichsu_kcb";
            this.dataGridView_lichsu_kcb.ReadOnly = true;
            this.dataGridView_lichsu_kcb.Size = new System.Drawing.Size(1134, 202);
            this.dataGridView_lichsu_kcb.TabIndex = 198;
            // 
            // maHoSo
            // 
            this.maHoSo.HeaderText = "Mã_hồ_sơ";
            this.maHoSo.Name = "maHoSo";
            this.maHoSo.ReadOnly = true;
            this.maHoSo.Width = 65;
            // 
            // maCSKCB
            // 
            this.maCSKCB.HeaderText = "Mã_CSKCB";
            this.maCSKCB.MinimumWidth = 70;
            this.maCSKCB.Name = "maCSKCB";
            this.maCSKCB.ReadOnly = true;
            this.maCSKCB.Width = 70;
            // 
            // ngayVao
            // 
            this.ngayVao.HeaderText = "Ngày vào";
            this.ngayVao.MinimumWidth = 100;
            this.ngayVao.Name = "ngayVao";
            this.ngayVao.ReadOnly = true;
            // 
            // ngayRa
            // 
            this.ngayRa.HeaderText = "Ngày ra";
            this.ngayRa.Name = "ngayRa";
            this.ngayRa.ReadOnly = true;
            // 
            // tenBenh
            // 
            this.tenBenh.HeaderText = "Tên bệnh";
            this.tenBenh.Name = "tenBenh";
            this.tenBenh.ReadOnly = true;
            // 
            // tinhTrang
            // 
            this.tinhTrang.HeaderText = "Tình trạng";
            this.tinhTrang.Name = "tinhTrang";
            this.tinhTrang.ReadOnly = true;
            // 
            // kqDieuTri
            // 
            this.kqDieuTri.HeaderText = "Kết quả điều trị";
            this.kqDieuTri.Name = "kqDieuTri";
            this.kqDieuTri.ReadOnly = true;
            // 
            // lyDoVV
            // 
            this.lyDoVV.HeaderText = "Lý do vào viện";
            this.lyDoVV.Name = "lyDoVV";
            this.lyDoVV.ReadOnly = true;
            // 
            // TEMP1
            // 
            this.TEMP1.HeaderText = "TEMP1";
            this.TEMP1.Name = "TEMP1";
            this.TEMP1.ReadOnly = true;
            // 
            // TEMP2
            // 
            this.TEMP2.HeaderText = "TEMP2";
            this.TEMP2.Name = "TEMP2";
            this.TEMP2.ReadOnly = true;
            // 
            // TEMP3
            // 
            this.TEMP3.HeaderText = "TEMP3";
            this.TEMP3.Name = "TEMP3";
            this.TEMP3.ReadOnly = true;
            // 
            // TEMP4
            // 
            this.TEMP4.HeaderText = "TEMP4";
            this.TEMP4.Name = "TEMP4";
            this.TEMP4.ReadOnly = true;
            // 
            // TEMP5
            // 
            this.TEMP5.HeaderText = "TEMP5";
            this.TEMP5.Name = "TEMP5";
            this.TEMP5.ReadOnly = true;
            // 
            // RichTextBox_ketqua
            // 
            this.RichTextBox_ketqua.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.RichTextBox_ketqua.Location = new System.Drawing.Point(6, 128);
            this.RichTextBox_ketqua.Name = "RichTextBox_ketqua";
            this.RichTextBox_ketqua.ReadOnly = true;
            this.RichTextBox_ketqua.Size = new System.Drawing.Size(1139, 50);
            this.RichTextBox_ketqua.TabIndex = 197;
            this.RichTextBox_ketqua.Text = "";
            // 
            // lbl_pass
            // 
            this.lbl_pass.AutoSize = true;
            this.lbl_pass.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lbl_pass.Location = new System.Drawing.Point(650, 91);
            this.lbl_pass.Name = "lbl_pass";
            this.lbl_pass.Size = new System.Drawing.Size(53, 13);
            this.lbl_pass.TabIndex = 214;
            this.lbl_pass.Text = "Password";
            // 
            // txt_request_url
            // 
            this.txt_request_url.Location = new System.Drawing.Point(36, 87);
            this.txt_request_url.Name = "txt_request_url";
            this.txt_request_url.Size = new System.Drawing.Size(210, 20);
            this.txt_request_url.TabIndex = 204;
            this.txt_request_url.Text = "api/egw/KQNhanLichSuKCB2024?";
            // 
            // txt_CCCD_CB
            // 
            this.txt_CCCD_CB.AcceptsReturn = true;
            this.txt_CCCD_CB.Location = new System.Drawing.Point(549, 88);
            this.txt_CCCD_CB.Name = "txt_CCCD_CB";
            this.txt_CCCD_CB.Size = new System.Drawing.Size(96, 20);
            this.txt_CCCD_CB.TabIndex = 205;
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label24.Location = new System.Drawing.Point(8, 90);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(29, 13);
            this.label24.TabIndex = 215;
            this.label24.Text = "URL";
            // 
            // lbl_user
            // 
            this.lbl_user.AutoSize = true;
            this.lbl_user.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lbl_user.Location = new System.Drawing.Point(498, 92);
            this.lbl_user.Name = "lbl_user";
            this.lbl_user.Size = new System.Drawing.Size(52, 13);
            this.lbl_user.TabIndex = 216;
            this.lbl_user.Text = "Số CCCD";
            // 
            // txt_password_CB
            // 
            this.txt_password_CB.Location = new System.Drawing.Point(703, 88);
            this.txt_password_CB.Name = "txt_password_CB";
            this.txt_password_CB.PasswordChar = '*';
            this.txt_password_CB.Size = new System.Drawing.Size(70, 20);
            this.txt_password_CB.TabIndex = 206;
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.label25.ForeColor = System.Drawing.Color.Blue;
            this.label25.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label25.Location = new System.Drawing.Point(5, 426);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(97, 13);
            this.label25.TabIndex = 210;
            this.label25.Text = "Lịch sử kiểm tra";
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.label26.ForeColor = System.Drawing.Color.Blue;
            this.label26.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label26.Location = new System.Drawing.Point(5, 193);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(76, 13);
            this.label26.TabIndex = 209;
            this.label26.Text = "Lịch sử KCB";
            // 
            // label27
            // 
            this.label27.AutoSize = true;
            this.label27.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.label27.ForeColor = System.Drawing.Color.Blue;
            this.label27.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label27.Location = new System.Drawing.Point(5, 110);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(83, 13);
            this.label27.TabIndex = 208;
            this.label27.Text = "Thông tin thẻ";
            // 
            // label28
            // 
            this.label28.AutoSize = true;
            this.label28.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.label28.ForeColor = System.Drawing.Color.Red;
            this.label28.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label28.Location = new System.Drawing.Point(5, 58);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(100, 13);
            this.label28.TabIndex = 207;
            this.label28.Text = "Lỗi thông tin thẻ";
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label21.Location = new System.Drawing.Point(251, 92);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(29, 13);
            this.label21.TabIndex = 216;
            this.label21.Text = "User";
            // 
            // txt_user_BV
            // 
            this.txt_user_BV.Location = new System.Drawing.Point(286, 88);
            this.txt_user_BV.Name = "txt_user_BV";
            this.txt_user_BV.Size = new System.Drawing.Size(64, 20);
            this.txt_user_BV.TabIndex = 205;
            // 
            // txt_password_BV
            // 
            this.txt_password_BV.Location = new System.Drawing.Point(410, 88);
            this.txt_password_BV.Name = "txt_password_BV";
            this.txt_password_BV.PasswordChar = '*';
            this.txt_password_BV.Size = new System.Drawing.Size(81, 20);
            this.txt_password_BV.TabIndex = 206;
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label22.Location = new System.Drawing.Point(354, 91);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(53, 13);
            this.label22.TabIndex = 214;
            this.label22.Text = "Password";
            // 
            // btn_checkin
            // 
            this.btn_checkin.Location = new System.Drawing.Point(1067, 86);
            this.btn_checkin.Name = "btn_checkin";
            this.btn_checkin.Size = new System.Drawing.Size(75, 23);
            this.btn_checkin.TabIndex = 217;
            this.btn_checkin.Text = "CHECKIN";
            this.btn_checkin.UseVisualStyleBackColor = true;
            this.btn_checkin.Click += new System.EventHandler(this.btn_checkin_Click);
            // 
            // btn_doi_tk
            // 
            this.btn_doi_tk.Location = new System.Drawing.Point(981, 86);
            this.btn_doi_tk.Name = "btn_doi_tk";
            this.btn_doi_tk.Size = new System.Drawing.Size(79, 23);
            this.btn_doi_tk.TabIndex = 217;
            this.btn_doi_tk.Text = "Đổi tài khoản";
            this.btn_doi_tk.UseVisualStyleBackColor = true;
            this.btn_doi_tk.Click += new System.EventHandler(this.btn_doi_tk_Click);
            // 
            // cbo_ho_ten_CB
            // 
            this.cbo_ho_ten_CB.FormattingEnabled = true;
            this.cbo_ho_ten_CB.Location = new System.Drawing.Point(824, 87);
            this.cbo_ho_ten_CB.Name = "cbo_ho_ten_CB";
            this.cbo_ho_ten_CB.Size = new System.Drawing.Size(151, 21);
            this.cbo_ho_ten_CB.TabIndex = 218;
            this.cbo_ho_ten_CB.SelectedIndexChanged += new System.EventHandler(this.cbo_ho_ten_CB_SelectedIndexChanged);
            // 
            // lbl_my_ip
            // 
            this.lbl_my_ip.AutoSize = true;
            this.lbl_my_ip.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lbl_my_ip.Location = new System.Drawing.Point(982, 112);
            this.lbl_my_ip.Name = "lbl_my_ip";
            this.lbl_my_ip.Size = new System.Drawing.Size(17, 13);
            this.lbl_my_ip.TabIndex = 195;
            this.lbl_my_ip.Text = "IP";
            this.lbl_my_ip.Click += new System.EventHandler(this.lbl_my_ip_Click);
            // 
            // txt_ngay_rv
            // 
            this.txt_ngay_rv.Location = new System.Drawing.Point(1044, 28);
            this.txt_ngay_rv.Name = "txt_ngay_rv";
            this.txt_ngay_rv.Size = new System.Drawing.Size(100, 20);
            this.txt_ngay_rv.TabIndex = 142;
            // 
            // label30
            // 
            this.label30.AutoSize = true;
            this.label30.Location = new System.Drawing.Point(1042, 11);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(44, 13);
            this.label30.TabIndex = 152;
            this.label30.Text = "Ngày ra";
            // 
            // lbl_Phan_loai
            // 
            this.lbl_Phan_loai.AutoSize = true;
            this.lbl_Phan_loai.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lbl_Phan_loai.Location = new System.Drawing.Point(783, 112);
            this.lbl_Phan_loai.Name = "lbl_Phan_loai";
            this.lbl_Phan_loai.Size = new System.Drawing.Size(17, 13);
            this.lbl_Phan_loai.TabIndex = 195;
            this.lbl_Phan_loai.Text = "IP";
            this.lbl_Phan_loai.Click += new System.EventHandler(this.lbl_my_ip_Click);
            // 
            // Kiem_Tra_T_Tin_The_BH
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1154, 661);
            this.Controls.Add(this.cbo_ho_ten_CB);
            this.Controls.Add(this.btn_doi_tk);
            this.Controls.Add(this.btn_checkin);
            this.Controls.Add(this.lbl_Phan_loai);
            this.Controls.Add(this.lbl_my_ip);
            this.Controls.Add(this.label20);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.dataGridView_lich_su_kt);
            this.Controls.Add(this.txt_loi);
            this.Controls.Add(this.dataGridView_lichsu_kcb);
            this.Controls.Add(this.RichTextBox_ketqua);
            this.Controls.Add(this.label22);
            this.Controls.Add(this.lbl_pass);
            this.Controls.Add(this.txt_request_url);
            this.Controls.Add(this.txt_user_BV);
            this.Controls.Add(this.txt_CCCD_CB);
            this.Controls.Add(this.label24);
            this.Controls.Add(this.label21);
            this.Controls.Add(this.txt_password_BV);
            this.Controls.Add(this.lbl_user);
            this.Controls.Add(this.txt_password_CB);
            this.Controls.Add(this.label25);
            this.Controls.Add(this.label26);
            this.Controls.Add(this.label27);
            this.Controls.Add(this.label28);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.txt_server_130);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.txt_username_130);
            this.Controls.Add(this.txt_password_130);
            this.Controls.Add(this.label15);
            this.Controls.Add(this.cbo_phien_ban_his);
            this.Controls.Add(this.label18);
            this.Controls.Add(this.label16);
            this.Controls.Add(this.txt_username_gdbh);
            this.Controls.Add(this.txt_password_gdbh);
            this.Controls.Add(this.label17);
            this.Controls.Add(this.cbo_data_130);
            this.Controls.Add(this.label23);
            this.Controls.Add(this.cbo_data_his);
            this.Controls.Add(this.txt_server_his);
            this.Controls.Add(this.label29);
            this.Controls.Add(this.label19);
            this.Controls.Add(this.txt_username_his);
            this.Controls.Add(this.txt_password_his);
            this.Controls.Add(this.label42);
            this.Controls.Add(this.label30);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txt_ngay_rv);
            this.Controls.Add(this.txt_ngay_vv);
            this.Controls.Add(this.txt_handen);
            this.Controls.Add(this.txt_noi_kbd);
            this.Controls.Add(this.txt_MA_DOITUONG_KCB);
            this.Controls.Add(this.txt_hantu);
            this.Controls.Add(this.txt_ma_the);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txt_gioi_tinh);
            this.Controls.Add(this.txt_ngay_sinh);
            this.Controls.Add(this.txt_ho_ten);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.txt_SO_CCCD_BN);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txt_MA_LK);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(1170, 700);
            this.MinimumSize = new System.Drawing.Size(1170, 700);
            this.Name = "Kiem_Tra_T_Tin_The_BH";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "CheckIn_130";
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_lich_su_kt)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_lichsu_kcb)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion



    }
}
