// Stand-in for Spire.Xls (not served by the package registry): only the members the program calls
// (Workbook.LoadFromFile, Worksheets[i], XlsWorksheet.ExportDataTable), reading the workbook through EPPlus.
using System.Collections.Generic;
using System.Data;
using System.IO;
using OfficeOpenXml;

namespace Spire.Xls
{
    public class Workbook
    {
        public List<Worksheet> Worksheets { get; } = new List<Worksheet>();

        public void LoadFromFile(string fileName)
        {
            Worksheets.Clear();
            // EPPlus opens only Office Open XML (.xlsx) packages, so a legacy binary .xls file
            // fails here, while Spire.Xls reads both formats.
            using (var package = new ExcelPackage(new FileInfo(fileName)))
                foreach (ExcelWorksheet sheet in package.Workbook.Worksheets)
                    Worksheets.Add(new Core.Spreadsheet.XlsWorksheet(Core.Spreadsheet.XlsWorksheet.ReadTable(sheet)));
        }
    }

    /// <summary>
    /// Empty here, while the Spire.Xls Worksheet carries cell, range and formatting members.
    /// </summary>
    public class Worksheet
    {
    }
}

namespace Spire.Xls.Core.Spreadsheet
{
    public class XlsWorksheet : Worksheet
    {
        private readonly DataTable table;

        internal XlsWorksheet(DataTable table)
        {
            this.table = table;
        }

        /// <summary>The used range as a table: the first row gives the column names, every value as text.</summary>
        public DataTable ExportDataTable()
        {
            return table.Copy();
        }

        internal static DataTable ReadTable(ExcelWorksheet sheet)
        {
            var table = new DataTable(sheet.Name);
            if (sheet.Dimension == null) return table;
            int firstRow = sheet.Dimension.Start.Row, firstCol = sheet.Dimension.Start.Column;
            for (int c = firstCol; c <= sheet.Dimension.End.Column; c++)
            {
                string name = sheet.Cells[firstRow, c].Text;
                if (name == "" || table.Columns.Contains(name)) name = "Column" + (c - firstCol + 1);
                table.Columns.Add(name);
            }
            for (int r = firstRow + 1; r <= sheet.Dimension.End.Row; r++)
            {
                DataRow row = table.NewRow();
                for (int c = firstCol; c <= sheet.Dimension.End.Column; c++)
                    row[c - firstCol] = sheet.Cells[r, c].Text;
                table.Rows.Add(row);
            }
            return table;
        }
    }
}
