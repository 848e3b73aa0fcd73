/*
 * Exercises HamDungChung's connection and SQL helpers, and CapNhat, against a fresh database from
 * StandIns.NewDatabase. Each test calls NewDatabase first, so no test depends on rows another test
 * changed. Settings are written three ways: by ExecuteSqlCommand, by an adapter update and by
 * CapNhat.Run. The settings are then read back through LayCauHinh or plain queries.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using ObsaVio;
using Xunit;

namespace ElveDor.Tests
{
    /// <summary>The program's own SQL through Mono's SqlClient against the SQL Server stand-in.</summary>
    public class DatabaseTests
    {
        [Fact]
        public void SettingsAreReadAndWrittenThroughTheProgramsHelpers()
        {
            string cs = StandIns.NewDatabase();
            // GetConnectionString must return the string NewDatabase just produced, so the helpers
            // below work on this test's database.
            Assert.Equal(cs, HamDungChung.GetConnectionString());
            Assert.True(HamDungChung.ExecuteSqlCommand(cs, "UPDATE CAUHINH SET cau_hinh = N'Hà Nội 2' WHERE ten_cau_hinh = 'DATA_HIS'"));
            Assert.Equal("Hà Nội 2", HamDungChung.LayCauHinh("DATA_HIS"));
            // A setting name with no row gives null, not an empty string or an exception.
            Assert.Null(HamDungChung.LayCauHinh("KHONG_CO_THIET_LAP"));
        }

        [Fact]
        public void FailedStatementIsReportedToTheMainFormAndReturnsFalse()
        {
            string cs = StandIns.NewDatabase();
            string stop = null;
            // Only messages whose kind is "STOP" are kept, and the last one wins.
            Action<string, string> nhan = (noiDung, loai) => { if (loai == "STOP") stop = noiDung; };
            // GuiThongBao is reached through the type, so it is static. The handler is detached in
            // finally so it does not keep catching messages from later tests.
            HamDungChung.GuiThongBao += nhan;
            try
            {
                // A statement the server rejects makes the helper return false instead of
                // throwing. The assertion below expects the reported text to be the SQL itself.
                Assert.False(HamDungChung.ExecuteSqlCommand(cs, "UPDATE BANG_KHONG_CO SET A = 1", "Test"));
                Assert.Equal("UPDATE BANG_KHONG_CO SET A = 1", stop);
            }
            finally
            {
                HamDungChung.GuiThongBao -= nhan;
            }
        }

        [Fact]
        public void SettingsGridSavesAnEditThroughSqlCommandBuilder()
        {
            string cs = StandIns.NewDatabase();
            using (var conn = new SqlConnection(cs))
            {
                // SqlCommandBuilder can only generate an UPDATE when the selected columns include
                // a primary key or unique column.
                var cmd = new SqlCommand("SELECT vitri,nhom_tl,ten_cau_hinh,cau_hinh,dien_giai,ID,ghi_chu,bat_buoc FROM cauhinh WHERE nhom_tl = @nhom_tl ORDER BY vitri", conn);
                cmd.Parameters.AddWithValue("@nhom_tl", "Hệ thống");
                var adapter = new SqlDataAdapter(cmd);
                // The builder is never used again by name. Constructing it attaches it to the
                // adapter, which is what lets Update below generate its command.
                var builder = new SqlCommandBuilder(adapter);
                var table = new DataTable();
                adapter.Fill(table);
                // Single throws if the group holds no such setting or holds it twice, so this also
                // checks that exactly one row exists.
                table.Rows.Cast<DataRow>().Single(r => (string)r["ten_cau_hinh"] == "Kiem_Tra_TT_The_BHYT")["cau_hinh"] = "3";
                // Update returns the number of rows written, here the one modified row.
                Assert.Equal(1, adapter.Update(table));
            }
            Assert.Equal("3", HamDungChung.LayCauHinh("Kiem_Tra_TT_The_BHYT"));
        }

        [Fact]
        public async Task CapNhatCreatesItsTablesAndSettingsOnANewDatabaseWithoutErrorBoxes()
        {
            string cs = StandIns.NewDatabase();
            // Recreates DM_DICH_VU_AX with only MA_DICH_VU. The later check for an ID column
            // therefore shows that CapNhat adds the column to a table that already exists.
            HamDungChung.ExecuteSqlCommand(cs, "DROP TABLE DM_DICH_VU_AX CREATE TABLE DM_DICH_VU_AX (MA_DICH_VU nvarchar(50) NULL)");   // an older table, without ID
            var capNhat = new CapNhat();
            string loi = null;
            capNhat.BaoLoi += x => loi = x;
            // Run goes to a pool thread and races a 120-second delay. If an error box blocks Run,
            // the delay finishes first and the assert fails instead of the test hanging.
            Task run = Task.Run(() => capNhat.Run());
            Assert.True(await Task.WhenAny(run, Task.Delay(TimeSpan.FromSeconds(120))) == run, "CapNhat.Run showed an error box");
            Assert.Null(loi);
            using (var conn = new SqlConnection(cs))
            {
                conn.Open();
                Assert.Equal(1, (int)new SqlCommand("SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'CHAM_CONG'", conn).ExecuteScalar());
                Assert.Equal(1, (int)new SqlCommand("SELECT COUNT(*) FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'XML_LIST' AND COLUMN_NAME = 'ID_CPU'", conn).ExecuteScalar());
                Assert.Equal(1, (int)new SqlCommand("SELECT COUNT(*) FROM CAUHINH WHERE ten_cau_hinh = 'Serial_Token'", conn).ExecuteScalar());
                Assert.Equal(1, (int)new SqlCommand("SELECT COUNT(*) FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'DM_DICH_VU_AX' AND COLUMN_NAME = 'ID'", conn).ExecuteScalar());
                // Each group's settings at their own positions, with their default values.
                foreach (string[] tl in new[] { new[] { "Cap_Dia_Chi", "008", "3" }, new[] { "TTThauCoKhoangTrang", "06", "1" }, new[] { "MA_TTDV_XML07", "50", "2" }, new[] { "CHAN_DOAN_RV_XML8", "82", "1" } })
                {
                    // Each array is name, expected vitri, expected value. For example, Cap_Dia_Chi
                    // must give "008|3", with vitri compared as text including its leading zeros.
                    var cmd = new SqlCommand("SELECT vitri + '|' + cau_hinh FROM CAUHINH WHERE ten_cau_hinh = @ten", conn);
                    cmd.Parameters.AddWithValue("@ten", tl[0]);
                    Assert.Equal(tl[1] + "|" + tl[2], cmd.ExecuteScalar());
                }
            }
        }
    }
}
