/*
 * Checks one XML section of the current record. If its temp file exists, the label is shown and
 * the check runs on a background task. If the file is missing, the label is hidden, the section is
 * marked complete in trangThaiHoanThanh, and its row in Log_loi_XML is updated with the supplied
 * note, error count and status.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;
using static ObsaVio.HamDungChung;

namespace ElveDor
{
    public partial class ElveDor : Form

    {
        /// <summary>
        /// Completion flag per section, keyed by tenXML. It must be created before XuLyKiemTraXML
        /// reaches the missing-file branch, or the indexer assignment throws.
        /// </summary>
        private Dictionary<string, bool> trangThaiHoanThanh;

        private static readonly HttpClient httpClient = new HttpClient();

        private void XuLyKiemTraXML(string tenXML, Label label, string connectionString, System.Action chayKiemTra, string maLoi_SQL, string maLoi_TienDo, string ghiChuKhiThieu, string soLoi, string trangThai, ref string sql)
        {
            // Relative to the working directory, for example "Temp_XML\\<record code>_XML3.xml".
            string path = "Temp_XML\\" + DocMaHoSo() + "_" + tenXML + ".xml";
            if (File.Exists(path))
            {
                label.Visible = true;
                try
                {
                    // The surrounding catch only sees failures while starting the task. Exceptions
                    // from chayKiemTra reach the OnlyOnFaulted continuation, which reports the
                    // first inner exception under maLoi_TienDo.
                    Task.Run(() => chayKiemTra()).ContinueWith(t => Thong_bao(t.Exception.InnerException.Message + "\r\n" + t.Exception.InnerException.StackTrace, "Mã lỗi " + maLoi_TienDo), TaskContinuationOptions.OnlyOnFaulted);
                }
                catch (Exception ex)
                {
                    Thong_bao(ex.Message + "\r\n" + ex.StackTrace, "Mã lỗi " + maLoi_TienDo);
                }
            }
            else
            {
                label.Visible = false;
                trangThaiHoanThanh[tenXML] = true;
                // Passed by ref so the caller receives the statement that was run.
                sql = "UPDATE Log_loi_XML SET LOI = @loi, SO_LOI = @soLoi, TRANG_THAI = @trangThai WHERE XML = @xml";
                try
                {
                    // Ket noi cosodulieu
                    using (SqlConnection conn = new SqlConnection(connectionString))
                    {
                        using (SqlCommand cmd = new SqlCommand(sql, conn))
                        {
                            cmd.Parameters.AddWithValue("@loi", ghiChuKhiThieu ?? "");
                            cmd.Parameters.AddWithValue("@soLoi", soLoi ?? "");
                            cmd.Parameters.AddWithValue("@trangThai", trangThai ?? "");
                            // The XML column holds the section without its prefix, so "XML3"
                            // matches "3".
                            cmd.Parameters.AddWithValue("@xml", tenXML.Replace("XML", ""));
                            conn.Open();
                            int rowsAffected = cmd.ExecuteNonQuery();
                            // If no row matches, nothing is inserted; only a notice is shown.
                            if (rowsAffected == 0)
                            {
                                Thong_bao("Không có bản ghi nào được cập nhật trong Log_loi_XML.", "Thông báo");
                            }
                        }
                    }
                }
                catch (SqlException sqlEx)
                {
                    Thong_bao("Lỗi SQL: " + sqlEx.Message, "Mã lỗi " + maLoi_SQL);
                }
                catch (Exception ex)
                {
                    Thong_bao("Lỗi hệ thống: " + ex.Message, "Mã lỗi " + maLoi_SQL);
                }

            }
        }
    }
}
