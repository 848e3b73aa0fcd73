/*
 * Validates the XML6 to XML15 parts of one record, stored as files under Temp_XML, and writes each
 * part's findings to the database while sending progress notices through an event. Run writes a
 * start entry to the software log and calls CHAY_KIEM_TRA. That method first loads reference
 * values from XML1 into fields, then walks part numbers 6 to 15, running the matching check when
 * the part's file exists and otherwise marking the part done with OK. Most checks read their file
 * into a tag-to-text map with Doc_XML, append numbered findings to their DS_Loi_XML string, count
 * them in the shared So_loi_XML, and end by writing Log_loi_XML and TRANG_THAI_KIEM_TRA rows; the
 * routines that write these results reset So_loi_XML. Switches read from CAUHINH turn some
 * comparisons on, and BaoCaoTienDo carries 'done' and 'STOP' notices to any subscriber.
 */
using Microsoft.VisualBasic;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace ObsaVio
{
    /// <summary>
    /// All checks share the instance fields: the XML1 reference values loaded first, the CAUHINH
    /// switches, the per-part finding strings and the So_loi_XML counter. Because of this, the
    /// order in which CHAY_KIEM_TRA calls the methods matters.
    /// </summary>
    internal class XML_6_To_15_CHECKER
    {
        /// <summary>
        /// Connection string passed to the constructor. Each method builds its own SqlConnection
        /// from it and closes it before returning, so no connection stays open between calls.
        /// </summary>
        private readonly string connectionString_130;

        /// <summary>
        /// MA_LK read from XML1 by LAY_THONG_TIN_XML1; every part check compares its own MA_LK
        /// against it and raises STOP on a difference. It starts as null, so if the XML1 file is
        /// absent every comparison differs, even against an empty MA_LK.
        /// </summary>
        string MA_LK_XML01;
        /// <summary>
        /// One finding list per part. Each entry is appended with xuong_dong_tab in front of it, so
        /// a non-empty list begins with a line break. Some checks replace an empty list with OK
        /// before saving. Nothing in this class clears these fields, so a second run on the same
        /// instance appends to the first run's text.
        /// </summary>
        string DS_Loi_XML6 = ""; string DS_Loi_XML7 = ""; string DS_Loi_XML8 = ""; string DS_Loi_XML10 = ""; string DS_Loi_XML11 = ""; string DS_Loi_XML12 = ""; string DS_Loi_XML13 = ""; string DS_Loi_XML14 = ""; string DS_Loi_XML15 = "";
        /// <summary>
        /// Settings filled by thiet_lap_kiem_tra from CAUHINH. Kiem_Tra_XML7 uses
        /// Dinh_Dang_File_XML to pick the column for the doctor lookup, and MA_TTDV_XML07 to decide
        /// how strictly MA_TTDV is checked.
        /// </summary>
        string Dinh_Dang_File_XML = ""; string MA_TTDV_XML07 = "";

        /// <summary>
        /// Finding counter shared by every part rather than kept per part, so each check depends on
        /// the previous writer having set it back to zero. luu_log_loi does that reset, as do the
        /// closing blocks of the XML6, XML7 and XML12 checks.
        /// </summary>
        int So_loi_XML = 0;
        /// <summary>
        /// Separator placed before every finding: CRLF followed by six spaces, so each finding
        /// becomes an indented line in the saved text.
        /// </summary>
        string xuong_dong_tab = "\r\n      ";
        /// <summary>
        /// Folder of the running assembly. It is used only in the message Doc_XML shows for a
        /// missing file. The files themselves are opened through relative paths, which resolve
        /// against the process's current directory.
        /// </summary>
        string Folder_Path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location).ToString();
        /// <summary>
        /// Switches read by thiet_lap_kiem_tra. The exact value "1" turns on the DM_Nhan_Vien
        /// lookup of MA_TTDV in XML7 and XML8, and the extra MA_BS lookup in XML7.
        /// </summary>
        string Kiem_tra_MA_TTDV = "", Kiem_tra_MA_BS_XML1 = "";
        /// <summary>
        /// Name handed to SaveLoiPhanMem. Each check overwrites it on entry, so software-log
        /// entries carry the name of the check that was running.
        /// </summary>
        private string className = "XML_06_15";

        /// <summary>
        /// Only stores the connection string; no database or file access happens until Run or a
        /// check method is called.
        /// </summary>
        public XML_6_To_15_CHECKER(string connect)
        {
            connectionString_130 = connect;
        }

        /// <summary>
        /// Entry point for a full pass. It writes a start entry to the software log, then runs
        /// CHAY_KIEM_TRA on the calling thread. Exceptions that escape the loop's own handlers,
        /// including a failure while loading XML1, are shown here through Thong_bao together with
        /// the stack trace.
        /// </summary>
        public void Run()
        {
            try
            {
                // save_loi_phan_mem is async void, so this call returns at its first await that
                // suspends, and the checks can start before the log entry is written.
                save_loi_phan_mem("6-15");
                CHAY_KIEM_TRA();
            }
            catch (Exception ex)
            {
                Thong_bao("Lỗi: " + ex.Message + "\r\n" + ex.StackTrace, "XML_6_To_15_CHECKER");
            }
        }

        /// <summary>
        /// Reads every CAUHINH row and copies the two XML8 comparison switches into fields; rows
        /// with other names are ignored. CHAY_KIEM_TRA calls it before each part, so a change to
        /// CAUHINH takes effect from the next part within the same run.
        /// </summary>
        public void load_setting()
        {
            string sql;
            sql = "SELECT * FROM CAUHINH";
            SqlConnection Connection_130 = new SqlConnection(connectionString_130);
            SqlCommand cmd = new SqlCommand(sql, Connection_130);
            Connection_130.Open();
            SqlDataAdapter reader = new SqlDataAdapter(cmd);
            DataTable schemaTable = new DataTable();
            reader.Fill(schemaTable);
            // Blocks the calling thread for 200 ms after the fill; by this point the rows are
            // already in schemaTable.
            Thread.Sleep(200);
            foreach (DataRow dataRow in schemaTable.Rows)
            {
                string ten_cau_hinh = "";
                string vitri = "";
                // Each row is read inside its own try, so a failing row is skipped silently. vitri
                // is read before the comparisons, so a CAUHINH table without that column makes
                // every row throw and leaves both switches at their previous values.
                try
                {
                    ten_cau_hinh = dataRow["ten_cau_hinh"].ToString();
                    string cau_hinh = dataRow["cau_hinh"].ToString();
                    vitri = dataRow["vitri"].ToString();
                    // Only the exact text "1" turns on the matching comparison in Kiem_tra_XML8.
                    // Any other value, including an empty one, leaves it off.
                    if (ten_cau_hinh == "NGAY_VAO_XML08") { TL_NGAY_VAO_XML08_KHAC_XML01 = cau_hinh; }
                    if (ten_cau_hinh == "CHAN_DOAN_RV_XML08") { TL_CHAN_DOAN_RV_XML08_KHAC_XML01 = cau_hinh; }
                }
                catch
                {
                }
            }
            // Close is reached only when nothing above throws; an exception from Open or Fill
            // leaves the method before this line and the exception goes to the caller.
            Connection_130.Close();
        }

        /// <summary>
        /// Writes a software-log entry tagged with the current record's MA_LK, which is fetched
        /// through HamDungChung.LayDuLieu_XML1 and awaited first. className is read after that
        /// await resumes, so the entry carries whichever check name is set at that moment. Callers
        /// do not wait for the write.
        /// </summary>
        public async void save_loi_phan_mem(string log)
        {
            SaveLogger logger = new SaveLogger(AppDomain.CurrentDomain.BaseDirectory, "XML_06_CHECKER");
            logger.SaveLoiPhanMem("MA_LK = " + await HamDungChung.LayDuLieu_XML1("MA_LK") + " - " + log, className, "CHECKIN_XML0");
        }

        /// <summary>
        /// Forwards a message to HamDungChung.ThongBao with this checker's fixed source name. The
        /// second argument is passed through unchanged; callers put an error code or a part label
        /// there.
        /// </summary>
        public void Thong_bao(string noi_dung, string XML)
        {
            HamDungChung.ThongBao(noi_dung, "XML_06_15_CHECKER", XML);
        }

        /// <summary>
        /// Switches set by load_setting. When TL_NGAY_VAO_XML08_KHAC_XML01 is "1", Kiem_tra_XML8
        /// reports an XML8 NGAY_VAO that differs from XML1's. When TL_CHAN_DOAN_RV_XML08_KHAC_XML01
        /// is "1", it does the same for CHAN_DOAN_RV. Both start empty, which leaves these two
        /// comparisons off.
        /// </summary>
        private string TL_NGAY_VAO_XML08_KHAC_XML01 = "";
        private string TL_CHAN_DOAN_RV_XML08_KHAC_XML01 = "";

        /// <summary>
        /// Reads CAUHINH the same way load_setting does, row by row inside a try, but fills the
        /// four switches that Kiem_Tra_XML7 and Kiem_tra_XML8 consult. As in load_setting, a table
        /// without a vitri column leaves every switch unchanged.
        /// </summary>
        public void thiet_lap_kiem_tra()
        {
            string sql;
            sql = "SELECT * FROM CAUHINH";
            SqlConnection Connection_130 = new SqlConnection(connectionString_130);
            SqlCommand cmd = new SqlCommand(sql, Connection_130);
            Connection_130.Open();
            SqlDataAdapter reader = new SqlDataAdapter(cmd);
            DataTable schemaTable = new DataTable();
            reader.Fill(schemaTable);
            Thread.Sleep(200);
            foreach (DataRow dataRow in schemaTable.Rows)
            {
                string ten_cau_hinh = "";
                string vitri = "";
                try
                {
                    ten_cau_hinh = dataRow["ten_cau_hinh"].ToString();
                    string cau_hinh = dataRow["cau_hinh"].ToString();
                    vitri = dataRow["vitri"].ToString();
                    if (ten_cau_hinh == "Kiem_tra_MA_TTDV") { Kiem_tra_MA_TTDV = cau_hinh; }
                    if (ten_cau_hinh == "Kiem_tra_MA_BS_XML1") { Kiem_tra_MA_BS_XML1 = cau_hinh; }

                    if (ten_cau_hinh == "Dinh_Dang_File_XML") { Dinh_Dang_File_XML = cau_hinh; }
                    if (ten_cau_hinh == "MA_TTDV_XML07") { MA_TTDV_XML07 = cau_hinh; }


                }
                catch
                {
                }
            }
            Connection_130.Close();
        }

        /// <summary>
        /// Reference values from XML1, filled by LAY_THONG_TIN_XML1 and compared in the XML7, XML8
        /// and XML13 checks. When the XML1 file is missing they keep their previous contents, which
        /// are empty strings at first.
        /// </summary>
        string NGAY_VAO_XML01 = "";
        string NGAY_RA_XML01 = "";
        string MA_TTDV_XML01 = "";
        string MA_LOAI_KCB_XML01 = "";
        string MA_LOAI_RV_XML01 = "";
        string CHAN_DOAN_VAO_XML01 = "";
        string CHAN_DOAN_RV_XML01 = "";
        /// <summary>
        /// Loads the XML1 reference fields, but only when the record's XML1 temp file exists. Each
        /// value comes from one awaited HamDungChung.LayDuLieu_XML1 call, and the calls run one
        /// after another.
        /// </summary>
        public async Task LAY_THONG_TIN_XML1()
        {
            // Relative path built from HamDungChung.DocMaHoSo(). Every part below uses the same
            // naming scheme, code + _XML + part number + .xml.
            var xmlfile = @"Temp_XML\" + HamDungChung.DocMaHoSo() + "_XML1.xml";
            if (System.IO.File.Exists(xmlfile))
            {
                MA_LK_XML01 = await HamDungChung.LayDuLieu_XML1("MA_LK");
                NGAY_VAO_XML01 = await HamDungChung.LayDuLieu_XML1("NGAY_VAO");
                NGAY_RA_XML01 = await HamDungChung.LayDuLieu_XML1("NGAY_RA");
                MA_TTDV_XML01 = await HamDungChung.LayDuLieu_XML1("MA_TTDV");

                MA_LOAI_KCB_XML01 = await HamDungChung.LayDuLieu_XML1("MA_LOAI_KCB");
                CHAN_DOAN_VAO_XML01 = await HamDungChung.LayDuLieu_XML1("CHAN_DOAN_VAO");
                CHAN_DOAN_RV_XML01 = await HamDungChung.LayDuLieu_XML1("CHAN_DOAN_RV");
                MA_LOAI_RV_XML01 = await HamDungChung.LayDuLieu_XML1("MA_LOAI_RV");
            }
        }

        /// <summary>
        /// Drives one pass over parts 6 to 15 in ascending order. The XML1 reference fields are
        /// loaded first and waited for, because every part check compares against them. For each
        /// part, whether its file exists decides between running the check and marking the part
        /// finished.
        /// </summary>
        public void CHAY_KIEM_TRA()
        {
            // Wait blocks until all eight XML1 values are loaded. An exception from the load
            // surfaces here as an AggregateException; this line is outside the try below, so it
            // goes to Run's handler and no part is checked.
            LAY_THONG_TIN_XML1().Wait(); //LOAD XML1 đang kiểm tra
            try
            {
                try
                {
                    // x runs from 6 to 15 inclusive. Part 9 has no case in the switch: if its file
                    // exists no check runs for it, and if the file is absent it is marked DONE
                    // with OK like any other missing part.
                    for (int x = 6; x <= 15; x++)
                    {
                        string y = x.ToString();
                        // loi holds the part's file path. For example, for x = 8 it is Temp_XML\ +
                        // code + _XML8.xml.
                        string loi = "Temp_XML\\" + HamDungChung.DocMaHoSo() + "_XML" + y + ".xml";
                        if (System.IO.File.Exists(loi))
                        {
                            // Per-part try. An exception from one check is shown with the part
                            // number and code E461501, and the loop moves on to the next part.
                            try
                            {
                                // Settings are reloaded before every part, so each part sees
                                // CAUHINH as it stands when that part starts.
                                load_setting();
                                switch (x)
                                {
                                    case 6:
                                        Kiem_Tra_XML6();
                                        break;
                                    case 7:
                                        Kiem_Tra_XML7();
                                        break;
                                    case 8:
                                        Kiem_tra_XML8();
                                        break;
                                    case 10:
                                        Kiem_tra_XML10();
                                        break;
                                    case 11:
                                        Kiem_tra_XML11();
                                        break;
                                    case 12:
                                        Kiem_tra_XML12();
                                        break;
                                    case 13:
                                        Kiem_tra_XML13();
                                        break;
                                    case 14:
                                        // Part 14 first goes through the structure check. That
                                        // check either reports several appointment entries itself
                                        // or hands over to Kiem_Tra_XML14 for the field checks.
                                        KIEM_TRA_CAU_TRUC_XML_14();
                                        break;
                                    case 15:
                                        Kiem_tra_XML15();
                                        break;
                                }

                                using (SqlConnection Connection_130 = new SqlConnection(connectionString_130))
                                {
                                    Connection_130.Open();
                                    string sql = @"
                        UPDATE DS_XML 
                        SET DA_LUU = @DaLuu, DA_KT = @DaKT 
                        WHERE LOAI_HS = @LoaiHS";
                                    using (SqlCommand cmd = new SqlCommand(sql, Connection_130))
                                    {
                                        cmd.Parameters.AddWithValue("@DaLuu", y);
                                        cmd.Parameters.AddWithValue("@DaKT", "XML" + y);
                                        cmd.Parameters.AddWithValue("@LoaiHS", "XML" + y);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Lỗi xử lý XML" + y + " - Mã lỗi E461501");
                            }
                        }
                        else
                        {
                            // Absent file: the subscriber gets a done notice for the part, and the
                            // part's Log_loi_XML row is set to TRANG_THAI DONE with LOI OK.
                            GuiVeMain("done", "XML" + y);
                            CapNhatTrangThaiLog(y, "DONE", "OK");
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Reached only by failures outside the per-part try, such as DocMaHoSo or
                    // File.Exists throwing. Such a failure ends the loop, and the remaining parts
                    // are neither checked nor marked.
                    Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E454171426");
                }
            }
            catch (Exception ex)
            {
                // This outer handler logs to the software log instead of showing a message. It is
                // reached only when Thong_bao in the inner handler throws.
                save_loi_phan_mem("Lỗi chạy kiểm tra XML7: " + ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Checks XML6. It marks the part as in progress, reads the fields, and adds a finding for
        /// each empty required field and for each code outside a fixed set or outside
        /// DM_PHAC_DO_DIEU_TRI_HIV_AIDS. It then writes the results and sends done. Findings carry
        /// the field's position number in brackets; for example, an empty MA_XU_TRI is reported as
        /// [38].
        /// </summary>
        public void Kiem_Tra_XML6()
        {
            className = "Kiem_Tra_XML06";
            SqlConnection Connection_130 = new SqlConnection(connectionString_130);
            // While the check runs, the row's status is CHECKER and LOI holds the part name. If
            // this update fails, the exception is swallowed and the check continues.
            string sql =  " UPDATE Log_loi_XML SET LOI = N'XML06',TRANG_THAI = 'CHECKER' WHERE XML='6'";
            SqlCommand cmd = new SqlCommand(sql, Connection_130);
            Connection_130.Open();
            try
            {
                cmd = new SqlCommand(sql, Connection_130);
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
            }
            Connection_130.Close();


            try
            {
                // Doc_XML returns an empty map when the file is missing, in which case every field
                // below is empty and every emptiness test fires. A malformed file throws instead
                // and lands in this block's catch, skipping all tests.
                var dict = Doc_XML(@"Temp_xml\" + HamDungChung.DocMaHoSo() + "_XML6.xml");
                // A tag missing from the file is treated the same as a tag present with empty
                // text.
                string MA_LK = dict.ContainsKey("MA_LK") ? dict["MA_LK"] : "";
                string NOI_LAY_MAU_XN = dict.ContainsKey("NOI_LAY_MAU_XN") ? dict["NOI_LAY_MAU_XN"] : "";
                string NOI_XN_KD = dict.ContainsKey("NOI_XN_KD") ? dict["NOI_XN_KD"] : "";
                string NOI_BDDT_ARV = dict.ContainsKey("NOI_BDDT_ARV") ? dict["NOI_BDDT_ARV"] : "";
                string MA_PHAC_DO_DIEU_TRI_BD = dict.ContainsKey("MA_PHAC_DO_DIEU_TRI_BD") ? dict["MA_PHAC_DO_DIEU_TRI_BD"] : "";
                string MA_LYDO_DTRI = dict.ContainsKey("MA_LYDO_DTRI") ? dict["MA_LYDO_DTRI"] : "";
                string LOAI_DTRI_LAO = dict.ContainsKey("LOAI_DTRI_LAO") ? dict["LOAI_DTRI_LAO"] : "";
                string SANG_LOC_LAO = dict.ContainsKey("SANG_LOC_LAO") ? dict["SANG_LOC_LAO"] : "";
                string PHACDO_DTRI_LAO = dict.ContainsKey("PHACDO_DTRI_LAO") ? dict["PHACDO_DTRI_LAO"] : "";
                string NGAYBD_DTRI_LAO = dict.ContainsKey("NGAYBD_DTRI_LAO") ? dict["NGAYBD_DTRI_LAO"] : "";
                string NGAYKT_DTRI_LAO = dict.ContainsKey("NGAYKT_DTRI_LAO") ? dict["NGAYKT_DTRI_LAO"] : "";
                string KQ_DTRI_LAO = dict.ContainsKey("KQ_DTRI_LAO") ? dict["KQ_DTRI_LAO"] : "";
                string MA_LOAI_BN = dict.ContainsKey("MA_LOAI_BN") ? dict["MA_LOAI_BN"] : "";
                string GIAI_DOAN_LAM_SANG = dict.ContainsKey("GIAI_DOAN_LAM_SANG") ? dict["GIAI_DOAN_LAM_SANG"] : "";
                string NHOM_DOI_TUONG = dict.ContainsKey("NHOM_DOI_TUONG") ? dict["NHOM_DOI_TUONG"] : "";
                string MA_TINH_TRANG_DK = dict.ContainsKey("MA_TINH_TRANG_DK") ? dict["MA_TINH_TRANG_DK"] : "";
                string LAN_XN_PCR = dict.ContainsKey("LAN_XN_PCR") ? dict["LAN_XN_PCR"] : "";
                string NGAY_XN_PCR = dict.ContainsKey("NGAY_XN_PCR") ? dict["NGAY_XN_PCR"] : "";
                string NGAY_KQ_XN_PCR = dict.ContainsKey("NGAY_KQ_XN_PCR") ? dict["NGAY_KQ_XN_PCR"] : "";
                string MA_KQ_XN_PCR = dict.ContainsKey("MA_KQ_XN_PCR") ? dict["MA_KQ_XN_PCR"] : "";
                string MA_XU_TRI = dict.ContainsKey("MA_XU_TRI") ? dict["MA_XU_TRI"] : "";
                string NGAY_BAT_DAU_XU_TRI = dict.ContainsKey("NGAY_BAT_DAU_XU_TRI") ? dict["NGAY_BAT_DAU_XU_TRI"] : "";
                string NGAY_KET_THUC_XU_TRI = dict.ContainsKey("NGAY_KET_THUC_XU_TRI") ? dict["NGAY_KET_THUC_XU_TRI"] : "";
                string MA_PHAC_DO_DIEU_TRI = dict.ContainsKey("MA_PHAC_DO_DIEU_TRI") ? dict["MA_PHAC_DO_DIEU_TRI"] : "";
                string MA_BAC_PHAC_DO = dict.ContainsKey("MA_BAC_PHAC_DO") ? dict["MA_BAC_PHAC_DO"] : "";
                string SO_NGAY_CAP_THUOC_ARV = dict.ContainsKey("SO_NGAY_CAP_THUOC_ARV") ? dict["SO_NGAY_CAP_THUOC_ARV"] : "";
                string NGAY_CHUYEN_PHAC_DO = dict.ContainsKey("NGAY_CHUYEN_PHAC_DO") ? dict["NGAY_CHUYEN_PHAC_DO"] : "";
                string LY_DO_CHUYEN_PHAC_DO = dict.ContainsKey("LY_DO_CHUYEN_PHAC_DO") ? dict["LY_DO_CHUYEN_PHAC_DO"] : "";
                string KQ_XNTL_VR = dict.ContainsKey("KQ_XNTL_VR") ? dict["KQ_XNTL_VR"] : "";
                // A MA_LK that differs from XML1's raises a STOP notice carrying this file's
                // MA_LK. The method does not return, so the tests below still run and their
                // results are saved.
                if (MA_LK_XML01 != MA_LK) { GuiVeMain(MA_LK, "STOP"); }
                // Each test below appends one numbered entry and adds one to So_loi_XML, so the
                // saved SO_LOI equals the number of entries this part appended, provided the
                // counter came in at zero.
                if (NOI_LAY_MAU_XN == "")
                {
                    DS_Loi_XML6 = DS_Loi_XML6 + xuong_dong_tab + @"[11] NOI_LAY_MAU_XN trống";
                    So_loi_XML++;
                }
                if (NOI_XN_KD == "")
                {
                    DS_Loi_XML6 = DS_Loi_XML6 + xuong_dong_tab + @"[12] NOI_XN_KD trống";
                    So_loi_XML++;
                }
                if (NOI_BDDT_ARV == "")
                {
                    DS_Loi_XML6 = DS_Loi_XML6 + xuong_dong_tab + @"[13] NOI_BDDT_ARV trống";
                    So_loi_XML++;
                }
                if (MA_LYDO_DTRI == "")
                {
                    DS_Loi_XML6 = DS_Loi_XML6 + xuong_dong_tab + @"[17] MA_LYDO_DTRI trống";
                    So_loi_XML++;
                }
                if (LOAI_DTRI_LAO == "")
                {
                    DS_Loi_XML6 = DS_Loi_XML6 + xuong_dong_tab + @"[18] LOAI_DTRI_LAO trống";
                    So_loi_XML++;
                }
                if (SANG_LOC_LAO == "")
                {
                    DS_Loi_XML6 = DS_Loi_XML6 + xuong_dong_tab + @"[19] SANG_LOC_LAO trống";
                    So_loi_XML++;
                }
                if (NGAYBD_DTRI_LAO == "")
                {
                    DS_Loi_XML6 = DS_Loi_XML6 + xuong_dong_tab + @"[21] NGAYBD_DTRI_LAO trống";
                    So_loi_XML++;
                }
                if (NGAYKT_DTRI_LAO == "")
                {
                    DS_Loi_XML6 = DS_Loi_XML6 + xuong_dong_tab + @"[22] NGAYKT_DTRI_LAO trống";
                    So_loi_XML++;
                }
                if (KQ_DTRI_LAO == "")
                {
                    DS_Loi_XML6 = DS_Loi_XML6 + xuong_dong_tab + @"[23] KQ_DTRI_LAO trống";
                    So_loi_XML++;
                }
                if (MA_LOAI_BN == "")
                {
                    DS_Loi_XML6 = DS_Loi_XML6 + xuong_dong_tab + @"[28] MA_LOAI_BN trống";
                    So_loi_XML++;
                }
                if (GIAI_DOAN_LAM_SANG == "")
                {
                    DS_Loi_XML6 = DS_Loi_XML6 + xuong_dong_tab + @"[29] GIAI_DOAN_LAM_SANG trống";
                    So_loi_XML++;
                }
                if (NHOM_DOI_TUONG == "")
                {
                    DS_Loi_XML6 = DS_Loi_XML6 + xuong_dong_tab + @"[30] NHOM_DOI_TUONG trống";
                    So_loi_XML++;
                }
                if (MA_TINH_TRANG_DK == "")
                {
                    DS_Loi_XML6 = DS_Loi_XML6 + xuong_dong_tab + @"[31] MA_TINH_TRANG_DK trống";
                    So_loi_XML++;
                }
                if (LAN_XN_PCR == "")
                {
                    DS_Loi_XML6 = DS_Loi_XML6 + xuong_dong_tab + @"[32] LAN_XN_PCR trống";
                    So_loi_XML++;
                }
                if (NGAY_XN_PCR == "")
                {
                    DS_Loi_XML6 = DS_Loi_XML6 + xuong_dong_tab + @"[33] NGAY_XN_PCR trống";
                    So_loi_XML++;
                }
                if (NGAY_KQ_XN_PCR == "")
                {
                    DS_Loi_XML6 = DS_Loi_XML6 + xuong_dong_tab + @"[34] NGAY_KQ_XN_PCR trống";
                    So_loi_XML++;
                }
                if (MA_KQ_XN_PCR == "")
                {
                    DS_Loi_XML6 = DS_Loi_XML6 + xuong_dong_tab + @"[35] MA_KQ_XN_PCR trống";
                    So_loi_XML++;
                }
                if (MA_XU_TRI == "")
                {
                    DS_Loi_XML6 = DS_Loi_XML6 + xuong_dong_tab + @"[38] MA_XU_TRI trống";
                    So_loi_XML++;
                }
                if (NGAY_BAT_DAU_XU_TRI == "")
                {
                    DS_Loi_XML6 = DS_Loi_XML6 + xuong_dong_tab + @"[39] NGAY_BAT_DAU_XU_TRI trống";
                    So_loi_XML++;
                }
                if (NGAY_KET_THUC_XU_TRI == "")
                {
                    DS_Loi_XML6 = DS_Loi_XML6 + xuong_dong_tab + @"[40] NGAY_KET_THUC_XU_TRI trống";
                    So_loi_XML++;
                }
                if (MA_PHAC_DO_DIEU_TRI == "")
                {
                    DS_Loi_XML6 = DS_Loi_XML6 + xuong_dong_tab + @"[41] MA_PHAC_DO_DIEU_TRI trống";
                    So_loi_XML++;
                }
                if (MA_BAC_PHAC_DO == "")
                {
                    DS_Loi_XML6 = DS_Loi_XML6 + xuong_dong_tab + @"[42] MA_BAC_PHAC_DO trống";
                    So_loi_XML++;
                }
                if (SO_NGAY_CAP_THUOC_ARV == "")
                {
                    DS_Loi_XML6 = DS_Loi_XML6 + xuong_dong_tab + @"[43] SO_NGAY_CAP_THUOC_ARV trống";
                    So_loi_XML++;
                }
                if (NGAY_CHUYEN_PHAC_DO == "")
                {
                    DS_Loi_XML6 = DS_Loi_XML6 + xuong_dong_tab + @"[44] NGAY_CHUYEN_PHAC_DO trống";
                    So_loi_XML++;
                }
                if (LY_DO_CHUYEN_PHAC_DO == "")
                {
                    DS_Loi_XML6 = DS_Loi_XML6 + xuong_dong_tab + @"[45] LY_DO_CHUYEN_PHAC_DO trống";
                    So_loi_XML++;
                }

                // The starting regimen code is looked up only when it is given; an empty value is
                // not reported anywhere in this method. If the query throws, the exception is
                // swallowed and no finding is added.
                if (MA_PHAC_DO_DIEU_TRI_BD != "")
                {                   
                    using (SqlConnection Connection_130_2 = new SqlConnection(connectionString_130))
                    {
                        cmd = new SqlCommand("SELECT * FROM DM_PHAC_DO_DIEU_TRI_HIV_AIDS WHERE MA_PHAC_DO = @maPhacDo", Connection_130_2);
                        cmd.Parameters.AddWithValue("@maPhacDo", MA_PHAC_DO_DIEU_TRI_BD);
                        Connection_130_2.Open();
                        try
                        {
                            SqlDataReader dr_qg = cmd.ExecuteReader();
                            // No row for the code means it is not in the table. For example, a
                            // code missing from DM_PHAC_DO_DIEU_TRI_HIV_AIDS produces one [4]
                            // entry that quotes the code.
                            if (!dr_qg.Read())
                            {
                                DS_Loi_XML6 = DS_Loi_XML6 + xuong_dong_tab + @"[4] MA_PHAC_DO_DIEU_TRI_BD [" + MA_PHAC_DO_DIEU_TRI_BD + "] không nằm trong danh mục";
                                So_loi_XML++;
                            }
                        }
                        catch (Exception ex)
                        {

                        }
                        Connection_130_2.Close();
                    }
                }

                // The value test runs only for a non-empty LOAI_DTRI_LAO, because the empty case
                // was already reported as [18] above. Accepted values are "0" to "3", so "4" adds
                // one [18] entry quoting the value.
                if (LOAI_DTRI_LAO != "")
                {
                    if (LOAI_DTRI_LAO != "0" && LOAI_DTRI_LAO != "1" && LOAI_DTRI_LAO != "2" && LOAI_DTRI_LAO != "3")
                    {
                        DS_Loi_XML6 = DS_Loi_XML6 + xuong_dong_tab + @"[18] LOAI_DTRI_LAO [" + LOAI_DTRI_LAO + "] không nằm trong danh mục";
                        So_loi_XML++;
                    }
                }               

                // MA_BAC_PHAC_DO accepts "1", "2" or "3", and its empty case was reported above as
                // [42]. The comparison is on text, not number, so "01" is rejected.
                if (MA_BAC_PHAC_DO != "")
                {
                    if (MA_BAC_PHAC_DO != "1" && MA_BAC_PHAC_DO != "2" && MA_BAC_PHAC_DO != "3")
                    {
                        DS_Loi_XML6 = DS_Loi_XML6 + xuong_dong_tab + @"[42] MA_BAC_PHAC_DO [" + MA_BAC_PHAC_DO + "] không nằm trong danh mục";
                        So_loi_XML++;
                    }
                }

                // Unlike the fields above, KQ_XNTL_VR handles its empty and invalid cases in one
                // if/else, so it gets at most one [26] entry. Accepted values are "1" to "5".
                if (KQ_XNTL_VR == "")
                {
                    DS_Loi_XML6 = DS_Loi_XML6 + xuong_dong_tab + @"[26] KQ_XNTL_VR trống";
                    So_loi_XML++;
                }
                else
                {
                    if (KQ_XNTL_VR != "1" && KQ_XNTL_VR != "2" && KQ_XNTL_VR != "3" && KQ_XNTL_VR != "4" && KQ_XNTL_VR != "5")
                    {
                        DS_Loi_XML6 = DS_Loi_XML6 + xuong_dong_tab + @"[26] KQ_XNTL_VR [" + KQ_XNTL_VR + "] không nằm trong danh mục";
                        So_loi_XML++;
                    }
                }                          
            }
            catch (Exception ex)
            {
                Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E4061306:");
            }

            // An empty list is saved as OK, so LOI = OK together with SO_LOI 0 marks an XML6 with
            // no findings.
            if (DS_Loi_XML6 == "")
            {
                DS_Loi_XML6 = "OK";
            }
            // Two UPDATE statements sent as one batch: the check time goes to TRANG_THAI_KIEM_TRA,
            // and the list, count and DONE status go to Log_loi_XML. Only the list is passed as a
            // parameter; the time and the count are formatted into the SQL text.
            sql = "UPDATE TRANG_THAI_KIEM_TRA SET NGAY_KT ='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' WHERE XML='6' UPDATE Log_loi_XML SET LOI = @loi,SO_LOI = '" + So_loi_XML.ToString() + "', TRANG_THAI = N'DONE' WHERE XML='6'";
            cmd = new SqlCommand(sql, Connection_130);
            // Connection_130 was closed after the status update at the top. A closed SqlConnection
            // can be opened again through the same object.
            Connection_130.Open();
            try
            {
                cmd = new SqlCommand(sql, Connection_130);
                cmd.Parameters.AddWithValue("@loi", DS_Loi_XML6);
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E4061307:");
            }
            Connection_130.Close();
            // Reset after the write, so the saved SO_LOI is this part's count and the next part
            // starts from zero.
            So_loi_XML = 0;

            GuiVeMain("done", "XML6");
        }

        /// <summary>
        /// Checks XML7 against XML1 and DM_Nhan_Vien. It waits briefly for the file to have
        /// content, compares NGAY_VAO, NGAY_RA and MA_TTDV with XML1, and checks MA_BS and MA_TTDV
        /// against the staff table according to the settings. Results are then written in two
        /// separate steps. It is async void and awaits Task.Delay inside the retry loop.
        /// </summary>
        public async void Kiem_Tra_XML7()
        {
            className = "Kiem_Tra_XML07";
            SqlConnection Connection_130 = new SqlConnection(connectionString_130);
            string sql = "UPDATE Log_loi_XML SET TRANG_THAI = 'CHECKER', LOI = N'XML07' WHERE XML='7'";
            SqlCommand cmd = new SqlCommand(sql, Connection_130);
            Connection_130.Open();
            try
            {
                cmd = new SqlCommand(sql, Connection_130);
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
            }
            Connection_130.Close();

            var filePath_xml7 = @"Temp_XML\" + HamDungChung.DocMaHoSo() + "_XML7.xml";

            try
            {
                string noiDung = "";
                int lan_thu = 0;
                // Reads the file up to five times and waits one second after each empty read, so a
                // missing or empty file costs about five seconds before the method gives up. The
                // first non-empty read ends the loop at once.
                while (lan_thu < 5 && noiDung == "")
                {
                    if (System.IO.File.Exists(filePath_xml7))
                    {
                        noiDung = System.IO.File.ReadAllText(filePath_xml7, System.Text.Encoding.UTF8);
                    }
                    if (noiDung == "")
                    {
                        lan_thu++;
                        await Task.Delay(1000);
                    }
                }

                // If nothing was read after five tries, a STOP notice is sent and nothing is
                // written for XML7. Its Log_loi_XML row keeps the CHECKER status set above, and
                // So_loi_XML is not reset.
                if (noiDung == "")
                {
                    GuiVeMain("XML_07_CHECKER Không thấy XML1", "STOP");
                }
                else
                {
                    // The text read above only proves the file has content. Doc_XML reads the file
                    // from disk again to get the fields.
                    var duLieu = Doc_XML(filePath_xml7);
                    string MA_LK_XML07 = duLieu.ContainsKey("MA_LK") ? duLieu["MA_LK"] : "";
                    string SO_LUU_TRU = duLieu.ContainsKey("SO_LUU_TRU") ? duLieu["SO_LUU_TRU"] : "";
                    string MA_YTE = duLieu.ContainsKey("MA_YTE") ? duLieu["MA_YTE"] : "";
                    string MA_KHOA_RV = duLieu.ContainsKey("MA_KHOA_RV") ? duLieu["MA_KHOA_RV"] : "";
                    string NGAY_VAO = duLieu.ContainsKey("NGAY_VAO") ? duLieu["NGAY_VAO"] : "";
                    string NGAY_RA = duLieu.ContainsKey("NGAY_RA") ? duLieu["NGAY_RA"] : "";
                    string MA_DINH_CHI_THAI = duLieu.ContainsKey("MA_DINH_CHI_THAI") ? duLieu["MA_DINH_CHI_THAI"] : "";
                    string NGUYENNHAN_DINHCHI = duLieu.ContainsKey("NGUYENNHAN_DINHCHI") ? duLieu["NGUYENNHAN_DINHCHI"] : "";
                    string THOIGIAN_DINHCHI = duLieu.ContainsKey("THOIGIAN_DINHCHI") ? duLieu["THOIGIAN_DINHCHI"] : "";
                    string TUOI_THAI = duLieu.ContainsKey("TUOI_THAI") ? duLieu["TUOI_THAI"] : "";
                    string CHAN_DOAN_RV = duLieu.ContainsKey("CHAN_DOAN_RV") ? duLieu["CHAN_DOAN_RV"] : "";
                    string PP_DIEUTRI = duLieu.ContainsKey("PP_DIEUTRI") ? duLieu["PP_DIEUTRI"] : "";
                    string GHI_CHU = duLieu.ContainsKey("GHI_CHU") ? duLieu["GHI_CHU"] : "";
                    string MA_TTDV = duLieu.ContainsKey("MA_TTDV") ? duLieu["MA_TTDV"] : "";
                    string MA_BS = duLieu.ContainsKey("MA_BS") ? duLieu["MA_BS"] : "";
                    string TEN_BS = duLieu.ContainsKey("TEN_BS") ? duLieu["TEN_BS"] : "";
                    string NGAY_CT = duLieu.ContainsKey("NGAY_CT") ? duLieu["NGAY_CT"] : "";
                    string MA_CHA = duLieu.ContainsKey("MA_CHA") ? duLieu["MA_CHA"] : "";
                    string MA_ME = duLieu.ContainsKey("MA_ME") ? duLieu["MA_ME"] : "";
                    string MA_THE_TAM = duLieu.ContainsKey("MA_THE_TAM") ? duLieu["MA_THE_TAM"] : "";
                    string HO_TEN_CHA = duLieu.ContainsKey("HO_TEN_CHA") ? duLieu["HO_TEN_CHA"] : "";
                    string HO_TEN_ME = duLieu.ContainsKey("HO_TEN_ME") ? duLieu["HO_TEN_ME"] : "";
                    string SO_NGAY_NGHI = duLieu.ContainsKey("SO_NGAY_NGHI") ? duLieu["SO_NGAY_NGHI"] : "";
                    string NGOAITRU_TUNGAY = duLieu.ContainsKey("NGOAITRU_TUNGAY") ? duLieu["NGOAITRU_TUNGAY"] : "";
                    string NGOAITRU_DENNGAY = duLieu.ContainsKey("NGOAITRU_DENNGAY") ? duLieu["NGOAITRU_DENNGAY"] : "";
                    if (MA_LK_XML01 != MA_LK_XML07) { GuiVeMain(MA_LK_XML07, "STOP"); }
                    if (MA_LK_XML07 == "")
                    {
                        DS_Loi_XML7 = DS_Loi_XML7 + xuong_dong_tab + "[1] MA_LK trống";
                        So_loi_XML++;
                    }
                    if (SO_LUU_TRU == "")
                    {
                        DS_Loi_XML7 = DS_Loi_XML7 + xuong_dong_tab + "[2] SO_LUU_TRU trống";
                        So_loi_XML++;
                    }
                    if (MA_YTE == "")
                    {
                        DS_Loi_XML7 = DS_Loi_XML7 + xuong_dong_tab + "[3] MA_YTE trống";
                        So_loi_XML++;
                    }
                    if (MA_KHOA_RV == "")
                    {
                        DS_Loi_XML7 = DS_Loi_XML7 + xuong_dong_tab + "[4] MA_KHOA_RV trống";
                        So_loi_XML++;
                    }
                    if (NGAY_VAO == "")
                    {
                        DS_Loi_XML7 = DS_Loi_XML7 + xuong_dong_tab + "[5] NGAY_VAO trống";
                        So_loi_XML++;
                    }
                    else
                    {
                        // NGAY_VAO must equal XML1's value exactly as text. chuyen_doi_ngay is
                        // applied to both values only when building the message.
                        if (NGAY_VAO != NGAY_VAO_XML01)
                        {
                            DS_Loi_XML7 = DS_Loi_XML7 + xuong_dong_tab + "[5] NGAY_VAO XML7 [" + HamDungChung.chuyen_doi_ngay(NGAY_VAO) + "] khác NGAY_VAO XML1 [" + HamDungChung.chuyen_doi_ngay(NGAY_VAO_XML01) + "]";
                            So_loi_XML++;
                        }
                    }
                    if (NGAY_RA == "")
                    {
                        DS_Loi_XML7 = DS_Loi_XML7 + xuong_dong_tab + "[6] NGAY_RA trống";
                        So_loi_XML++;
                    }
                    else
                    {
                        if (NGAY_RA != NGAY_RA_XML01)
                        {
                            DS_Loi_XML7 = DS_Loi_XML7 + xuong_dong_tab + "[6] NGAY_RA XML7 [" + HamDungChung.chuyen_doi_ngay(NGAY_RA) + "] khác NGAY_RA XML1 [" + HamDungChung.chuyen_doi_ngay(NGAY_RA_XML01) + "]";
                            So_loi_XML++;
                        }
                    }
                    // The three termination fields are required only when MA_DINH_CHI_THAI is
                    // exactly "1". For any other value, including empty, they are not checked.
                    if (NGUYENNHAN_DINHCHI == "" && MA_DINH_CHI_THAI == "1")
                    {
                        DS_Loi_XML7 = DS_Loi_XML7 + xuong_dong_tab + "[8] NGUYENNHAN_DINHCHI trống";
                        So_loi_XML++;
                    }
                    if (THOIGIAN_DINHCHI == "" && MA_DINH_CHI_THAI == "1")
                    {
                        DS_Loi_XML7 = DS_Loi_XML7 + xuong_dong_tab + "[9] THOIGIAN_DINHCHI trống";
                        So_loi_XML++;
                    }
                    if (TUOI_THAI == "" && MA_DINH_CHI_THAI == "1")
                    {
                        DS_Loi_XML7 = DS_Loi_XML7 + xuong_dong_tab + "[10] TUOI_THAI trống";
                        So_loi_XML++;
                    }
                    if (CHAN_DOAN_RV == "")
                    {
                        DS_Loi_XML7 = DS_Loi_XML7 + xuong_dong_tab + "[11] CHAN_DOAN_RV trống";
                        So_loi_XML++;
                    }
                    if (PP_DIEUTRI == "")
                    {
                        DS_Loi_XML7 = DS_Loi_XML7 + xuong_dong_tab + "[12] PP_DIEUTRI trống";
                        So_loi_XML++;
                    }

                    // MA_TTDV_XML07 picks the rule: "1" requires MA_TTDV to be non-empty, "2" also
                    // requires it to equal XML1's MA_TTDV, and any other value skips both tests.
                    // For example, with "2" an empty MA_TTDV gives only the [14] empty entry,
                    // because the else-if is never reached.
                    if (MA_TTDV == "" && (MA_TTDV_XML07 == "1" || MA_TTDV_XML07 == "2"))
                    {
                        DS_Loi_XML7 = DS_Loi_XML7 + xuong_dong_tab + "[14] MA_TTDV trống";
                        So_loi_XML++;
                    }
                    else if (MA_TTDV_XML07 == "2" && MA_TTDV != MA_TTDV_XML01)
                    {
                        DS_Loi_XML7 = DS_Loi_XML7 + xuong_dong_tab + "[14] MA_TTDV XML7 [" + MA_TTDV + "] khác MA_TTDV XML1 [" + MA_TTDV_XML01 + "]";
                        So_loi_XML++;
                    }
                    if (MA_BS == "")
                    {
                        DS_Loi_XML7 = DS_Loi_XML7 + xuong_dong_tab + "[15] MA_BS trống";
                        So_loi_XML++;
                    }
                    // Validation of a non-empty MA_BS. float.Parse rejects non-numeric text, which
                    // goes to the E003 handler at the end. A numeric code whose length is not 10
                    // counts as a format error only while NGAY_RA, read as a number, is below the
                    // fixed cut-off. In every other case the code is looked up in DM_Nhan_Vien.
                    if (MA_BS != "")
                    {
                        string SQL = "SELECT * FROM DM_Nhan_Vien WHERE MA_BHXH = @maBs";
                        try
                        {
                            float kiem_tra = float.Parse(MA_BS);
                            // For a 10-character code the && stops at the length test, so NGAY_RA
                            // is parsed only for codes of other lengths. An empty or non-numeric
                            // NGAY_RA then throws, and that too is reported through the E003
                            // handler.
                            if ((MA_BS.Length != 10) && Double.Parse(NGAY_RA) < 202501010000)
                            {
                                DS_Loi_XML7 = DS_Loi_XML7 + xuong_dong_tab + "[15] MA_BS [" + MA_BS + "] sai định dạng [" + MA_BS.Length + "] ký tự";
                                So_loi_XML++;
                            }
                            else
                            {
                                Connection_130.Open();
                                try
                                {
                                    // When Dinh_Dang_File_XML holds this value, the code is
                                    // matched against MACCHN instead of MA_BHXH. The SQL text
                                    // chosen here is also what save_loi_phan_mem logs when no row
                                    // matches.
                                    if (Dinh_Dang_File_XML == "3176") { SQL = "SELECT * FROM DM_Nhan_Vien WHERE MACCHN = @maBs"; }
                                    var cmd_bs = new SqlCommand(SQL, Connection_130);
                                    cmd_bs.Parameters.AddWithValue("@maBs", MA_BS);
                                    var dr_bs = cmd_bs.ExecuteReader();
                                    // No matching row means the doctor is not declared. When a row
                                    // matches but its TU_NGAY is empty, the finding quotes the
                                    // row's HO_TEN and MACCHN and reports the code as not in
                                    // effect.
                                    if (!dr_bs.Read())
                                    {
                                        save_loi_phan_mem(SQL);
                                        DS_Loi_XML7 = DS_Loi_XML7 + xuong_dong_tab + "Mã bác sĩ " + MA_BS + " chưa khai báo.";
                                        So_loi_XML++;
                                    }
                                    else
                                    {
                                        try
                                        {
                                            string TU_NGAY = dr_bs["TU_NGAY"].ToString();
                                            string HO_TEN = dr_bs["HO_TEN"].ToString();
                                            string MACCHN = dr_bs["MACCHN"].ToString();
                                            if (TU_NGAY == "")
                                            {
                                                DS_Loi_XML7 = DS_Loi_XML7 + xuong_dong_tab + HO_TEN + " [Mã CCHN: " + MACCHN + " - Mã BS: " + MA_BS + "] không có hiệu lực (TU_NGAY BS trống)";
                                                So_loi_XML++;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // A reader without a TU_NGAY, HO_TEN or MACCHN column
                                            // throws here, and the case is reported as a format
                                            // error with code E005.
                                            save_loi_phan_mem("E5041712 MA_BS[" + MA_BS + "] sai định dạng \r\n " + ex.Message + "\r\n" + ex.StackTrace + " - SQL = " + SQL);
                                            DS_Loi_XML7 = DS_Loi_XML7 + xuong_dong_tab + "[15] MA_BS [" + MA_BS + "] sai định dạng E005";
                                            So_loi_XML++;
                                        }
                                    }
                                }
                                catch
                                {
                                    // E002 catches failures of the query itself, such as
                                    // ExecuteReader throwing, and adds a format-error entry.
                                    save_loi_phan_mem("E5041702 MA_BS[" + MA_BS + "] sai định dạng SQL = " + SQL);
                                    DS_Loi_XML7 = DS_Loi_XML7 + xuong_dong_tab + "[15] MA_BS [" + MA_BS + "] sai định dạng E002";
                                    So_loi_XML++;
                                }
                                Connection_130.Close();
                            }
                        }
                        catch
                        {
                            // E003 covers the parse failures above and anything else thrown in the
                            // outer block that the inner handlers don't catch, including
                            // Connection_130.Open failing.
                            save_loi_phan_mem("E5041701 MA_BS[" + MA_BS + "] sai định dạng SQL = " + SQL);
                            DS_Loi_XML7 = DS_Loi_XML7 + xuong_dong_tab + "[15] MA_BS [" + MA_BS + "] sai định dạng E003";
                            So_loi_XML++;
                        }
                    }
                    if (TEN_BS == "")
                    {
                        DS_Loi_XML7 = DS_Loi_XML7 + xuong_dong_tab + "[16] TEN_BS trống";
                        So_loi_XML++;
                    }
                    if (NGAY_CT == "")
                    {
                        DS_Loi_XML7 = DS_Loi_XML7 + xuong_dong_tab + "[17] NGAY_CT trống";
                        So_loi_XML++;
                    }
                    // A non-empty MA_THE_TAM must contain TE somewhere. For example, a value
                    // starting with TE passes, while one without those two letters is reported; an
                    // empty value is allowed.
                    if (MA_THE_TAM.IndexOf("TE") == -1 && MA_THE_TAM != "")
                    {
                        DS_Loi_XML7 = DS_Loi_XML7 + xuong_dong_tab + "[20] MA_THE_TAM [" + MA_THE_TAM + "] không đúng định dạng";
                        So_loi_XML++;
                    }

                    //Kiem_tra_MA_TTDV

                    if (MA_TTDV.Length == 10 && Kiem_tra_MA_TTDV == "1")
                    {
                        // This lookup runs only when MA_TTDV has exactly 10 characters and
                        // Kiem_tra_MA_TTDV is "1". MA_TTDV values of any other length are not
                        // looked up here.
                        Connection_130.Open();
                        try
                        {
                            var cmd_ttdv = new SqlCommand("SELECT * FROM DM_Nhan_Vien WHERE MA_BHXH = @maTtdv", Connection_130);
                            cmd_ttdv.Parameters.AddWithValue("@maTtdv", MA_TTDV);
                            var dr_ttdv = cmd_ttdv.ExecuteReader();
                            if (!dr_ttdv.Read())
                            {
                                DS_Loi_XML7 = DS_Loi_XML7 + xuong_dong_tab + "Mã Thủ trưởng đơn vị " + MA_TTDV + " chưa khai báo.";
                                So_loi_XML++;
                            }
                        }
                        catch (Exception ex)
                        {
                            Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E4061304:");
                        }
                        Connection_130.Close();
                    }

                    //MA_BS
                    if (MA_BS != "" && Kiem_tra_MA_BS_XML1 == "1")
                    {
                        // Runs independently of the MA_BS lookup above. If that lookup also used
                        // MA_BHXH and found nothing, this one adds a second not-declared entry for
                        // the same code, raising So_loi_XML by 2 in total.
                        var cmd_ttdv = new SqlCommand("SELECT * FROM DM_Nhan_Vien WHERE MA_BHXH = @maBs", Connection_130);
                        cmd_ttdv.Parameters.AddWithValue("@maBs", MA_BS);
                        Connection_130.Open();
                        try
                        {
                            var dr_ttdv = cmd_ttdv.ExecuteReader();
                            if (!dr_ttdv.Read())
                            {
                                DS_Loi_XML7 = DS_Loi_XML7 + xuong_dong_tab + "Mã bác sĩ " + MA_BS + " chưa khai báo.";
                                So_loi_XML++;
                            }
                        }
                        catch (Exception ex)
                        {
                            Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E4061305:");
                        }
                        Connection_130.Close();

                    }
                    // An empty list is saved as OK, just as in XML6.
                    if (DS_Loi_XML7 == "")
                    {
                        DS_Loi_XML7 = "OK";
                    }

                    // First write: LOI and SO_LOI only. Status and check time follow in a separate
                    // batch below, so a failure between the two leaves LOI saved with TRANG_THAI
                    // still CHECKER.
                    sql = "UPDATE Log_loi_XML SET LOI = @loi,SO_LOI = '" + So_loi_XML.ToString() + "' WHERE XML='7'";
                    cmd = new SqlCommand(sql, Connection_130);
                    Connection_130.Open();
                    try
                    {
                        cmd = new SqlCommand(sql, Connection_130);
                        cmd.Parameters.AddWithValue("@loi", DS_Loi_XML7);
                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E4061307:");
                    }
                    Connection_130.Close();
                    // Reset here, before the second write, which does not use the counter.
                    So_loi_XML = 0;

                    // The done notice is sent only if this second batch succeeds. If it throws,
                    // the subscriber never receives done for XML7.
                    sql = "UPDATE TRANG_THAI_KIEM_TRA SET NGAY_KT ='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' WHERE XML='7' UPDATE Log_loi_XML SET TRANG_THAI = N'DONE' WHERE XML='7'";
                    var cmd_tt = new SqlCommand(sql, Connection_130);
                    Connection_130.Open();
                    try
                    {
                        cmd_tt = new SqlCommand(sql, Connection_130);
                        cmd_tt.ExecuteNonQuery();
                        GuiVeMain("done", "XML7");
                    }
                    catch (Exception ex)
                    {
                        Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E4061308:");
                    }
                    Connection_130.Close();
                    // Pauses the thread for half a second, then Application.DoEvents processes the
                    // pending window messages in the calling thread's queue.
                    Thread.Sleep(500);
                    Application.DoEvents();
                }



            }
            catch (Exception ex)
            {
                Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E57232327:");
            }
        }


        /// <summary>
        /// Checks XML8 against XML1: required fields and exact equality of MA_LOAI_KCB, NGAY_RA and
        /// CHAN_DOAN_VAO with XML1. NGAY_VAO and CHAN_DOAN_RV are compared only when their CAUHINH
        /// switches are on. Text rules apply to QT_BENHLY and TOMTAT_KQ. Results are saved by
        /// luu_log_loi after the done notice is sent.
        /// </summary>
        public void Kiem_tra_XML8()
        {
            className = "Kiem_Tra_XML08";
            SqlConnection Connection_130 = new SqlConnection(connectionString_130);
            // If this status update fails, the exception is swallowed and the check continues.
            string sql_ = " UPDATE Log_loi_XML SET TRANG_THAI = 'CHECKER', LOI = N'XML08' WHERE XML='8'";
            SqlCommand cmd = new SqlCommand(sql_, Connection_130);
            Connection_130.Open();
            try
            {
                cmd = new SqlCommand(sql_, Connection_130);
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
            }
            Connection_130.Close();

            // MA_LK is declared outside the try so luu_log_loi can still name the log file when
            // reading fails. In that case MA_LK stays empty and the file is named _XML8.txt.
            string MA_LK = "";
            try
            {
                var dict = Doc_XML(@"Temp_xml\" + HamDungChung.DocMaHoSo() + "_XML8.xml");
                MA_LK = dict.ContainsKey("MA_LK") ? dict["MA_LK"] : "";
                string MA_LOAI_KCB = dict.ContainsKey("MA_LOAI_KCB") ? dict["MA_LOAI_KCB"] : "";
                string NGAY_VAO = dict.ContainsKey("NGAY_VAO") ? dict["NGAY_VAO"] : "";
                string NGAY_RA = dict.ContainsKey("NGAY_RA") ? dict["NGAY_RA"] : "";
                string CHAN_DOAN_VAO = dict.ContainsKey("CHAN_DOAN_VAO") ? dict["CHAN_DOAN_VAO"] : "";
                string QT_BENHLY = dict.ContainsKey("QT_BENHLY") ? dict["QT_BENHLY"] : "";
                string TOMTAT_KQ = dict.ContainsKey("TOMTAT_KQ") ? dict["TOMTAT_KQ"] : "";
                string PP_DIEUTRI = dict.ContainsKey("PP_DIEUTRI") ? dict["PP_DIEUTRI"] : "";
                string KET_QUA_DTRI = dict.ContainsKey("KET_QUA_DTRI") ? dict["KET_QUA_DTRI"] : "";
                string MA_TTDV = dict.ContainsKey("MA_TTDV") ? dict["MA_TTDV"] : "";
                string NGAY_CT = dict.ContainsKey("NGAY_CT") ? dict["NGAY_CT"] : "";
                string CHAN_DOAN_RV = dict.ContainsKey("CHAN_DOAN_RV") ? dict["CHAN_DOAN_RV"] : "";
                if (MA_LK_XML01 != MA_LK) { GuiVeMain(MA_LK, "STOP"); }
                if (MA_LOAI_KCB == "")
                {
                    DS_Loi_XML8 = DS_Loi_XML8 + xuong_dong_tab + @"[2] MA_LOAI_KCB trống";
                    So_loi_XML++;
                }
                else
                {
                    // A given MA_LOAI_KCB must equal XML1's value exactly. The empty case is
                    // reported instead, so each field gets at most one entry.
                    if (MA_LOAI_KCB != MA_LOAI_KCB_XML01)
                    {
                        DS_Loi_XML8 = DS_Loi_XML8 + xuong_dong_tab + @"[6] MA_LOAI_KCB XML8 [" + MA_LOAI_KCB + "] khác MA_LOAI_KCB_XML01 XML1 [" + MA_LOAI_KCB_XML01 + "]";
                        So_loi_XML++;
                    }
                }
                if (NGAY_VAO == "")
                {
                    DS_Loi_XML8 = DS_Loi_XML8 + xuong_dong_tab + @"[7] NGAY_VAO trống";
                    So_loi_XML++;
                }
                else
                {
                    // The NGAY_VAO mismatch is reported only while TL_NGAY_VAO_XML08_KHAC_XML01 is
                    // "1"; by contrast, NGAY_RA below is always compared.
                    if (NGAY_VAO != NGAY_VAO_XML01 && TL_NGAY_VAO_XML08_KHAC_XML01 == "1")
                    {
                        DS_Loi_XML8 = DS_Loi_XML8 + xuong_dong_tab + @"[7] NGAY_VAO XML8 [" + HamDungChung.chuyen_doi_ngay(NGAY_VAO) + "] khác NGAY_VAO XML1 [" + HamDungChung.chuyen_doi_ngay(NGAY_VAO_XML01) + "]";
                        So_loi_XML++;
                    }
                }
                if (NGAY_RA == "")
                {
                    DS_Loi_XML8 = DS_Loi_XML8 + xuong_dong_tab + @"[8] NGAY_RA trống";
                    So_loi_XML++;
                }
                else
                {
                    if (NGAY_RA != NGAY_RA_XML01)
                    {
                        DS_Loi_XML8 = DS_Loi_XML8 + xuong_dong_tab + @"[8] NGAY_RA XML8 [" + HamDungChung.chuyen_doi_ngay(NGAY_RA) + "] khác NGAY_RA XML1 [" + HamDungChung.chuyen_doi_ngay(NGAY_RA_XML01) + "]";
                        So_loi_XML++;
                    }
                }
                if (CHAN_DOAN_VAO == "")
                {
                    DS_Loi_XML8 = DS_Loi_XML8 + xuong_dong_tab + @"[9] CHAN_DOAN_VAO trống";
                    So_loi_XML++;
                }
                else
                {
                    if (CHAN_DOAN_VAO != CHAN_DOAN_VAO_XML01)
                    {
                        DS_Loi_XML8 = DS_Loi_XML8 + xuong_dong_tab + @"[9] CHAN_DOAN_VAO XML8 [" + CHAN_DOAN_VAO + "] khác CHAN_DOAN_VAO XML1 [" + CHAN_DOAN_VAO_XML01 + "]";
                        So_loi_XML++;
                    }
                }
                if (CHAN_DOAN_RV == "")
                {
                    DS_Loi_XML8 = DS_Loi_XML8 + xuong_dong_tab + @"[10] CHAN_DOAN_RV trống";
                    So_loi_XML++;
                }
                else
                {
                    // The CHAN_DOAN_RV mismatch is reported only while
                    // TL_CHAN_DOAN_RV_XML08_KHAC_XML01 is "1".
                    if (CHAN_DOAN_RV != CHAN_DOAN_RV_XML01 && TL_CHAN_DOAN_RV_XML08_KHAC_XML01 == "1")
                    {
                        DS_Loi_XML8 = DS_Loi_XML8 + xuong_dong_tab + @"[9] CHAN_DOAN_RV XML8 [" + CHAN_DOAN_RV + "] khác CHAN_DOAN_RV XML1 [" + CHAN_DOAN_RV_XML01 + "]";
                        So_loi_XML++;
                    }
                }

                // QT_BENHLY counts as empty when it contains no letter at all. char.IsLetter
                // accepts letters of any script, so accented Vietnamese text passes, while a value
                // made only of digits, spaces and punctuation is reported as [11].
                int soLanSai = 0;
                foreach (char ch in QT_BENHLY)
                {
                    if (char.IsLetter(ch)) soLanSai++;
                }
                if (soLanSai == 0)
                {
                    DS_Loi_XML8 = DS_Loi_XML8 + xuong_dong_tab + @"[11] QT_BENHLY [" + QT_BENHLY + "] trống ";
                    So_loi_XML++;
                }
                if (TOMTAT_KQ == "")
                {
                    DS_Loi_XML8 = DS_Loi_XML8 + xuong_dong_tab + @"[12]($) TOMTAT_KQ trống";
                    So_loi_XML++;
                }
                else
                {
                    // The limit is on UTF-8 bytes, not characters. An ASCII letter takes one byte
                    // and most accented Vietnamese letters take two or three, so 1,400 three-byte
                    // characters give 4,200 bytes and are reported. Because the test is >=,
                    // exactly 4,000 bytes is reported too.
                    int byteLength = Encoding.UTF8.GetByteCount(TOMTAT_KQ);
                    if (byteLength >= 4000)
                    {
                        DS_Loi_XML8 = DS_Loi_XML8 + xuong_dong_tab + @"[12]($) TOMTAT_KQ > 4000 ký tự";
                        So_loi_XML++;
                    }
                }
                if (PP_DIEUTRI == "")
                {
                    DS_Loi_XML8 = DS_Loi_XML8 + xuong_dong_tab + @"[13] PP_DIEUTRI trống";
                    So_loi_XML++;
                }
                if (KET_QUA_DTRI == "")
                {
                    DS_Loi_XML8 = DS_Loi_XML8 + xuong_dong_tab + @"[17] KET_QUA_DTRI trống";
                    So_loi_XML++;
                }
                if (MA_TTDV == "")
                {
                    DS_Loi_XML8 = DS_Loi_XML8 + xuong_dong_tab + @"[19] MA_TTDV trống";
                    So_loi_XML++;
                }
                if (NGAY_CT == "")
                {
                    DS_Loi_XML8 = DS_Loi_XML8 + xuong_dong_tab + @"[20] NGAY_CT trống";
                    So_loi_XML++;
                }

                // The same MA_TTDV lookup as in XML7: it runs only for a 10-character code while
                // Kiem_tra_MA_TTDV is "1", and it matches on MA_BHXH.
                if (MA_TTDV.Length == 10 && Kiem_tra_MA_TTDV == "1")
                {
                    Connection_130.Open();
                    try
                    {
                        var cmd_ttdv = new SqlCommand("SELECT * FROM DM_Nhan_Vien WHERE MA_BHXH = @maTtdv", Connection_130);
                        cmd_ttdv.Parameters.AddWithValue("@maTtdv", MA_TTDV);
                        var dr_ttdv = cmd_ttdv.ExecuteReader();
                        if (!dr_ttdv.Read())
                        {
                            DS_Loi_XML8 = DS_Loi_XML8 + xuong_dong_tab + "Mã Thủ trưởng đơn vị " + MA_TTDV + " chưa khai báo.";
                            So_loi_XML++;
                        }
                    }
                    catch (Exception ex)
                    {
                        Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E4061303:");
                    }
                    Connection_130.Close();
                }

            }
            catch (Exception ex)
            {
                Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E4061304:");
            }
            // The done notice goes out before luu_log_loi writes the results and resets
            // So_loi_XML. With no findings, DS_Loi_XML8 stays empty and is saved as an empty LOI.
            GuiVeMain("done", "XML8");
            luu_log_loi("8", DS_Loi_XML8, MA_LK);
        }

        /// <summary>
        /// Checks that each of the eleven XML10 fields after MA_LK is non-empty, then saves through
        /// luu_log_loi. Here a failure of the initial status update is shown through Thong_bao
        /// instead of being swallowed.
        /// </summary>
        public void Kiem_tra_XML10()
        {
            className = "Kiem_Tra_XML10";
            SqlConnection Connection_130 = new SqlConnection(connectionString_130);
            string sql = " UPDATE Log_loi_XML SET TRANG_THAI = 'CHECKER', LOI = N'XML10' WHERE XML='10'";
            SqlCommand cmd = new SqlCommand(sql, Connection_130);
            Connection_130.Open();
            try
            {
                cmd = new SqlCommand(sql, Connection_130);
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Lỗi cập nhật lỗi XML10");
            }
            Connection_130.Close();


            // Declared outside the try so the log file name is still available when reading
            // throws; in that case it stays empty.
            string MA_LK = "";
            try
            {
                var dict = Doc_XML(@"Temp_xml\" + HamDungChung.DocMaHoSo() + "_XML10.xml");
                MA_LK = dict.ContainsKey("MA_LK") ? dict["MA_LK"] : "";
                string SO_SERI = dict.ContainsKey("SO_SERI") ? dict["SO_SERI"] : "";
                string SO_CT = dict.ContainsKey("SO_CT") ? dict["SO_CT"] : "";
                string SO_NGAY = dict.ContainsKey("SO_NGAY") ? dict["SO_NGAY"] : "";
                string DON_VI = dict.ContainsKey("DON_VI") ? dict["DON_VI"] : "";
                string CHAN_DOAN_RV = dict.ContainsKey("CHAN_DOAN_RV") ? dict["CHAN_DOAN_RV"] : "";
                string TU_NGAY = dict.ContainsKey("TU_NGAY") ? dict["TU_NGAY"] : "";
                string DEN_NGAY = dict.ContainsKey("DEN_NGAY") ? dict["DEN_NGAY"] : "";
                string MA_TTDV = dict.ContainsKey("MA_TTDV") ? dict["MA_TTDV"] : "";
                string TEN_BS = dict.ContainsKey("TEN_BS") ? dict["TEN_BS"] : "";
                string MA_BS = dict.ContainsKey("MA_BS") ? dict["MA_BS"] : "";
                string NGAY_CT = dict.ContainsKey("NGAY_CT") ? dict["NGAY_CT"] : "";
                if (MA_LK_XML01 != MA_LK) { GuiVeMain(MA_LK, "STOP"); }
                if (SO_SERI == "")
                {
                    DS_Loi_XML10 = DS_Loi_XML10 + xuong_dong_tab + @"[2] SO_SERI trống";
                    So_loi_XML++;
                }
                if (SO_CT == "")
                {
                    DS_Loi_XML10 = DS_Loi_XML10 + xuong_dong_tab + @"[3] SO_CT trống";
                    So_loi_XML++;
                }
                if (SO_NGAY == "")
                {
                    DS_Loi_XML10 = DS_Loi_XML10 + xuong_dong_tab + @"[4] SO_NGAY trống";
                    So_loi_XML++;
                }
                if (DON_VI == "")
                {
                    DS_Loi_XML10 = DS_Loi_XML10 + xuong_dong_tab + @"[5] DON_VI trống";
                    So_loi_XML++;
                }
                if (CHAN_DOAN_RV == "")
                {
                    DS_Loi_XML10 = DS_Loi_XML10 + xuong_dong_tab + @"[6] CHAN_DOAN_RV trống";
                    So_loi_XML++;
                }
                if (TU_NGAY == "")
                {
                    DS_Loi_XML10 = DS_Loi_XML10 + xuong_dong_tab + @"[7] TU_NGAY trống";
                    So_loi_XML++;
                }
                if (DEN_NGAY == "")
                {
                    DS_Loi_XML10 = DS_Loi_XML10 + xuong_dong_tab + @"[8] DEN_NGAY trống";
                    So_loi_XML++;
                }
                if (MA_TTDV == "")
                {
                    DS_Loi_XML10 = DS_Loi_XML10 + xuong_dong_tab + @"[9] MA_TTDV trống";
                    So_loi_XML++;
                }
                if (TEN_BS == "")
                {
                    DS_Loi_XML10 = DS_Loi_XML10 + xuong_dong_tab + @"[10] TEN_BS trống";
                    So_loi_XML++;
                }
                if (MA_BS == "")
                {
                    DS_Loi_XML10 = DS_Loi_XML10 + xuong_dong_tab + @"[11] MA_BS trống";
                    So_loi_XML++;
                }
                if (NGAY_CT == "")
                {
                    DS_Loi_XML10 = DS_Loi_XML10 + xuong_dong_tab + @"[12] NGAY_CT trống";
                    So_loi_XML++;
                }
            }
            catch (Exception ex)
            {
                Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E4061306:");
            }

            // An empty list becomes OK before luu_log_loi saves it. For example, an XML10 where
            // only SO_CT is empty saves one [3] entry with SO_LOI 1, provided the counter came in
            // at zero.
            if (DS_Loi_XML10 == "")
            {
                DS_Loi_XML10 = "OK";
            }
            luu_log_loi("10", DS_Loi_XML10, MA_LK);
            GuiVeMain("done", "XML10");
        }

        /// <summary>
        /// Checks XML11's required fields and requires MA_BS to be a 10-character number.
        /// NGUYENNHAN_DINHCHI and TUOI_THAI are required only when MA_DINH_CHI_THAI is "1", as in
        /// XML7. Results are written twice with the same list and count: first by the batch at the
        /// end of this method, then by luu_log_loi.
        /// </summary>
        public void Kiem_tra_XML11()
        {
            className = "Kiem_Tra_XML11";
            // CapNhatTrangThaiLog shows and swallows its own failures, so the check goes on even
            // if the status row can't be updated.
            CapNhatTrangThaiLog("11", "CHECKER", "XML11");

            string MA_LK = "";
            try
            {
                var dict = Doc_XML(@"Temp_xml\" + HamDungChung.DocMaHoSo() + "_XML11.xml");
                MA_LK = dict.ContainsKey("MA_LK") ? dict["MA_LK"] : "";
                // Same value as MA_LK; the emptiness test below uses this copy.
                string MA_LK_2 = dict.ContainsKey("MA_LK") ? dict["MA_LK"] : "";
                string SO_CT = dict.ContainsKey("SO_CT") ? dict["SO_CT"] : "";
                string SO_SERI = dict.ContainsKey("SO_SERI") ? dict["SO_SERI"] : "";
                string SO_KCB = dict.ContainsKey("SO_KCB") ? dict["SO_KCB"] : "";
                string DON_VI = dict.ContainsKey("DON_VI") ? dict["DON_VI"] : "";
                string MA_BHXH = dict.ContainsKey("MA_BHXH") ? dict["MA_BHXH"] : "";
                string CHAN_DOAN_RV = dict.ContainsKey("CHAN_DOAN_RV") ? dict["CHAN_DOAN_RV"] : "";
                string PP_DIEUTRI = dict.ContainsKey("PP_DIEUTRI") ? dict["PP_DIEUTRI"] : "";
                string NGUYENNHAN_DINHCHI = dict.ContainsKey("NGUYENNHAN_DINHCHI") ? dict["NGUYENNHAN_DINHCHI"] : "";
                string MA_DINH_CHI_THAI = dict.ContainsKey("MA_DINH_CHI_THAI") ? dict["MA_DINH_CHI_THAI"] : "";
                string TUOI_THAI = dict.ContainsKey("TUOI_THAI") ? dict["TUOI_THAI"] : "";
                string SO_NGAY_NGHI = dict.ContainsKey("SO_NGAY_NGHI") ? dict["SO_NGAY_NGHI"] : "";
                string TU_NGAY = dict.ContainsKey("TU_NGAY") ? dict["TU_NGAY"] : "";
                string DEN_NGAY = dict.ContainsKey("DEN_NGAY") ? dict["DEN_NGAY"] : "";
                string MA_TTDV = dict.ContainsKey("MA_TTDV") ? dict["MA_TTDV"] : "";
                string MA_BS = dict.ContainsKey("MA_BS") ? dict["MA_BS"] : "";
                string NGAY_CT = dict.ContainsKey("NGAY_CT") ? dict["NGAY_CT"] : "";
                if (MA_LK_XML01 != MA_LK) { GuiVeMain(MA_LK, "STOP"); }
                if (MA_LK_2 == "")
                {
                    DS_Loi_XML11 = DS_Loi_XML11 + xuong_dong_tab + @"[1] MA_LK trống";
                    So_loi_XML++;
                }
                if (SO_CT == "")
                {
                    DS_Loi_XML11 = DS_Loi_XML11 + xuong_dong_tab + @"[2] SO_CT trống";
                    So_loi_XML++;
                }
                if (SO_SERI == "")
                {
                    DS_Loi_XML11 = DS_Loi_XML11 + xuong_dong_tab + @"[3] SO_SERI trống";
                    So_loi_XML++;
                }
                if (SO_KCB == "")
                {
                    DS_Loi_XML11 = DS_Loi_XML11 + xuong_dong_tab + @"[4] SO_KCB trống";
                    So_loi_XML++;
                }
                if (DON_VI == "")
                {
                    DS_Loi_XML11 = DS_Loi_XML11 + xuong_dong_tab + @"[5] DON_VI trống";
                    So_loi_XML++;
                }
                if (MA_BHXH == "")
                {
                    DS_Loi_XML11 = DS_Loi_XML11 + xuong_dong_tab + @"[6] MA_BHXH trống";
                    So_loi_XML++;
                }
                if (CHAN_DOAN_RV == "")
                {
                    DS_Loi_XML11 = DS_Loi_XML11 + xuong_dong_tab + @"[8] CHAN_DOAN_RV trống";
                    So_loi_XML++;
                }
                if (PP_DIEUTRI == "")
                {
                    DS_Loi_XML11 = DS_Loi_XML11 + xuong_dong_tab + @"[9] PP_DIEUTRI trống";
                    So_loi_XML++;
                }
                if (NGUYENNHAN_DINHCHI == "" && MA_DINH_CHI_THAI == "1")
                {
                    DS_Loi_XML11 = DS_Loi_XML11 + xuong_dong_tab + @"[11] NGUYENNHAN_DINHCHI trống";
                    So_loi_XML++;
                }
                if (TUOI_THAI == "" && MA_DINH_CHI_THAI == "1")
                {
                    DS_Loi_XML11 = DS_Loi_XML11 + xuong_dong_tab + @"[12] TUOI_THAI trống";
                    So_loi_XML++;
                }
                if (SO_NGAY_NGHI == "")
                {
                    DS_Loi_XML11 = DS_Loi_XML11 + xuong_dong_tab + @"[13] SO_NGAY_NGHI trống";
                    So_loi_XML++;
                }
                if (TU_NGAY == "")
                {
                    DS_Loi_XML11 = DS_Loi_XML11 + xuong_dong_tab + @"[14] TU_NGAY trống";
                    So_loi_XML++;
                }
                if (DEN_NGAY == "")
                {
                    DS_Loi_XML11 = DS_Loi_XML11 + xuong_dong_tab + @"[15] DEN_NGAY trống";
                    So_loi_XML++;
                }
                if (MA_TTDV == "")
                {
                    DS_Loi_XML11 = DS_Loi_XML11 + xuong_dong_tab + @"[18] MA_TTDV trống Cổng GĐBH không nhận hỗ sơ";
                    So_loi_XML++;
                }               
                if (MA_BS == "")
                {
                    DS_Loi_XML11 = DS_Loi_XML11 + xuong_dong_tab + @"[19] MA_BS trống";
                    So_loi_XML++;
                }
                // A 10-digit code passes. "12345" is numeric but only 5 characters long, so it is
                // reported. "AB12345678" fails float.Parse and gets the same message through the
                // catch, so both kinds of error read the same in the list.
                if (MA_BS != "")
                {
                    try
                    {
                        float kiem_tra = float.Parse(MA_BS);
                        if (MA_BS.Length != 10)
                        {
                            DS_Loi_XML11 = DS_Loi_XML11 + xuong_dong_tab + @"[19] MA_BS [" + MA_BS + "] sai định dạng";
                            So_loi_XML++;
                        }

                    }
                    catch
                    {
                        DS_Loi_XML11 = DS_Loi_XML11 + xuong_dong_tab + @"[19] MA_BS [" + MA_BS + "] sai định dạng";
                        So_loi_XML++;
                    }
                }
                if (NGAY_CT == "")
                {
                    DS_Loi_XML11 = DS_Loi_XML11 + xuong_dong_tab + @"[20] NGAY_CT trống";
                    So_loi_XML++;
                }
            }
            catch (Exception ex)
            {
                Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E4061306:");
            }

            if (DS_Loi_XML11 == "")
            {
                DS_Loi_XML11 = "OK";

            }
            // A new connection for the closing batch. SO_LOI and the time are formatted into the
            // SQL text, and the list is passed as @loi.
            SqlConnection Connection_130 = new SqlConnection(connectionString_130);
            string sql = @"UPDATE TRANG_THAI_KIEM_TRA SET NGAY_KT ='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' WHERE XML='11' UPDATE Log_loi_XML SET LOI = @loi,SO_LOI = '" + So_loi_XML.ToString() + "', TRANG_THAI = N'DONE' WHERE XML='11'";

            SqlCommand cmd = new SqlCommand(sql, Connection_130);
            cmd.Parameters.AddWithValue("@loi", DS_Loi_XML11);
            Connection_130.Open();
            try
            {
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E4061307:");
            }
            Connection_130.Close();
            // luu_log_loi then saves the temp log file and writes the same two tables again with
            // identical values before resetting the counter.
            luu_log_loi("11", DS_Loi_XML11, MA_LK);
            GuiVeMain("done", "XML11");
        }

        /// <summary>
        /// Checks that 29 named XML12 fields are non-empty and numbers each finding by the field's
        /// position in the list below, then writes the results in one batch. Doc_XML is called
        /// outside the try here, so a malformed file throws to CHAY_KIEM_TRA's per-part handler and
        /// nothing is written for XML12.
        /// </summary>
        public void Kiem_tra_XML12()
        {
            className = "Kiem_Tra_XML12";
            SqlConnection Connection_130 = new SqlConnection(connectionString_130);
            string sql = " UPDATE Log_loi_XML SET TRANG_THAI = 'CHECKER', LOI = N'XML12' WHERE XML='12'";
            SqlCommand cmd = new SqlCommand(sql, Connection_130);
            Connection_130.Open();
            try
            {
                cmd = new SqlCommand(sql, Connection_130);
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                Thong_bao(sql + xuong_dong_tab + ex.Message + "\r\n" + ex.StackTrace, "Lỗi cập nhật lỗi XML12");
            }
            Connection_130.Close();
            var dict = Doc_XML(@"Temp_xml\" + HamDungChung.DocMaHoSo() + "_XML12.xml");
            try
            {
                string MA_LK = dict.ContainsKey("MA_LK") ? dict["MA_LK"] : "";
                if (MA_LK_XML01 != MA_LK) { GuiVeMain(MA_LK, "STOP"); }
                // Missing tags become empty strings here, so absent fields and empty fields are
                // reported the same way.
                var requiredFields = new Dictionary<string, string>
                {
                    { "NGUOI_CHU_TRI", dict.ContainsKey("NGUOI_CHU_TRI") ? dict["NGUOI_CHU_TRI"] : "" },
                    { "CHUC_VU", dict.ContainsKey("CHUC_VU") ? dict["CHUC_VU"] : "" },
                    { "NGAY_HOP", dict.ContainsKey("NGAY_HOP") ? dict["NGAY_HOP"] : "" },
                    { "HO_TEN", dict.ContainsKey("HO_TEN") ? dict["HO_TEN"] : "" },
                    { "NGAY_SINH", dict.ContainsKey("NGAY_SINH") ? dict["NGAY_SINH"] : "" },
                    { "SO_CCCD", dict.ContainsKey("SO_CCCD") ? dict["SO_CCCD"] : "" },
                    { "NGAY_CAP_CCCD", dict.ContainsKey("NGAY_CAP_CCCD") ? dict["NGAY_CAP_CCCD"] : "" },
                    { "NOI_CAP_CCCD", dict.ContainsKey("NOI_CAP_CCCD") ? dict["NOI_CAP_CCCD"] : "" },
                    { "DIA_CHI", dict.ContainsKey("DIA_CHI") ? dict["DIA_CHI"] : "" },
                    { "MATINH_CU_TRU", dict.ContainsKey("MATINH_CU_TRU") ? dict["MATINH_CU_TRU"] : "" },
                    { "MAHUYEN_CU_TRU", dict.ContainsKey("MAHUYEN_CU_TRU") ? dict["MAHUYEN_CU_TRU"] : "" },
                    { "MAXA_CU_TRU", dict.ContainsKey("MAXA_CU_TRU") ? dict["MAXA_CU_TRU"] : "" },
                    { "MA_BHXH", dict.ContainsKey("MA_BHXH") ? dict["MA_BHXH"] : "" },
                    { "DIEN_THOAI", dict.ContainsKey("DIEN_THOAI") ? dict["DIEN_THOAI"] : "" },
                    { "MA_DOI_TUONG", dict.ContainsKey("MA_DOI_TUONG") ? dict["MA_DOI_TUONG"] : "" },
                    { "KHAM_GIAM_DINH", dict.ContainsKey("KHAM_GIAM_DINH") ? dict["KHAM_GIAM_DINH"] : "" },
                    { "SO_BIEN_BAN", dict.ContainsKey("SO_BIEN_BAN") ? dict["SO_BIEN_BAN"] : "" },
                    { "DANG_HUONG_CHE_DO", dict.ContainsKey("DANG_HUONG_CHE_DO") ? dict["DANG_HUONG_CHE_DO"] : "" },
                    { "NGAY_CHUNG_TU", dict.ContainsKey("NGAY_CHUNG_TU") ? dict["NGAY_CHUNG_TU"] : "" },
                    { "SO_GIAY_GIOI_THIEU", dict.ContainsKey("SO_GIAY_GIOI_THIEU") ? dict["SO_GIAY_GIOI_THIEU"] : "" },
                    { "NGAY_DE_NGHI", dict.ContainsKey("NGAY_DE_NGHI") ? dict["NGAY_DE_NGHI"] : "" },
                    { "MA_DONVI", dict.ContainsKey("MA_DONVI") ? dict["MA_DONVI"] : "" },
                    { "GIOI_THIEU_CUA", dict.ContainsKey("GIOI_THIEU_CUA") ? dict["GIOI_THIEU_CUA"] : "" },
                    { "KET_QUA_KHAM", dict.ContainsKey("KET_QUA_KHAM") ? dict["KET_QUA_KHAM"] : "" },
                    { "SO_VAN_BAN_CAN_CU", dict.ContainsKey("SO_VAN_BAN_CAN_CU") ? dict["SO_VAN_BAN_CAN_CU"] : "" },
                    { "TYLE_TTCT_MOI", dict.ContainsKey("TYLE_TTCT_MOI") ? dict["TYLE_TTCT_MOI"] : "" },
                    { "TONG_TYLE_TTCT", dict.ContainsKey("TONG_TYLE_TTCT") ? dict["TONG_TYLE_TTCT"] : "" },
                    { "DE_NGHI", dict.ContainsKey("DE_NGHI") ? dict["DE_NGHI"] : "" },
                    { "DUOC_XACDINH", dict.ContainsKey("DUOC_XACDINH") ? dict["DUOC_XACDINH"] : "" }
                };
                // The number printed is a running count of the entries as they are enumerated, not
                // a stored value. With the listed order, an empty SO_CCCD (sixth entry) is
                // reported as [6] and an empty DUOC_XACDINH as [29].
                int fieldIndex = 1; // Bắt đầu từ trường số 1
                foreach (var field in requiredFields)
                {
                    // IsNullOrWhiteSpace also treats whitespace-only text as empty, although
                    // Doc_XML has already trimmed the values.
                    if (string.IsNullOrWhiteSpace(field.Value))
                    {
                        DS_Loi_XML12 = DS_Loi_XML12 + xuong_dong_tab + $"[{fieldIndex}] {field.Key} trống";
                        So_loi_XML++;
                    }
                    fieldIndex++; // Tăng trường số sau mỗi trường
                }


            }
            catch (Exception ex)
            {
                Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E4061306:");
            }

            if (DS_Loi_XML12 == "")
            {
                DS_Loi_XML12 = "OK";

            }
            // Same batch as in XML6: check time in TRANG_THAI_KIEM_TRA; list, count and DONE in
            // Log_loi_XML.
            sql = @"UPDATE TRANG_THAI_KIEM_TRA SET NGAY_KT ='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' WHERE XML='12' UPDATE Log_loi_XML SET LOI = @loi,SO_LOI = '" + So_loi_XML.ToString() + "', TRANG_THAI = N'DONE' WHERE XML='12'";

            cmd = new SqlCommand(sql, Connection_130);
            Connection_130.Open();
            try
            {
                cmd = new SqlCommand(sql, Connection_130);
                cmd.Parameters.AddWithValue("@loi", DS_Loi_XML12);
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E4061307:");
            }
            Connection_130.Close();
            // Reset after the write so the saved SO_LOI belongs to XML12.
            So_loi_XML = 0;
            GuiVeMain("done", "XML12");
        }

        /// <summary>
        /// Checks XML13's required fields, the length of MA_TTDV, the byte size of TOMTAT_KQ and
        /// XML1's MA_LOAI_RV, then sends done and saves through luu_log_loi. Exceptions during the
        /// check go to the software log through save_loi_phan_mem rather than to a message box.
        /// </summary>
        public void Kiem_tra_XML13()
        {
            className = "Kiem_Tra_XML13";
            string MA_LK = "";
            SqlConnection Connection_130 = new SqlConnection(connectionString_130);
            string sql = " UPDATE Log_loi_XML SET TRANG_THAI = 'CHECKER', LOI = N'XML13' WHERE XML='13'";
            SqlCommand cmd = new SqlCommand(sql, Connection_130);
            Connection_130.Open();
            try
            {
                cmd = new SqlCommand(sql, Connection_130);
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                Thong_bao(sql + xuong_dong_tab + ex.Message + "\r\n" + ex.StackTrace, "Lỗi cập nhật lỗi XML13");
            }
            Connection_130.Close();
            try
            {
                var dict = Doc_XML(@"Temp_xml\" + HamDungChung.DocMaHoSo() + "_XML13.xml");
                MA_LK = dict.ContainsKey("MA_LK") ? dict["MA_LK"] : "";
                string SO_HOSO = dict.ContainsKey("SO_HOSO") ? dict["SO_HOSO"] : "";
                string SO_CHUYENTUYEN = dict.ContainsKey("SO_CHUYENTUYEN") ? dict["SO_CHUYENTUYEN"] : "";
                string GIAY_CHUYEN_TUYEN = dict.ContainsKey("GIAY_CHUYEN_TUYEN") ? dict["GIAY_CHUYEN_TUYEN"] : "";
                string MA_CSKCB = dict.ContainsKey("MA_CSKCB") ? dict["MA_CSKCB"] : "";
                string MA_NOI_DI = dict.ContainsKey("MA_NOI_DI") ? dict["MA_NOI_DI"] : "";
                string MA_NOI_DEN = dict.ContainsKey("MA_NOI_DEN") ? dict["MA_NOI_DEN"] : "";
                string HO_TEN = dict.ContainsKey("HO_TEN") ? dict["HO_TEN"] : "";
                string NGAY_SINH = dict.ContainsKey("NGAY_SINH") ? dict["NGAY_SINH"] : "";
                string GIOI_TINH = dict.ContainsKey("GIOI_TINH") ? dict["GIOI_TINH"] : "";
                string MA_QUOCTICH = dict.ContainsKey("MA_QUOCTICH") ? dict["MA_QUOCTICH"] : "";
                string MA_DANTOC = dict.ContainsKey("MA_DANTOC") ? dict["MA_DANTOC"] : "";
                string MA_NGHE_NGHIEP = dict.ContainsKey("MA_NGHE_NGHIEP") ? dict["MA_NGHE_NGHIEP"] : "";
                string DIA_CHI = dict.ContainsKey("DIA_CHI") ? dict["DIA_CHI"] : "";
                string MA_THE_BHYT = dict.ContainsKey("MA_THE_BHYT") ? dict["MA_THE_BHYT"] : "";
                string GT_THE_DEN = dict.ContainsKey("GT_THE_DEN") ? dict["GT_THE_DEN"] : "";
                string NGAY_VAO = dict.ContainsKey("NGAY_VAO") ? dict["NGAY_VAO"] : "";
                string NGAY_VAO_NOI_TRU = dict.ContainsKey("NGAY_VAO_NOI_TRU") ? dict["NGAY_VAO_NOI_TRU"] : "";
                string NGAY_RA = dict.ContainsKey("NGAY_RA") ? dict["NGAY_RA"] : "";
                string DAU_HIEU_LS = dict.ContainsKey("DAU_HIEU_LS") ? dict["DAU_HIEU_LS"] : "";
                string CHAN_DOAN_RV = dict.ContainsKey("CHAN_DOAN_RV") ? dict["CHAN_DOAN_RV"] : "";
                string QT_BENHLY = dict.ContainsKey("QT_BENHLY") ? dict["QT_BENHLY"] : "";
                string TOMTAT_KQ = dict.ContainsKey("TOMTAT_KQ") ? dict["TOMTAT_KQ"] : "";
                string PP_DIEUTRI = dict.ContainsKey("PP_DIEUTRI") ? dict["PP_DIEUTRI"] : "";
                string MA_BENH_CHINH = dict.ContainsKey("MA_BENH_CHINH") ? dict["MA_BENH_CHINH"] : "";
                string MA_BENH_KT = dict.ContainsKey("MA_BENH_KT") ? dict["MA_BENH_KT"] : "";
                string MA_BENH_YHCT = dict.ContainsKey("MA_BENH_YHCT") ? dict["MA_BENH_YHCT"] : "";
                string TEN_DICH_VU = dict.ContainsKey("TEN_DICH_VU") ? dict["TEN_DICH_VU"] : "";
                string TEN_THUOC = dict.ContainsKey("TEN_THUOC") ? dict["TEN_THUOC"] : "";
                string PP_DIEU_TRI = dict.ContainsKey("PP_DIEU_TRI") ? dict["PP_DIEU_TRI"] : "";
                string MA_LOAI_RV = dict.ContainsKey("MA_LOAI_RV") ? dict["MA_LOAI_RV"] : "";
                string MA_LYDO_CT = dict.ContainsKey("MA_LYDO_CT") ? dict["MA_LYDO_CT"] : "";
                string HUONG_DIEU_TRI = dict.ContainsKey("HUONG_DIEU_TRI") ? dict["HUONG_DIEU_TRI"] : "";
                string PHUONGTIEN_VC = dict.ContainsKey("PHUONGTIEN_VC") ? dict["PHUONGTIEN_VC"] : "";
                string HOTEN_NGUOI_HT = dict.ContainsKey("HOTEN_NGUOI_HT") ? dict["HOTEN_NGUOI_HT"] : "";
                string CHUCDANH_NGUOI_HT = dict.ContainsKey("CHUCDANH_NGUOI_HT") ? dict["CHUCDANH_NGUOI_HT"] : "";
                string MA_BAC_SI = dict.ContainsKey("MA_BAC_SI") ? dict["MA_BAC_SI"] : "";
                string MA_TTDV = dict.ContainsKey("MA_TTDV") ? dict["MA_TTDV"] : "";
                string DU_PHONG = dict.ContainsKey("DU_PHONG") ? dict["DU_PHONG"] : "";

                // STOP is raised on a MA_LK mismatch, and also whenever XML1's MA_LOAI_RV is
                // longer than one character.
                if (MA_LK_XML01 != MA_LK || MA_LOAI_RV_XML01.Length > 1) { GuiVeMain(MA_LK, "STOP"); }

                // Cases for XML1's MA_LOAI_RV: "2" or "5" pass, while "3" or an empty value are
                // reported. A value of two or more characters, such as "12", is not reported here;
                // it raised STOP above instead.
                if (MA_LOAI_RV_XML01 != "2" && MA_LOAI_RV_XML01 != "5" && MA_LOAI_RV_XML01.Length < 2)
                {
                    DS_Loi_XML13 = DS_Loi_XML13 + xuong_dong_tab + "MA_LOAI_RV trong XML01 [" + MA_LOAI_RV_XML01 + "] không đúng";
                    So_loi_XML++;
                }


                if (SO_HOSO == "")
                {
                    DS_Loi_XML13 = DS_Loi_XML13 + xuong_dong_tab + @"[2] SO_HOSO trống";
                    So_loi_XML++;
                }
                if (SO_CHUYENTUYEN == "")
                {
                    DS_Loi_XML13 = DS_Loi_XML13 + xuong_dong_tab + @"[3] SO_CHUYENTUYEN trống";
                    So_loi_XML++;
                }
                if (GIAY_CHUYEN_TUYEN == "")
                {
                    DS_Loi_XML13 = DS_Loi_XML13 + xuong_dong_tab + @"[4] GIAY_CHUYEN_TUYEN trống";
                    So_loi_XML++;
                }
                if (HO_TEN == "")
                {
                    DS_Loi_XML13 = DS_Loi_XML13 + xuong_dong_tab + @"[8] HO_TEN trống";
                    So_loi_XML++;
                }

                if (DAU_HIEU_LS == "")
                {
                    DS_Loi_XML13 = DS_Loi_XML13 + xuong_dong_tab + @"[20] DAU_HIEU_LS trống";
                    So_loi_XML++;
                }
                if (QT_BENHLY == "")
                {
                    DS_Loi_XML13 = DS_Loi_XML13 + xuong_dong_tab + @"[22] QT_BENHLY trống";
                    So_loi_XML++;
                }
                if (TOMTAT_KQ == "")
                {
                    DS_Loi_XML13 = DS_Loi_XML13 + xuong_dong_tab + @"[23] TOMTAT_KQ trống";
                    So_loi_XML++;
                }
                else
                {
                    // UTF-8 byte count, not character count. The finding quotes the count, and
                    // exactly 4,000 bytes is already reported because the test is >=.
                    int do_dai_byte = System.Text.Encoding.UTF8.GetByteCount(TOMTAT_KQ);
                    if (do_dai_byte >= 4000)
                    {
                        DS_Loi_XML13 = DS_Loi_XML13 + xuong_dong_tab + @"[23] $ TOMTAT_KQ chứa " + do_dai_byte.ToString() + " ký tự (Số ký tự vượt quá 4000 ký tự, cổng GĐBH từ chối nhận hồ sơ)";
                        So_loi_XML++;
                    }
                }
                if (TEN_DICH_VU == "")
                {
                    DS_Loi_XML13 = DS_Loi_XML13 + xuong_dong_tab + @"[28] TEN_DICH_VU trống";
                    So_loi_XML++;
                }
                if (MA_LYDO_CT == "")
                {
                    DS_Loi_XML13 = DS_Loi_XML13 + xuong_dong_tab + @"[32] MA_LYDO_CT trống";
                    So_loi_XML++;
                }
                if (HUONG_DIEU_TRI == "")
                {
                    DS_Loi_XML13 = DS_Loi_XML13 + xuong_dong_tab + @"[33] HUONG_DIEU_TRI trống";
                    So_loi_XML++;
                }
                if (PHUONGTIEN_VC == "")
                {
                    DS_Loi_XML13 = DS_Loi_XML13 + xuong_dong_tab + @"[34] PHUONGTIEN_VC trống";
                    So_loi_XML++;
                }               
                if (MA_BAC_SI == "")
                {
                    DS_Loi_XML13 = DS_Loi_XML13 + xuong_dong_tab + @"[37] MA_BAC_SI trống";
                    So_loi_XML++;
                }
                if (MA_TTDV == "")
                {
                    DS_Loi_XML13 = DS_Loi_XML13 + xuong_dong_tab + @"[38] MA_TTDV trống";
                    So_loi_XML++;
                }
                // A non-empty MA_TTDV must be exactly 10 characters long. For example, 9
                // characters give a [38] format entry, while an empty value gives only the [38]
                // empty entry above.
                if (MA_TTDV != "" && MA_TTDV.Length != 10)
                {
                    DS_Loi_XML13 = DS_Loi_XML13 + xuong_dong_tab + @"[38] MA_TTDV [" + MA_TTDV + "] không đúng định dạng";
                    So_loi_XML++;
                }
            }
            catch (Exception ex)
            {
                save_loi_phan_mem("Mã lỗi E4061306: " + ex.Message + "\r\n" + ex.StackTrace);
            }
            // Done is sent before luu_log_loi saves. No empty-to-OK step is applied here, so a
            // clean XML13 is saved with an empty LOI.
            GuiVeMain("done", "XML13");
            luu_log_loi("13", DS_Loi_XML13, MA_LK);
        }

        /// <summary>
        /// Screens XML14 for more than one CHI_TIEU_GIAYHEN_KHAMLAI entry. With two or more, it
        /// writes a single finding that lists each entry's doctor and appointment time, then
        /// returns. Otherwise it reloads settings and runs the field checks in Kiem_Tra_XML14.
        /// </summary>
        public void KIEM_TRA_CAU_TRUC_XML_14()
        {
            
            string MA_LK = "";
            className = "Kiem_Tra_XML14";           
            string xmlPath = @"Temp_xml\" + HamDungChung.DocMaHoSo() + "_XML14.xml";
            // One anonymous object per entry, read back later through dynamic. STT numbers the
            // entries from 1 in file order.
            var columns = new List<object>();
            int championCount = 0;

            try
            {
                using (SqlConnection connection = new SqlConnection(connectionString_130))
                {
                    connection.Open();
                    // Inserts a new TRANG_THAI_KIEM_TRA row for part 14 with the start time before
                    // the file is read. The later updates in this method and in Kiem_Tra_XML14
                    // match rows on XML = '14'.
                    string sql = "INSERT INTO TRANG_THAI_KIEM_TRA (XML, Thread, NGAY_BD) VALUES ('14', 'XML14', @NgayBD)";
                    using (SqlCommand cmd = new SqlCommand(sql, connection))
                    {
                        cmd.Parameters.AddWithValue("@NgayBD", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                        cmd.ExecuteNonQuery();
                    }
                }

                if (System.IO.File.Exists(xmlPath))
                {
                    // The root element is serialised and, unless the text starts exactly with
                    // <GIAY_HEN>, wrapped in a GIAY_HEN element, so a bare entry and a list of
                    // entries both end up as children of one root. For example, a file whose root
                    // is a single CHI_TIEU_GIAYHEN_KHAMLAI becomes one child, and championCount is
                    // 1.
                    string xmlContent = XDocument.Load(xmlPath).Root.ToString();
                    if (!xmlContent.StartsWith("<GIAY_HEN>")) xmlContent = "<GIAY_HEN>" + xmlContent + "</GIAY_HEN>";

                    XElement root = XElement.Parse(xmlContent);
                    var list = root.Elements("CHI_TIEU_GIAYHEN_KHAMLAI");
                    // A missing file leaves championCount at 0, which falls through to the field
                    // checks below.
                    championCount = list.Count();
                    int stt = 1;
                    foreach (var item in list)
                    {
                        columns.Add(new
                        {
                            STT = stt++,
                            MA_BAC_SI = item.Element("MA_BAC_SI")?.Value ?? "",
                            MA_LK = item.Element("MA_LK")?.Value ?? "",
                            NGAY_HEN_KL = item.Element("NGAY_HEN_KL")?.Value ?? ""
                        });
                    }
                }
                // Only a count above one takes this branch. For example, three entries produce a
                // heading line, a line stating three appointments, and three numbered per-entry
                // lines.
                if (championCount > 1)
                {
                    So_loi_XML++;
                    // So_loi_XML is raised once for the whole case, however many entries there
                    // are, and the heading shows its value after that increment.
                    string thongbao = $"* XML 14 - Giấy hẹn khám lại ({So_loi_XML} lỗi)";
                    string columnsInfo = $"* Bệnh nhân có {championCount} giấy hẹn khám lại, cổng BHYT từ chối tiếp nhận hồ sơ ($)";
                    DS_Loi_XML14 += xuong_dong_tab + thongbao + "\r\n";
                    DS_Loi_XML14 += xuong_dong_tab + columnsInfo + "\r\n";

                    // Thêm informationChampion
                    StringBuilder informationChampion = new StringBuilder();
                    foreach (dynamic column in columns)
                    {
                        // The doctor's name comes from DM_Nhan_Vien matched on MACCHN; an unknown
                        // code yields an empty name in the line.
                        string maBacSi = LAY_THONG_TIN_NHAN_VIEN(column.MA_BAC_SI, "HO_TEN");
                        // Định dạng lại ngày giờ NGAY_HEN_KL
                        string ngayHenFormatted = "";
                        DateTime ngayHenDateTime = default(DateTime);
                        // NGAY_HEN_KL is shown only when it matches yyyyMMddHHmm exactly,
                        // reformatted as HH:mm dd/MM/yyyy. Any other text leaves the time blank in
                        // the line instead of throwing.
                        if (DateTime.TryParseExact(column.NGAY_HEN_KL, "yyyyMMddHHmm", null, System.Globalization.DateTimeStyles.None, out ngayHenDateTime))
                        {
                            ngayHenFormatted = ngayHenDateTime.ToString("HH:mm dd/MM/yyyy");
                        }
                        informationChampion.AppendLine(xuong_dong_tab + $"- Lần {column.STT}: Bác sĩ: {maBacSi} ({column.MA_BAC_SI}), Ngày hẹn: {ngayHenFormatted}");
                    }
                    DS_Loi_XML14 += xuong_dong_tab + informationChampion.ToString();

                    // Cập nhật trạng thái log và log lỗi
                    using (SqlConnection connection = new SqlConnection(connectionString_130))
                    {
                        connection.Open();
                        string sql = @"
                                    UPDATE TRANG_THAI_KIEM_TRA 
                                    SET NGAY_KT = @ngaykt 
                                    WHERE XML = '14';

                                    UPDATE Log_loi_XML 
                                    SET LOI = @loi, SO_LOI = @so_loi, TRANG_THAI = N'DONE' 
                                    WHERE XML = '14';";
                        using (SqlCommand cmd = new SqlCommand(sql, connection))
                        {
                            cmd.Parameters.AddWithValue("@ngaykt", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                            cmd.Parameters.AddWithValue("@loi", string.IsNullOrEmpty(DS_Loi_XML14) ? "" : DS_Loi_XML14);
                            cmd.Parameters.AddWithValue("@so_loi", Convert.ToInt32(So_loi_XML));
                            cmd.ExecuteNonQuery();
                        }
                    }
                    // luu_log_loi writes the same tables again and saves the temp log file. MA_LK
                    // is still empty on this path, so the file is named _XML14.txt.
                    luu_log_loi("14", DS_Loi_XML14, MA_LK);
                    GuiVeMain("done", "XML14");
                    return;
                }
                // Settings are reloaded immediately before the single-entry field checks.
                load_setting();
                Kiem_Tra_XML14();
            }
            catch (Exception ex)
            {
                Thong_bao(ex.Message + "\r\n" + ex.StackTrace + "\r\n" + ex.StackTrace, "Mã lỗi E4061303:");
            }
        }

        /// <summary>
        /// Checks the fields of a single-entry XML14: required values, MA_DOITUONG_KCB against the
        /// XML01 table, and that the appointment is not earlier than discharge. Doc_XML reads only
        /// the root's direct children, so the fields are found only when they sit directly under
        /// the file's root element.
        /// </summary>
        public void Kiem_Tra_XML14()
        {
            string MA_LK = "";
            SqlConnection Connection_130 = new SqlConnection(connectionString_130);
            string sql = " UPDATE Log_loi_XML SET TRANG_THAI = 'CHECKER', LOI = N'XML14' WHERE XML='14'";
            SqlCommand cmd = new SqlCommand(sql, Connection_130);
            Connection_130.Open();
            try
            {
                cmd = new SqlCommand(sql, Connection_130);
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                Thong_bao(sql + xuong_dong_tab + ex.Message + "\r\n" + ex.StackTrace, "Lỗi cập nhật lỗi XML14");
            }
            Connection_130.Close();
            try
            {

                var dict = Doc_XML(@"Temp_xml\" + HamDungChung.DocMaHoSo() + "_XML14.xml");
                MA_LK = dict.ContainsKey("MA_LK") ? dict["MA_LK"] : "";
                string SO_GIAYHEN_KL = dict.ContainsKey("SO_GIAYHEN_KL") ? dict["SO_GIAYHEN_KL"] : "";
                string MA_CSKCB = dict.ContainsKey("MA_CSKCB") ? dict["MA_CSKCB"] : "";
                string HO_TEN = dict.ContainsKey("HO_TEN") ? dict["HO_TEN"] : "";
                string NGAY_SINH = dict.ContainsKey("NGAY_SINH") ? dict["NGAY_SINH"] : "";
                string GIOI_TINH = dict.ContainsKey("GIOI_TINH") ? dict["GIOI_TINH"] : "";
                string DIA_CHI = dict.ContainsKey("DIA_CHI") ? dict["DIA_CHI"] : "";
                string MA_THE_BHYT = dict.ContainsKey("MA_THE_BHYT") ? dict["MA_THE_BHYT"] : "";
                string GT_THE_DEN = dict.ContainsKey("GT_THE_DEN") ? dict["GT_THE_DEN"] : "";
                string NGAY_VAO = dict.ContainsKey("NGAY_VAO") ? dict["NGAY_VAO"] : "";
                string NGAY_VAO_NOI_TRU = dict.ContainsKey("NGAY_VAO_NOI_TRU") ? dict["NGAY_VAO_NOI_TRU"] : "";
                string NGAY_RA = dict.ContainsKey("NGAY_RA") ? dict["NGAY_RA"] : "";
                double NGAY_RA_Number;
                // Both times are turned into numbers for comparison; text that doesn't parse
                // becomes 0. In the yyyyMMddHHmm layout the digits run from year down to minute,
                // so numeric order matches time order.
                NGAY_RA_Number = double.TryParse(NGAY_RA, out NGAY_RA_Number) ? NGAY_RA_Number : 0; // chuyển thành dạng số nếu != 0
                string NGAY_HEN_KL = dict.ContainsKey("NGAY_HEN_KL") ? dict["NGAY_HEN_KL"] : "";
                double NGAY_HEN_KL_Number;
                NGAY_HEN_KL_Number = double.TryParse(NGAY_HEN_KL, out NGAY_HEN_KL_Number) ? NGAY_HEN_KL_Number : 0; // chuyển thành dạng số nếu != 0
                string CHAN_DOAN_RV = dict.ContainsKey("CHAN_DOAN_RV") ? dict["CHAN_DOAN_RV"] : "";
                string MA_BENH_CHINH = dict.ContainsKey("MA_BENH_CHINH") ? dict["MA_BENH_CHINH"] : "";
                string MA_BENH_KT = dict.ContainsKey("MA_BENH_KT") ? dict["MA_BENH_KT"] : "";
                string MA_BENH_YHCT = dict.ContainsKey("MA_BENH_YHCT") ? dict["MA_BENH_YHCT"] : "";
                string MA_DOITUONG_KCB = dict.ContainsKey("MA_DOITUONG_KCB") ? dict["MA_DOITUONG_KCB"] : "";
                string MA_BAC_SI = dict.ContainsKey("MA_BAC_SI") ? dict["MA_BAC_SI"] : "";
                string MA_TTDV = dict.ContainsKey("MA_TTDV") ? dict["MA_TTDV"] : "";
                string NGAY_CT = dict.ContainsKey("NGAY_CT") ? dict["NGAY_CT"] : "";

                if (MA_LK_XML01 != MA_LK) { GuiVeMain(MA_LK, "STOP"); }

                //Kiểm tra MA_DOITUONG_KCB trong XML1
                if (MA_DOITUONG_KCB != "")
                {
                    // Compares against MA_DOITUONG_KCB in the first row that SELECT * FROM XML01
                    // returns, without filtering on MA_LK. An empty table or a query error adds no
                    // finding.
                    string sql_2 = "SELECT * FROM XML01";
                    Connection_130.Open();
                    try
                    {
                        var command2 = new SqlCommand(sql_2, Connection_130);
                        var reader = command2.ExecuteReader();
                        if (reader.Read())
                        {
                            string mdkcb_db = reader["MA_DOITUONG_KCB"].ToString();
                            if (mdkcb_db != MA_DOITUONG_KCB)
                            {
                                DS_Loi_XML14 = DS_Loi_XML14 + xuong_dong_tab + @"(19)($) MA_DOITUONG_KCB XML14=[" + MA_DOITUONG_KCB + "] không khớp với MA_DOITUONG_KCB XML1=[" + mdkcb_db + "]";
                                So_loi_XML++;
                            }
                        }
                    }
                    catch (Exception ex) { }
                    Connection_130.Close();

                }
                else
                {
                    // An empty MA_DOITUONG_KCB is reported as empty instead of being compared.
                    DS_Loi_XML14 = DS_Loi_XML14 + xuong_dong_tab + @"(19)($) MA_DOITUONG_KCB trống";
                    So_loi_XML++;
                }

                if (SO_GIAYHEN_KL == "")
                {
                    DS_Loi_XML14 = DS_Loi_XML14 + xuong_dong_tab + @"[2]($) SO_GIAYHEN_KL trống";
                    So_loi_XML++;
                }
                if (MA_CSKCB == "")
                {
                    DS_Loi_XML14 = DS_Loi_XML14 + xuong_dong_tab + @"[3]($) MA_CSKCB trống";
                    So_loi_XML++;
                }
                if (HO_TEN == "")
                {
                    DS_Loi_XML14 = DS_Loi_XML14 + xuong_dong_tab + @"[4] HO_TEN trống";
                    So_loi_XML++;
                }
                if (NGAY_HEN_KL == "")
                {
                    DS_Loi_XML14 = DS_Loi_XML14 + xuong_dong_tab + @"[13]($) NGAY_HEN_KL trống";
                    So_loi_XML++;
                }               
                if (MA_BAC_SI == "")
                {
                    DS_Loi_XML14 = DS_Loi_XML14 + xuong_dong_tab + @"[20]($) MA_BAC_SI trống";
                    So_loi_XML++;
                }
                if (MA_TTDV == "")
                {
                    DS_Loi_XML14 = DS_Loi_XML14 + xuong_dong_tab + @"[21]($) MA_TTDV trống";
                    So_loi_XML++;
                }
                if (NGAY_CT == "")
                {
                    DS_Loi_XML14 = DS_Loi_XML14 + xuong_dong_tab + @"[22]($) NGAY_CT trống";
                    So_loi_XML++;
                }
                // Equal times pass, and only an earlier appointment is reported, with both times
                // shown as dd/MM/yyyy HH:mm. An empty NGAY_HEN_KL becomes 0, which is below any
                // parsed NGAY_RA, so ParseExact on the empty text throws. The catch then shows
                // E4061306, after the [13] empty entry was already added.
                if (NGAY_HEN_KL_Number < NGAY_RA_Number)
                {                    
                    DateTime NGAY_HEN_KL_DateTime = DateTime.ParseExact(NGAY_HEN_KL, "yyyyMMddHHmm", System.Globalization.CultureInfo.InvariantCulture);
                    string NGAY_HEN_KL_String = NGAY_HEN_KL_DateTime.ToString("dd/MM/yyyy HH:mm"); // format yyyyMMddHHmm to dd/MM/yyyy HH:mm
                    DateTime NGAY_RA_DateTime = DateTime.ParseExact(NGAY_RA, "yyyyMMddHHmm", System.Globalization.CultureInfo.InvariantCulture);
                    string NGAY_RA_String = NGAY_RA_DateTime.ToString("dd/MM/yyyy HH:mm"); // format yyyyMMddHHmm to dd/MM/yyyy HH:mm
                    DS_Loi_XML14 = DS_Loi_XML14 + xuong_dong_tab + @"[13](*) NGAY_HEN_KL [" + NGAY_HEN_KL_String + "] phải lớn hơn NGAY_RA [" + NGAY_RA_String + "]";
                    So_loi_XML++;
                }
            }
            catch (Exception ex)
            {
                Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E4061306:");
            }
            // An empty list is saved as OK.
            if (DS_Loi_XML14 == "")
            {
                DS_Loi_XML14 = "OK";
            }
            // The batch write here is followed by luu_log_loi, which writes the same values again
            // and resets the counter.
            sql = @"UPDATE TRANG_THAI_KIEM_TRA SET NGAY_KT ='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' WHERE XML='14' UPDATE Log_loi_XML SET LOI = @loi,SO_LOI = '" + So_loi_XML.ToString() + "', TRANG_THAI = N'DONE' WHERE XML='14'";

            cmd = new SqlCommand(sql, Connection_130);
            Connection_130.Open();
            try
            {
                cmd = new SqlCommand(sql, Connection_130);
                cmd.Parameters.AddWithValue("@loi", DS_Loi_XML14);
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E4061307:");
            }
            Connection_130.Close();
            this.luu_log_loi("14", DS_Loi_XML14, MA_LK);
            GuiVeMain("done", "XML14");
        }

        /// <summary>
        /// Checks that eleven named XML15 fields are non-empty, reporting each with its own fixed
        /// position number, then sends done and saves through luu_log_loi. With no findings the
        /// list stays empty and is saved that way.
        /// </summary>
        public void Kiem_tra_XML15()
        {
            string MA_LK = "";
            className = "Kiem_Tra_XML15";
            SqlConnection Connection_130 = new SqlConnection(connectionString_130);
            string sql = "UPDATE Log_loi_XML SET TRANG_THAI = 'CHECKER', LOI = N'XML15' WHERE XML='15'";
            SqlCommand cmd = new SqlCommand(sql, Connection_130);
            Connection_130.Open();
            try
            {
                cmd = new SqlCommand(sql, Connection_130);
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                Thong_bao(sql + xuong_dong_tab + ex.Message + "\r\n" + ex.StackTrace, "Lỗi cập nhật lỗi XML15");
            }
            Connection_130.Close();
            try
            {
                var dict = Doc_XML(@"Temp_xml\" + HamDungChung.DocMaHoSo() + "_XML15.xml");
                MA_LK = dict.ContainsKey("MA_LK") ? dict["MA_LK"] : "";

                if (MA_LK_XML01 != MA_LK) { GuiVeMain(MA_LK, "STOP"); }

                // The number stored with each name is the position printed in the finding, not its
                // place in this list, so the labels do not depend on enumeration order. For
                // example, an empty KET_QUA_DTRI_LAO is reported as [15]. Positions 14, 16 and 17
                // are not checked.
                var requiredFields = new Dictionary<string, int>
                {
                    { "PHANLOAI_LAO_VITRI", 6 },
                    { "PHANLOAI_LAO_TS", 7 },
                    { "PHANLOAI_LAO_HIV", 8 },
                    { "PHANLOAI_LAO_VK", 9 },
                    { "PHANLOAI_LAO_KT", 10 },
                    // Điều trị lao
                    { "LOAI_DTRI_LAO", 11 },
                    { "NGAYBD_DTRI_LAO", 12 },
                    { "PHACDO_DTRI_LAO", 13 },
                    { "KET_QUA_DTRI_LAO", 15 },
                    // ARV / HIV
                    { "BDDT_ARV", 18 },
                    { "NGAY_BAT_DAU_DT_CTX", 19 }
                };

                foreach (var field in requiredFields)
                {
                    // Tags missing from the file count as empty.
                    var value = dict.ContainsKey(field.Key) ? dict[field.Key] : "";
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        DS_Loi_XML15 = DS_Loi_XML15 + xuong_dong_tab + $"[{field.Value}] {field.Key} trống";
                        So_loi_XML++;
                    }
                }
            }
            catch (Exception ex)
            {
                Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E4061306:");
            }
            // Done is sent before luu_log_loi writes the results and resets So_loi_XML.
            GuiVeMain("done", "XML15");
            luu_log_loi("15", DS_Loi_XML15, MA_LK);
        }

        /// <summary>
        /// Returns one column, as text, from the first DM_Nhan_Vien row whose MACCHN equals the
        /// given code. No matching row gives an empty string. A query failure or an unknown column
        /// name is shown through Thong_bao and also gives an empty string; for example, asking for
        /// HO_TEN returns that staff member's name.
        /// </summary>
        public string LAY_THONG_TIN_NHAN_VIEN(string MA_CCHN, string Thong_tin_can_lay)
        {
            string ket_qua = "";
            string SQL = "SELECT * FROM DM_Nhan_Vien WHERE MACCHN = @maCchn";
            SqlConnection Connection_130 = new SqlConnection(connectionString_130);
            SqlCommand cmd = new SqlCommand(SQL, Connection_130);
            cmd.Parameters.AddWithValue("@maCchn", MA_CCHN);
            Connection_130.Open();
            try
            {
                var dr_qg = cmd.ExecuteReader();
                if (dr_qg.Read())
                {
                    // Thong_tin_can_lay is used only as a column name on the reader, not in the
                    // SQL, so it cannot change the query.
                    ket_qua = dr_qg[Thong_tin_can_lay].ToString();
                }
            }
            catch (Exception ex)
            {
                Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E407282303: [" + SQL + "]");
            }
            Connection_130.Close();
            return ket_qua;
        }

        /// <summary>
        /// Final save for a part. It writes the finding list and So_loi_XML to a temp text file
        /// named from MA_LK and the part number, sets NGAY_KT, LOI, SO_LOI and DONE in the two
        /// tables, then resets So_loi_XML to zero. For example, MA_LK A1 with xml 10 gives the file
        /// A1_XML10.txt.
        /// </summary>
        public void luu_log_loi(string xml, string loi, string MA_LK)
        {
            // The file is written before the database, so a database failure still leaves the file
            // in place.
            SaveLogger.Save_Log_XML_To_Temp(MA_LK + "_XML" + xml + ".txt", loi, So_loi_XML);
            SqlConnection Connection_130 = new SqlConnection(connectionString_130);
            Connection_130.Open();
            try
            {
                string sql = @" UPDATE TRANG_THAI_KIEM_TRA SET NGAY_KT ='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' WHERE XML=@xml UPDATE Log_loi_XML SET LOI = @loi,SO_LOI = '" + So_loi_XML.ToString() + "', TRANG_THAI = N'DONE' WHERE XML=@xml";
                SqlCommand cmd = new SqlCommand(sql, Connection_130);
                cmd.Parameters.AddWithValue("@xml", xml);
                // A null list is stored as empty text.
                cmd.Parameters.AddWithValue("@loi", loi ?? "");
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                Thong_bao("\r\n" + ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E4061306: " + MA_LK_XML01);
            }
            Connection_130.Close();
            // Reset after both writes, whether or not the update succeeded.
            So_loi_XML = 0;
        }
        /// <summary>
        /// Sets TRANG_THAI and LOI of the Log_loi_XML rows whose XML column matches. It is used to
        /// mark a part CHECKER at the start of XML11, and DONE/OK when a part's file is absent.
        /// Failures are shown but not rethrown, so callers carry on.
        /// </summary>
        private void CapNhatTrangThaiLog(string xml, string trangThai, string loi)
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(connectionString_130))
                {
                    string sql = @"UPDATE Log_loi_XML SET TRANG_THAI = @trangThai, LOI = @loi WHERE XML = @xml";
                    SqlCommand cmd = new SqlCommand(sql, connection);
                    cmd.Parameters.AddWithValue("@trangThai", trangThai);
                    cmd.Parameters.AddWithValue("@loi", loi);
                    cmd.Parameters.AddWithValue("@xml", xml);
                    connection.Open();
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi E4061303:");
            }
        }
        /// <summary>
        /// Turns a one-record XML file into a map from each direct child's tag name to its trimmed
        /// text. A missing file shows a message and returns an empty map, while a malformed file
        /// throws from XElement.Load. A repeated tag keeps its last value, and a child with nested
        /// elements yields their joined text; for example,
        /// &lt;A&gt;&lt;B&gt;x&lt;/B&gt;&lt;C&gt;y&lt;/C&gt;&lt;/A&gt; gives xy for A.
        /// </summary>
        public Dictionary<string, string> Doc_XML(string path_To_XML)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();

            // Kiểm tra file có tồn tại hay không
            if (!System.IO.File.Exists(path_To_XML))
            {
                Thong_bao("Không tìm thấy file " + Folder_Path + @"\Temp_XML\" + path_To_XML + ".xml", "Đọc XML");
                return result;
            }

            // Đọc file XML
            XElement xmlElement = XElement.Load(path_To_XML);

            // Duyệt qua tất cả các thẻ con trong XML
            foreach (var element in xmlElement.Elements())
            {
                // Lấy tên thẻ
                string tagName = element.Name.LocalName;

                // Lấy nội dung bên trong thẻ
                string content = element.Value.Trim();  // Đảm bảo không có khoảng trắng không cần thiết

                // Lưu tên thẻ và nội dung vào Dictionary
                result[tagName] = content;
            }
            return result;
        }

        // ---------------------------------------------------------------
        // Event API: Thread gửi log ngược về Main Form
        // ---------------------------------------------------------------
        public event Action<string, string> BaoCaoTienDo;

        /// <summary>
        /// Raises BaoCaoTienDo with a text and its kind; with no subscriber nothing happens.
        /// Handlers run synchronously on the checking thread. The kinds used here are a part label
        /// such as XML8, sent with the text done, and STOP, sent with a MA_LK or a message.
        /// </summary>
        private void GuiVeMain(string NoiDung, string PhanLoai)
        {
            BaoCaoTienDo?.Invoke(NoiDung, PhanLoai);
        }

        public static void NhanLenh(string lenh)
        {
        }
    }
}
