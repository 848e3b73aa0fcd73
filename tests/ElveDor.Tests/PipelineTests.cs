/*
 * Runs one claim record through the main form's own checking steps and checks where the findings
 * land. It also holds helpers that OperatorActionsTests uses too. OnUiThread runs every form test
 * on one STA thread, so the same thread creates the forms and pumps their messages. Pump spins
 * that thread's message loop until a condition holds, recording and answering message boxes in
 * Boxes. ChayHoSo inserts a record into XML_LIST, lets CapNhat finish, and opens a form with
 * timer2 stopped. It then prepares Temp_XML and sets the form's fields, and calls the form's steps
 * in order until XML_LIST shows NGAY_KIEM_TRA. TongHop and HoSo build the claim XML these records
 * carry.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ObsaVio;
using Xunit;

namespace ElveDor.Tests
{
    /// <summary>
    /// The checking loop's work on one record, as Lay_du_lieu_XML does it after the registration gate:
    /// split the record into Temp_XML, run the checkers, record the result and free the loop for the next record.
    /// </summary>
    public class PipelineTests
    {
        /// <summary>
        /// Builds an XML1 summary table with fixed patient, card and facility values. Only the
        /// MA_LK, the main disease code and the entry and exit times vary. NGAY_TTOAN reuses
        /// ngayRa. Tests change other fields with string Replace on this text.
        /// </summary>
        public static string TongHop(string maLk, string maBenhChinh, string ngayVao, string ngayRa)
        {
            return "<TONG_HOP><MA_LK>" + maLk + "</MA_LK><STT>1</STT><MA_BN>BN01</MA_BN><HO_TEN>NGUYỄN VĂN THỬ</HO_TEN>"
                + "<NGAY_SINH>198003150000</NGAY_SINH><GIOI_TINH>1</GIOI_TINH><MA_QUOCTICH>000</MA_QUOCTICH><MA_DANTOC>01</MA_DANTOC>"
                + "<MA_NGHE_NGHIEP>00000</MA_NGHE_NGHIEP><DIA_CHI>Phường 1, Quận 1</DIA_CHI><MATINH_CU_TRU>79</MATINH_CU_TRU><MAXA_CU_TRU>79001</MAXA_CU_TRU>"
                + "<MA_THE_BHYT>GD4797900000001</MA_THE_BHYT><MA_DKBD>79999</MA_DKBD><GT_THE_TU>20260101</GT_THE_TU>"
                + "<GT_THE_DEN>20261231</GT_THE_DEN><LY_DO_VV>Sốt</LY_DO_VV><CHAN_DOAN_VAO>Viêm họng cấp</CHAN_DOAN_VAO>"
                + "<CHAN_DOAN_RV>Viêm họng cấp</CHAN_DOAN_RV><MA_BENH_CHINH>" + maBenhChinh + "</MA_BENH_CHINH><MA_BENH_KT></MA_BENH_KT>"
                + "<MA_DOITUONG_KCB>1.1</MA_DOITUONG_KCB><NGAY_VAO>" + ngayVao + "</NGAY_VAO><NGAY_RA>" + ngayRa + "</NGAY_RA>"
                + "<SO_NGAY_DTRI>0</SO_NGAY_DTRI><KET_QUA_DTRI>1</KET_QUA_DTRI><MA_LOAI_RV>1</MA_LOAI_RV><NGAY_TTOAN>" + ngayRa + "</NGAY_TTOAN>"
                + "<T_THUOC>0</T_THUOC><T_VTYT>0</T_VTYT><T_TONGCHI_BV>0</T_TONGCHI_BV><T_TONGCHI_BH>0</T_TONGCHI_BH><T_BNTT>0</T_BNTT>"
                + "<T_BNCCT>0</T_BNCCT><T_BHTT>0</T_BHTT><T_NGUONKHAC>0</T_NGUONKHAC><NAM_QT>2026</NAM_QT><THANG_QT>12</THANG_QT>"
                + "<MA_LOAI_KCB>01</MA_LOAI_KCB><MA_KHOA>K01</MA_KHOA><MA_CSKCB>79999</MA_CSKCB><CAN_NANG>60</CAN_NANG><MA_HSBA>HSBA01</MA_HSBA></TONG_HOP>";
        }

        /// <summary>A claim in the 4750 envelope: each table base64-encoded in a FILEHOSO.</summary>
        public static string HoSo(params string[] loaiVaNoiDung)
        {
            // The arguments come in pairs of type and content. With an odd count the last pair's
            // index i + 1 is out of range and throws.
            var files = new StringBuilder();
            for (int i = 0; i < loaiVaNoiDung.Length; i += 2)
                files.Append("<FILEHOSO><LOAIHOSO>" + loaiVaNoiDung[i] + "</LOAIHOSO><NOIDUNGFILE>"
                    + Convert.ToBase64String(Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + loaiVaNoiDung[i + 1]))
                    + "</NOIDUNGFILE></FILEHOSO>");
            // Every FILEHOSO goes into one HOSO, and SOLUONGHOSO stays 1 whatever the count.
            return "<GIAMDINHHS><THONGTINDONVI><MACSKCB>79999</MACSKCB></THONGTINDONVI><THONGTINHOSO><NGAYLAP>20261218</NGAYLAP>"
                + "<SOLUONGHOSO>1</SOLUONGHOSO><DANHSACHHOSO><HOSO>" + files + "</HOSO></DANHSACHHOSO></THONGTINHOSO>"
                + "<CHUKYDONVI></CHUKYDONVI></GIAMDINHHS>";
        }

        /// <summary>
        /// Runs a test's form work on the one thread that makes the forms of this test process, whose message loop
        /// (Pump) carries the form's awaits, as the program's main thread does.
        /// </summary>
        static readonly System.Collections.Concurrent.BlockingCollection<Action> uiWork = new System.Collections.Concurrent.BlockingCollection<Action>();
        /// <summary>
        /// Created once, on first use, and reused by every later test.
        /// </summary>
        static Thread uiThread;

        internal static void OnUiThread(Action body)
        {
            // The lock makes sure that tests starting on several threads at once create only one
            // UI thread.
            lock (uiWork)
            {
                if (uiThread == null)
                {
                    // A background thread, so it never keeps the test process alive. It runs
                    // queued work one item at a time, forever.
                    uiThread = new Thread(() => { foreach (Action work in uiWork.GetConsumingEnumerable()) work(); }) { IsBackground = true };
                    // WinForms forms and their message loop need a single-threaded apartment.
                    uiThread.SetApartmentState(ApartmentState.STA);
                    uiThread.Start();
                }
            }
            Exception error = null;
            var done = new ManualResetEventSlim();
            // The caller's exception is caught on the UI thread, so one failing test does not end
            // that thread for the tests after it.
            uiWork.Add(() => { try { body(); } catch (Exception e) { error = e; } finally { done.Set(); } });
            // The caller blocks until its body has run. Form tests therefore run one after
            // another, whatever threads xUnit gives them.
            done.Wait();
            // Rethrows on the caller's thread while keeping the original stack trace.
            if (error != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>
        /// Looks the method up on the object's runtime type. An exception inside it reaches the
        /// caller wrapped in a TargetInvocationException.
        /// </summary>
        public static object Call(object form, string name, params object[] args)
        {
            return form.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(form, args);
        }

        public static object Field(object form, string name)
        {
            return form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(form);
        }

        internal static void SetField(object form, string name, object value)
        {
            form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(form, value);
        }

        /// <summary>
        /// Message boxes the code showed while Pump ran; each is closed as it opens, as a user pressing OK would,
        /// except boxes titled keepOpen, which stay open until the wait is over.
        /// </summary>
        public static readonly System.Collections.Generic.List<string> Boxes = new System.Collections.Generic.List<string>();

        public static bool Pump(Func<bool> until, int seconds, string keepOpen = null)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            // A WinForms timer ticks on this thread's loop, both during DoEvents and inside a
            // modal box's own loop. It can therefore close boxes that would block the code under
            // test.
            var closer = new System.Windows.Forms.Timer { Interval = 200 };
            closer.Tick += (s, e) =>
            {
                // MessageBoxForm is matched by type name. A box titled keepOpen is closed only
                // after the deadline or once the condition holds.
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm"
                    && (f.Text != keepOpen || DateTime.Now > end || until())).ToList())
                {
                    // The box text is read from the box's private msgbox_text field and stored as
                    // "title: text".
                    Boxes.Add(box.Text + ": " + box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box));
                    Button ok = box.Controls.OfType<Button>().FirstOrDefault(b => b.Text == "OK");
                    // Clicking OK gives the handler an OK result. Close is used only when the box
                    // has no OK button.
                    if (ok != null) ok.PerformClick(); else box.Close();
                }
            };
            closer.Start();
            // The timer stops even when the wait throws, so it cannot close boxes for a later
            // caller.
            try { return PumpUntil(until, seconds); } finally { closer.Stop(); }
        }

        static bool PumpUntil(Func<bool> until, int seconds)
        {
            // Keeps its own deadline, measured from when the pumping starts.
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!until())
            {
                if (DateTime.Now > end) return false;
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }

        /// <summary>
        /// Returns the raw value: DBNull for a NULL column and null when there is no row. Callers
        /// test with "is string" or "is int".
        /// </summary>
        static object Scalar(string cs, string sql, string maLk)
        {
            using (var conn = new SqlConnection(cs))
            {
                conn.Open();
                var cmd = new SqlCommand(sql, conn);
                cmd.Parameters.AddWithValue("@MA_LK", maLk);
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>Queues the claim in XML_LIST, opens the main form and runs the record through the form's own steps.</summary>
        public static global::ElveDor.ElveDor ChayHoSo(string cs, string maLk, string loaiHs, string noiDung)
        {
            using (var conn = new SqlConnection(cs))
            {
                conn.Open();
                var cmd = new SqlCommand("INSERT INTO XML_LIST (MA_LK, NOIDUNGFILE, FILE_NAME, LOAI_HS) VALUES (@MA_LK, @ND, @FN, @LOAI)", conn);
                cmd.Parameters.AddWithValue("@MA_LK", maLk);
                cmd.Parameters.AddWithValue("@ND", noiDung);
                cmd.Parameters.AddWithValue("@FN", maLk + ".xml");
                cmd.Parameters.AddWithValue("@LOAI", loaiHs);
                cmd.ExecuteNonQuery();
            }
            // StandIns.UseStartupFolder is called before CapNhat runs and the form opens.
            StandIns.UseStartupFolder();
            // The database as the program leaves it after its first start: CapNhat (which Load also starts) has run,
            // so the checkers do not race it for the settings rows it adds.
            var capNhat = System.Threading.Tasks.Task.Run(() => new CapNhat().Run());
            // Pumping rather than a plain wait keeps the UI thread's message loop running while
            // CapNhat works.
            Assert.True(Pump(() => capNhat.IsCompleted, 120));
            var form = new global::ElveDor.ElveDor();
            form.Show();
            ((System.Windows.Forms.Timer)Field(form, "timer2")).Stop();
            string temp = Path.Combine(Application.StartupPath, "Temp_XML");
            // Temp_XML is emptied first, so files from an earlier record cannot mix with this one.
            if (Directory.Exists(temp)) Directory.Delete(temp, true);
            Directory.CreateDirectory(temp);
            // MaHoSo.txt holds the MA_LK of the record, written as UTF-8.
            File.WriteAllText(Path.Combine(temp, "MaHoSo.txt"), maLk, Encoding.UTF8);
            // These fields and controls are set to the values they hold for a record picked up for
            // checking.
            SetField(form, "MA_LK", maLk);
            SetField(form, "LOAI_HS", loaiHs);
            ((Label)Field(form, "lbl_file_name")).Text = maLk + ".xml";
            ((TextBox)Field(form, "txt_ma_lk")).Text = maLk;
            ((RichTextBox)Field(form, "richTextBox_xml_full")).Text = noiDung;
            // The four steps run in this order: TachVaLuuFileXML, Kiem_Tra_Ky_Tu_La,
            // ClearThongTinBenhNhan, then PhanTich_XML. TachVaLuuFileXML splits the record into
            // Temp_XML before the checker steps read it.
            Call(form, "TachVaLuuFileXML", noiDung, loaiHs);
            Call(form, "Kiem_Tra_Ky_Tu_La");
            Call(form, "ClearThongTinBenhNhan");
            Call(form, "PhanTich_XML", loaiHs);
            // Cleared here, so a failure message lists only the boxes from this record.
            Boxes.Clear();
            // NGAY_KIEM_TRA is awaited as text. DBNull or a missing row is not a string, so the
            // wait goes on until the record is marked checked.
            Assert.True(Pump(() => Scalar(cs, "SELECT NGAY_KIEM_TRA FROM XML_LIST WHERE MA_LK = @MA_LK", maLk) is string, 120),
                "the record was not marked as checked; boxes: " + string.Join(" | ", Boxes) + "; state: " + Field(form, "TrangThaiKiemTra")
                + "; log: " + ((RichTextBox)Field(form, "richTextBox_log_loi")).Text);
            return form;
        }

        [Fact]
        public void CheckoutWithErrorsIsRecordedInTheErrorLists()
        {
            OnUiThread(() =>
            {
                string cs = StandIns.NewDatabase();
                // Z99.99 as the main disease code is the finding the test expects.
                using (var form = ChayHoSo(cs, "LK_LOI_01", "CHECKOUT", HoSo("XML1", TongHop("LK_LOI_01", "Z99.99", "202612100800", "202612111000"))))
                {
                    // COUNT comes back as an int. The pattern waits until exactly one error row
                    // exists for this record.
                    Assert.True(Pump(() => Scalar(cs, "SELECT COUNT(*) FROM DS_HS_LOI WHERE MA_LK = @MA_LK", "LK_LOI_01") is int n && n == 1, 30));
                    string loi = (string)Scalar(cs, "SELECT LOI FROM DS_HS_LOI WHERE MA_LK = @MA_LK", "LK_LOI_01");
                    Assert.Contains("Z99.99", loi);
                    Assert.Contains("LK_LOI_01", ((RichTextBox)Field(form, "richTextBox_log_loi")).Text);
                    // DangLayDuLieu back at false shows the loop was freed for the next record.
                    Assert.False((bool)Field(form, "DangLayDuLieu"));
                }
            });
        }

        [Fact]
        public void CleanCheckoutIsRecordedOk()
        {
            OnUiThread(() =>
            {
                string cs = StandIns.NewDatabase();
                // The catalog rows are needed for the country and department codes in TongHop to
                // be found.
                HamDungChung.ExecuteSqlCommand(cs, "INSERT INTO DM_QUOC_GIA (MA_QUOC_GIA) VALUES ('000') INSERT INTO DM_KHOA_AX (STT, MA, TEN) VALUES ('1', 'K01', N'Khoa khám bệnh')");
                // A hospital on 2-level addresses that checks neither the head's code format nor a sent check-in.
                HamDungChung.ExecuteSqlCommand(cs, "INSERT INTO CAUHINH (nhom_tl, ten_cau_hinh, cau_hinh, vitri, Hide, loai_tl) VALUES "
                    + "(N'XML 01', 'Kiem_Tra_XML_Checkin', '0', '003', '0', 'PhamMem'), (N'XML 01', 'Dinh_Dang_MA_TTDV', '0', '007', '0', 'PhamMem'), (N'XML 01', 'Cap_Dia_Chi', '2', '008', '0', 'PhamMem')");
                // J02 as the main disease code, with discharge two hours after admission on the
                // same day.
                using (var form = ChayHoSo(cs, "LK_OK_01", "CHECKOUT", HoSo("XML1", TongHop("LK_OK_01", "J02", "202612100800", "202612101000"))))
                {
                    object loi = Scalar(cs, "SELECT LOI FROM DS_HS_LOI WHERE MA_LK = @MA_LK", "LK_OK_01");
                    // null means DS_HS_LOI has no row for the record. On failure the message shows
                    // any error text found.
                    Assert.True(loi == null, loi as string);
                    Assert.Contains("LK_OK_01", (string)Field(form, "LOG_OK"));
                }
            });
        }

        [Fact]
        public void CheckoutWithXml6To14TablesIsRecordedWithTheirOwnErrorCounts()
        {
            OnUiThread(() =>
            {
                string cs = StandIns.NewDatabase();
                string maLk = "LK_612_01";
                using (ChayHoSo(cs, maLk, "CHECKOUT", HoSo("XML1", TongHop(maLk, "B20", "202612100800", "202612101000"),
                    "XML6", "<CHI_TIEU_HO_SO_BENH_AN_CHAM_SOC_VA_DIEU_TRI_HIV_AIDS><MA_LK>" + maLk + "</MA_LK></CHI_TIEU_HO_SO_BENH_AN_CHAM_SOC_VA_DIEU_TRI_HIV_AIDS>",
                    "XML11", "<CHI_TIEU_DU_LIEU_GIAY_CHUNG_NHAN_NGHI_VIEC_HUONG_BAO_HIEM_XA_HOI><MA_LK>" + maLk + "</MA_LK></CHI_TIEU_DU_LIEU_GIAY_CHUNG_NHAN_NGHI_VIEC_HUONG_BAO_HIEM_XA_HOI>",
                    "XML12", "<CHI_TIEU_DU_LIEU_GIAM_DINH_Y_KHOA><MA_LK>" + maLk + "</MA_LK><HO_TEN>NGUYỄN VĂN THỬ</HO_TEN></CHI_TIEU_DU_LIEU_GIAM_DINH_Y_KHOA>",
                    "XML14", "<CHI_TIEU_GIAYHEN_KHAMLAI><MA_LK>" + maLk + "</MA_LK></CHI_TIEU_GIAYHEN_KHAMLAI>")))
                {
                    // XML6 and XML12 keep their findings in Log_loi_XML, the per-table check state.
                    Assert.Contains("NOI_LAY_MAU_XN", (string)Scalar(cs, "SELECT LOI FROM Log_loi_XML WHERE XML = '6' AND @MA_LK <> ''", maLk));
                    Assert.Contains("NGUOI_CHU_TRI", (string)Scalar(cs, "SELECT LOI FROM Log_loi_XML WHERE XML = '12' AND @MA_LK <> ''", maLk));
                    // Each table's error count is its own findings, one a line.
                    foreach (string xml in new[] { "6", "11", "12", "14" })
                    {
                        string loi = (string)Scalar(cs, "SELECT LOI FROM Log_loi_XML WHERE XML = '" + xml + "' AND @MA_LK <> ''", maLk);
                        // SO_LOI must equal the count of non-blank lines in LOI. For example,
                        // "a\n\nb\n" has 2.
                        Assert.Equal(loi.Split('\n').Count(l => l.Trim() != "").ToString(), Scalar(cs, "SELECT SO_LOI FROM Log_loi_XML WHERE XML = '" + xml + "' AND @MA_LK <> ''", maLk).ToString());
                    }
                }
            });
        }

        [Fact]
        public void BannedCareTypeIsReportedByWholeCode()
        {
            OnUiThread(() =>
            {
                string cs = StandIns.NewDatabase();
                HamDungChung.ExecuteSqlCommand(cs, "INSERT INTO CAUHINH (nhom_tl, ten_cau_hinh, cau_hinh, vitri, Hide, loai_tl) VALUES (N'XML 01', 'MA_LOAI_KCB_CAM_SU_DUNG', '02;03', '004', '0', 'PhamMem')");   // at CapNhat's position
                // Only MA_LOAI_KCB is changed, from 01 to 02, which is in the banned list "02;03".
                using (ChayHoSo(cs, "LK_CAM_02", "CHECKOUT", HoSo("XML1", TongHop("LK_CAM_02", "J02", "202612100800", "202612101000").Replace("<MA_LOAI_KCB>01<", "<MA_LOAI_KCB>02<"))))
                    Assert.Contains("Mã loại KCB [02] Không cho phép", (string)Scalar(cs, "SELECT LOI FROM DS_HS_LOI WHERE MA_LK = @MA_LK", "LK_CAM_02"));
                HamDungChung.ExecuteSqlCommand(cs, "UPDATE CAUHINH SET cau_hinh = '004' WHERE ten_cau_hinh = 'MA_LOAI_KCB_CAM_SU_DUNG'");   // holds 04, but not as a code
                StandIns.UseWorkingFolder(new SqlConnectionStringBuilder(cs).InitialCatalog);   // ChayHoSo takes config.sys from there
                // MA_LOAI_KCB 04 must not be reported as banned while the setting holds '004'.
                using (ChayHoSo(cs, "LK_CAM_04", "CHECKOUT", HoSo("XML1", TongHop("LK_CAM_04", "J02", "202612100800", "202612101000").Replace("<MA_LOAI_KCB>01<", "<MA_LOAI_KCB>04<"))))
                    Assert.DoesNotContain("Không cho phép", (Scalar(cs, "SELECT LOI FROM DS_HS_LOI WHERE MA_LK = @MA_LK", "LK_CAM_04") as string) ?? "");
            });
        }

        [Fact]
        public void InsuranceCardErrorsAreRecordedWithTheClaim()
        {
            OnUiThread(() =>
            {
                string cs = StandIns.NewDatabase();
                // CapNhat runs here ahead of ChayHoSo so the card table exists for the INSERT
                // below.
                var capNhat = System.Threading.Tasks.Task.Run(() => new CapNhat().Run());   // makes DS_THE_BHYT_CHECKIN
                Assert.True(Pump(() => capNhat.IsCompleted, 120));
                // The card error text is set up in DS_THE_BHYT_CHECKIN before the record runs.
                HamDungChung.ExecuteSqlCommand(cs, "INSERT INTO DS_THE_BHYT_CHECKIN (MA_LK, ketqua, sai_gioi) VALUES ('LK_THE_01', N'Thẻ hợp lệ', N'Sai giới tính')");
                using (ChayHoSo(cs, "LK_THE_01", "CHECKOUT", HoSo("XML1", TongHop("LK_THE_01", "J02", "202612100800", "202612101000"))))
                    Assert.True(Pump(() => (Scalar(cs, "SELECT LOI FROM DS_HS_LOI WHERE MA_LK = @MA_LK", "LK_THE_01") as string ?? "").Contains("Sai giới tính"), 30));
            });
        }

        [Fact]
        public void InpatientBedDaysAreCheckedWithoutSupplyRows()
        {
            OnUiThread(() =>
            {
                string cs = StandIns.NewDatabase();
                string maLk = "LK_GIUONG_01";
                // One bed line with SO_LUONG 2, while TongHop gives admission and discharge two
                // hours apart on the same day. MA_LOAI_KCB is changed to 03 below.
                string xml3 = "<CHITIEU_CHITIET_DVKT_VTYT><DSACH_CHI_TIET_DVKT><CHI_TIET_DVKT><MA_LK>" + maLk + "</MA_LK><STT>1</STT><MA_DICH_VU>K01.1915</MA_DICH_VU>"
                    + "<MA_VAT_TU></MA_VAT_TU><MA_NHOM>15</MA_NHOM><TEN_DICH_VU>Giường nội khoa</TEN_DICH_VU><DON_VI_TINH>ngày</DON_VI_TINH><PHAM_VI>1</PHAM_VI>"
                    + "<SO_LUONG>2</SO_LUONG><DON_GIA_BV>100000</DON_GIA_BV><DON_GIA_BH>100000</DON_GIA_BH><TYLE_TT_DV>100</TYLE_TT_DV><TYLE_TT_BH>100</TYLE_TT_BH>"
                    + "<THANH_TIEN_BV>200000</THANH_TIEN_BV><THANH_TIEN_BH>200000</THANH_TIEN_BH><MUC_HUONG>80</MUC_HUONG><MA_KHOA>K01</MA_KHOA><MA_GIUONG>G01</MA_GIUONG>"
                    + "<MA_BAC_SI>BS01</MA_BAC_SI><NGUOI_THUC_HIEN>BS01</NGUOI_THUC_HIEN><MA_BENH>J02</MA_BENH><NGAY_YL>202612100800</NGAY_YL>"
                    + "<NGAY_TH_YL>202612100800</NGAY_TH_YL><NGAY_KQ>202612101000</NGAY_KQ></CHI_TIET_DVKT></DSACH_CHI_TIET_DVKT></CHITIEU_CHITIET_DVKT_VTYT>";
                using (ChayHoSo(cs, maLk, "CHECKOUT", HoSo("XML1", TongHop(maLk, "J02", "202612100800", "202612101000").Replace("<MA_LOAI_KCB>01<", "<MA_LOAI_KCB>03<"), "XML3", xml3)))
                    Assert.True(Pump(() => (Scalar(cs, "SELECT LOI FROM Log_loi_XML WHERE XML = '3' AND @MA_LK <> ''", maLk) as string ?? "").Contains("chỉ được phép kê 01 ngày giường"), 30),
                        Scalar(cs, "SELECT LOI FROM Log_loi_XML WHERE XML = '3' AND @MA_LK <> ''", maLk) as string);
            });
        }

        [Fact]
        public void ProgressNoteAfterDischargeIsReported()
        {
            OnUiThread(() =>
            {
                string cs = StandIns.NewDatabase();
                string maLk = "LK_DBLS_01";
                // THOI_DIEM_DBLS falls on the day after the NGAY_RA that TongHop is given below.
                string xml5 = "<CHITIEU_CHITIET_DIENBIENLAMSANG><DSACH_CHI_TIET_DIEN_BIEN_BENH><CHI_TIET_DIEN_BIEN_BENH><MA_LK>" + maLk + "</MA_LK><STT>1</STT>"
                    + "<DIEN_BIEN_LS>Ổn định</DIEN_BIEN_LS><THOI_DIEM_DBLS>202612111200</THOI_DIEM_DBLS><NGUOI_THUC_HIEN>BS01</NGUOI_THUC_HIEN>"
                    + "</CHI_TIET_DIEN_BIEN_BENH></DSACH_CHI_TIET_DIEN_BIEN_BENH></CHITIEU_CHITIET_DIENBIENLAMSANG>";
                using (ChayHoSo(cs, maLk, "CHECKOUT", HoSo("XML1", TongHop(maLk, "J02", "202612100800", "202612101000"), "XML5", xml5)))
                    Assert.True(Pump(() => (Scalar(cs, "SELECT LOI FROM Log_loi_XML WHERE XML = '5' AND @MA_LK <> ''", maLk) as string ?? "").Contains("lớn hơn ngày ra viện"), 30),
                        Scalar(cs, "SELECT LOI FROM Log_loi_XML WHERE XML = '5' AND @MA_LK <> ''", maLk) as string);
            });
        }

        [Fact]
        public void CheckinRecordIsChecked()
        {
            OnUiThread(() =>
            {
                string cs = StandIns.NewDatabase();
                // A check-in record is a single TRANG_THAI_KCB under a CHECKIN root, with no
                // base64 envelope.
                string checkin = "<CHECKIN><TRANG_THAI_KCB><MA_LK>LK_CI_01</MA_LK><STT>1</STT><MA_BN>BN01</MA_BN><HO_TEN>NGUYỄN VĂN THỬ</HO_TEN>"
                    + "<NGAY_SINH>198003150000</NGAY_SINH><GIOI_TINH>1</GIOI_TINH><MA_THE_BHYT>GD4797900000001</MA_THE_BHYT><MA_DKBD>79999</MA_DKBD>"
                    + "<GT_THE_TU>20260101</GT_THE_TU><GT_THE_DEN>20261231</GT_THE_DEN><MA_DOITUONG_KCB>1.1</MA_DOITUONG_KCB>"
                    + "<NGAY_VAO>202612100800</NGAY_VAO><MA_LOAI_KCB>01</MA_LOAI_KCB><MA_CSKCB>79999</MA_CSKCB></TRANG_THAI_KCB></CHECKIN>";
                using (var form = ChayHoSo(cs, "LK_CI_01", "CHECKIN", checkin))
                {
                    // The patient name from the record is shown on the form.
                    Assert.Equal("NGUYỄN VĂN THỬ", ((TextBox)Field(form, "txt_ho_ten")).Text);
                    // The loop must be freed once the check-in has been checked.
                    Assert.True(Pump(() => !(bool)Field(form, "DangLayDuLieu"), 30));
                }
            });
        }
    }
}
