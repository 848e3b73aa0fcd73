/*
 * Loads monthly procedure records, from tables named PTTT_Da_Lam_yyyy_MM, for a date span, keeping
 * only rows whose MA_BAC_SI matches doctor codes read from two XML files of the current record.
 * The rows go either into the SQL table PTTT_TAM or into the static DataTable shared by all
 * callers. Luu_PTTT_Da_Lam_vao_RAM saves the date strings, turns them into year and month bounds
 * and calls Nap_PTTT_DataTable. DaNapDayDu later checks whether a requested span lies inside the
 * loaded one. Both loaders build numbered SQL placeholders that GanThamSo must bind under exactly
 * the same names.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using System.Xml.Linq;
using System.IO;
using System.Linq;

namespace ObsaVio
{
    public static class DuLieuDungChung
    {
        /// <summary>
        /// Shared result of the last RAM load; Nap_PTTT_DataTable clears it or replaces it, and it
        /// can hold placeholder rows for months that had no matches.
        /// </summary>
        public static DataTable DATA_PTTT_DaLam = new DataTable();
        /// <summary>
        /// Set to true before a load starts and set back to false only when Nap_PTTT_DataTable
        /// catches an exception.
        /// </summary>
        public static bool IsLoaded = false;
        public static string Data_TuNgay = "";
        public static string Data_DenNgay = "";

        /// <summary>
        /// The second argument is passed through as a message code, such as "INFO" or "E003",
        /// together with this module's name.
        /// </summary>
        public static void Thong_bao(string noi_dung, string XML)
        {
            HamDungChung.ThongBao(noi_dung, "DuLieuDungChung", XML);
        }

        // Gán giá trị tham số cho danh sách mã bác sĩ và khoảng ngày
        private static void GanThamSo(SqlCommand cmd, string[] dsBacSi, string[] dsBacSi1)
        {
            // Parameter names are built from the array index, so they match the "@bs0,@bs1,..."
            // and "@bsb0,..." lists the loaders build from the same arrays.
            for (int i = 0; i < dsBacSi.Length; i++)
                cmd.Parameters.AddWithValue("@bs" + i, dsBacSi[i]);
            for (int i = 0; i < dsBacSi1.Length; i++)
                cmd.Parameters.AddWithValue("@bsb" + i, dsBacSi1[i]);
            // If a date field is null, an empty string is bound instead, because AddWithValue
            // would otherwise get a null value.
            cmd.Parameters.AddWithValue("@TuNgay", Data_TuNgay ?? "");
            cmd.Parameters.AddWithValue("@DenNgay", Data_DenNgay ?? "");
        }

        /// <summary>
        /// Refills PTTT_TAM on the server with every matching row across the month range, using one
        /// open connection for all statements.
        /// </summary>
        public static void Nap_PTTT_Vao_BangTam(string connectionString, int namTu, int namDen, int thangTu, int thangDen)
        {
            string[] dsBacSi = LayDanhSachBacSiTuXML2().Split(';');
            string[] dsBacSi1 = LayDanhSachBacSiTuXML3().Split(';');
            // For example, codes "A;B" become "@bs0,@bs1". Splitting an empty list still gives one
            // element, so the IN list always has at least one placeholder.
            string danhSachBacSi = string.Join(",", dsBacSi.Select((x, i) => "@bs" + i));
            string danhSachBacSi1 = string.Join(",", dsBacSi1.Select((x, i) => "@bsb" + i));
            try
            {
                
                using (SqlConnection conn = new SqlConnection(connectionString))
                {
                    conn.Open();

                    // Tạo bảng tạm nếu chưa có
                    string sqlCreateTemp = @"
                IF OBJECT_ID('dbo.PTTT_TAM', 'U') IS NULL
                BEGIN
                    SELECT TOP 0 * INTO PTTT_TAM FROM PTTT_Da_Lam_2025_08
                END
                ELSE
                BEGIN
                    DELETE FROM PTTT_TAM
                END
            ";
                    // The first run creates PTTT_TAM with no rows, copying the columns of
                    // PTTT_Da_Lam_2025_08. Later runs delete its rows, so each call replaces what
                    // an earlier call loaded.
                    using (SqlCommand cmdTemp = new SqlCommand(sqlCreateTemp, conn))
                        cmdTemp.ExecuteNonQuery();

                    // Vòng lặp qua từng bảng PTTT_Da_Lam_yyyy_MM
                    for (int nam = namTu; nam <= namDen; nam++)
                    {
                        // Only the first and last years are cut to the given months. For example,
                        // 2024/11 to 2025/02 visits 2024-11, 2024-12, 2025-01 and 2025-02. If
                        // namTu > namDen, no month is visited.
                        int thangStart = (nam == namTu) ? thangTu : 1;
                        int thangEnd = (nam == namDen) ? thangDen : 12;

                        for (int thang = thangStart; thang <= thangEnd; thang++)
                        {
                            // D2 pads the month, so month 3 becomes "..._2024_03".
                            string tableName = $"PTTT_Da_Lam_{nam}_{thang:D2}";

                            // Câu lệnh insert vào bảng tạm: chỉ insert khi NGAY_TH_YL > ngay_vao_data và NGAY_KQ < ngay_ra_data
                            string sqlInsert = $@"
                        IF OBJECT_ID('{tableName}', 'U') IS NOT NULL
                        BEGIN
                            INSERT INTO PTTT_TAM
                            SELECT * FROM {tableName}
                            WHERE 
                                (MA_BAC_SI IN ({danhSachBacSi}) OR MA_BAC_SI IN ({danhSachBacSi1})) 
                                AND NGAY_TH_YL > @TuNgay 
                                AND NGAY_KQ < @DenNgay
                        END";

                            // The OBJECT_ID check skips months whose table does not exist. INSERT
                            // ... SELECT * expects each monthly table to have the same columns as
                            // PTTT_TAM.
                            using (SqlCommand cmdInsert = new SqlCommand(sqlInsert, conn))
                            {
                                GanThamSo(cmdInsert, dsBacSi, dsBacSi1);
                                cmdInsert.ExecuteNonQuery();
                            }
                        }
                    }
                }

                // Reached only after every month is done; an exception stops the remaining months,
                // but rows already inserted stay in PTTT_TAM.
                Thong_bao("Nạp dữ liệu PTTT thành công vào bảng tạm.", "INFO");
            }
            catch (Exception ex)
            {
                Thong_bao("Lỗi nạp dữ liệu vào bảng tạm: " + ex.Message, "E584756");
            }
        }



        /// <summary>
        /// Builds the in-memory table month by month, running the same filter as the SQL version,
        /// and returns the shared static table.
        /// </summary>
        public static DataTable Nap_PTTT_DataTable(string connectionString, int namTu, int namDen, int thangTu, int thangDen)
        {
            string[] dsBacSi = LayDanhSachBacSiTuXML2().Split(';');
            string[] dsBacSi1 = LayDanhSachBacSiTuXML3().Split(';');
            string danhSachBacSi = string.Join(",", dsBacSi.Select((x, i) => "@bs" + i));
            string danhSachBacSi1 = string.Join(",", dsBacSi1.Select((x, i) => "@bsb" + i));

            // Xóa DataTable trong RAM trước khi nạp dữ liệu mới
            try
            {
                // Clear removes rows but keeps the columns, so the Columns.Count check below does
                // not clone the schema again.
                if (DATA_PTTT_DaLam != null)
                {
                    DATA_PTTT_DaLam.Clear();
                }
            }
            catch (Exception)
            {
                // Ignore errors when clearing
            }
            // Holds the row count of the most recently fetched month; it is used only in the error
            // log.
            int row = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connectionString))
                {
                    conn.Open();

                    for (int nam = namTu; nam <= namDen; nam++)
                    {
                        int thangStart = (nam == namTu) ? thangTu : 1;
                        int thangEnd = (nam == namDen) ? thangDen : 12;

                        for (int thang = thangStart; thang <= thangEnd; thang++)
                        {
                            string tableName = $"PTTT_Da_Lam_{nam}_{thang:D2}";

                            // Chỉ lấy dữ liệu trong khoảng yêu cầu
                            string query = $@"
                                        IF OBJECT_ID('{tableName}', 'U') IS NOT NULL 
                                        SELECT * FROM {tableName} 
                                        WHERE 
                                            (MA_BAC_SI IN ({danhSachBacSi}) OR MA_BAC_SI IN ({danhSachBacSi1})) 
                                            AND NGAY_TH_YL > @TuNgay 
                                            AND NGAY_KQ < @DenNgay";

                            using (SqlCommand cmd = new SqlCommand(query, conn))
                            using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
                            {
                                GanThamSo(cmd, dsBacSi, dsBacSi1);
                                DataTable tempData = new DataTable();
                                adapter.Fill(tempData);
                                row = tempData.Rows.Count;
                                // Nếu không có dữ liệu, lấy cấu trúc từ chính bảng đó
                                if (tempData.Rows.Count == 0)
                                {
                                    // When no rows matched, this query fetches only the table's
                                    // columns, so an existing but empty month still gives a
                                    // schema.
                                    string sqlSchema = $"IF OBJECT_ID('{tableName}', 'U') IS NOT NULL SELECT TOP 0 * FROM {tableName}";
                                    using (SqlCommand cmdSchema = new SqlCommand(sqlSchema, conn))
                                    using (SqlDataAdapter adapterSchema = new SqlDataAdapter(cmdSchema))
                                    {
                                        adapterSchema.Fill(tempData);
                                    }
                                }

                                // A month whose table does not exist returns no columns and is
                                // skipped entirely.
                                if (tempData.Columns.Count > 0)
                                {
                                    // Nếu DataTable chưa có cấu trúc, clone từ tempData
                                    if (DATA_PTTT_DaLam == null || DATA_PTTT_DaLam.Columns.Count == 0)
                                    {
                                        // The first month that returns columns sets the structure
                                        // of the shared table.
                                        DATA_PTTT_DaLam = tempData.Clone();
                                    }

                                    // Nếu có dữ liệu thật, merge vào
                                    if (tempData.Rows.Count > 0)
                                    {
                                        // preserveChanges is true, and columns not yet in the
                                        // shared table are added rather than dropped.
                                        DATA_PTTT_DaLam.Merge(tempData, true, MissingSchemaAction.Add);
                                    }
                                    else
                                    {
                                        // Nếu không có dữ liệu, thêm 1 dòng fake
                                        DataRow fakeRow = DATA_PTTT_DaLam.NewRow();
                                        // Each empty month adds one row with "FAKE" strings, the
                                        // current time for dates, 0 for int/long/decimal and
                                        // DBNull otherwise. Rows.Count then becomes non-zero,
                                        // which DaNapDayDu checks.
                                        foreach (DataColumn col in DATA_PTTT_DaLam.Columns)
                                        {
                                            if (col.DataType == typeof(string)) fakeRow[col.ColumnName] = "FAKE";
                                            else if (col.DataType == typeof(DateTime)) fakeRow[col.ColumnName] = DateTime.Now;
                                            else if (col.DataType == typeof(int) || col.DataType == typeof(long) || col.DataType == typeof(decimal)) fakeRow[col.ColumnName] = 0;
                                            else fakeRow[col.ColumnName] = DBNull.Value;
                                        }
                                        DATA_PTTT_DaLam.Rows.Add(fakeRow);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Months loaded before the failure stay in the shared table.
                save_loi_phan_mem("MA_LK = "+ row.ToString() +" - DATA_ROW = " +row.ToString()+"\r\n" + ex.ToString()+ "DuLieuDungChung - E584755");
                IsLoaded = false;
            }

            // The shared table is returned even after a failure, possibly holding only part of the
            // range.
            return DATA_PTTT_DaLam;
        }

        public static void save_loi_phan_mem(string log)
        {
            // Writes into the application base directory. The MA_LK prefix comes from XML1 and is
            // read through Task.Run(...).Result, which blocks until the read ends.
            SaveLogger logger_quetma = new SaveLogger(AppDomain.CurrentDomain.BaseDirectory, "DuLieuDungChung");
            logger_quetma.SaveLoiPhanMem("MA_LK = " + System.Threading.Tasks.Task.Run(() => HamDungChung.LayDuLieu_XML1("MA_LK")).Result + " - " + log, "DuLieuDungChung", "DuLieuDungChung");
        }

        public static void Luu_PTTT_Da_Lam_vao_RAM(string ngay_vao_data, string ngay_ra_data)
        {
            Data_TuNgay = ngay_vao_data;
            Data_DenNgay = ngay_ra_data;
            // The date fields are already overwritten when this check rejects the input.
            if (ngay_vao_data.Length < 8 || ngay_ra_data.Length < 8)
            {
                Thong_bao("Ngày vào hoặc ngày ra không hợp lệ.", "E003");
                return;
            }

            // The first four characters are the year and the next two the month, so "20240315"
            // gives 2024 and 3. A non-digit throws FormatException, which is not caught here.
            int namTu = int.Parse(ngay_vao_data.Substring(0, 4));
            int thangTu = int.Parse(ngay_vao_data.Substring(4, 2));
            int namDen = int.Parse(ngay_ra_data.Substring(0, 4));
            int thangDen = int.Parse(ngay_ra_data.Substring(4, 2));

            // Set before the load; Nap_PTTT_DataTable sets it back to false if loading throws.
            IsLoaded = true;
            DATA_PTTT_DaLam = Nap_PTTT_DataTable(HamDungChung.GetConnectionString(), namTu, namDen, thangTu, thangDen);
        }

        // Kiểm tra dữ liệu đã được nạp đúng khoảng thời gian chưa
        public static bool DaNapDayDu(string ngay_vao_data, string ngay_ra_data)
        {
            // Compares as text, which matches date order for same-length digit strings. For
            // example, loaded 20240101–20240331 and asked 20240201–20240315 gives true.
            return IsLoaded
                   && DATA_PTTT_DaLam != null
                   && DATA_PTTT_DaLam.Rows.Count > 0
                   && string.Compare(ngay_vao_data, Data_TuNgay) >= 0
                   && string.Compare(ngay_ra_data, Data_DenNgay) <= 0;
        }

        public static string LayDanhSachBacSiTuXML2()
        {
            try
            {
                // The path is relative, so it resolves against the process's current directory.
                // The file name starts with the record code from DocMaHoSo.
                string xmlPath = @"Temp_XML\" + HamDungChung.DocMaHoSo() + "_XML2.xml";
                if (!File.Exists(xmlPath)) return "";

                XDocument doc = XDocument.Load(xmlPath);
                // Collects MA_BAC_SI from every CHI_TIET_THUOC element, drops blank values and
                // duplicates, and joins the rest with ';'.
                var maBacSiList = doc.Descendants("CHI_TIET_THUOC")
                                     .Select(x => (string)x.Element("MA_BAC_SI"))
                                     .Where(x => !string.IsNullOrWhiteSpace(x))
                                     .Distinct()
                                     .ToList();

                return string.Join(";", maBacSiList);
            }
            catch (Exception ex)
            {
                // A missing or unreadable file gives "", which the loaders split into a single
                // empty code.
                save_loi_phan_mem("Lỗi khi đọc XML: " + ex.Message);
                return "";
            }
        }


        public static string LayDanhSachBacSiTuXML3()
        {
            try
            {
                string xmlPath = @"Temp_XML\" + HamDungChung.DocMaHoSo() + "_XML3.xml";
                if (!File.Exists(xmlPath)) return "";

                XDocument doc = XDocument.Load(xmlPath);
                // Same as XML2, but reads CHI_TIET_DVKT elements from the _XML3 file.
                var maBacSiList = doc.Descendants("CHI_TIET_DVKT")
                                     .Select(x => (string)x.Element("MA_BAC_SI"))
                                     .Where(x => !string.IsNullOrWhiteSpace(x))
                                     .Distinct()
                                     .ToList();

                return string.Join(";", maBacSiList);
            }
            catch (Exception ex)
            {
                save_loi_phan_mem("Lỗi khi đọc XML: " + ex.Message);
                return "";
            }
        }
    }
}
