using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using ZENLEREX.Win.Frm;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Win.Common
{
    public class CommonProcess
    {
        /// <summary>
        /// Puts each (Name, Value) row of the named table into the control of that Name inside the container.
        /// </summary>
        public void BrowseRowData(Control container, string sTableName, DataSet dsData)
        {
            foreach (DataRow dr in dsData.Tables[sTableName].Rows)
            {
                Control con = CommonFunction.FindControl(container, dr["Name"].ToString().Trim());
                if (con is InputComboBox)
                {
                    ((InputComboBox)con).Value = dr["Value"].ToString();
                }
                else if (con != null)
                {
                    con.Text = dr["Value"].ToString();
                }
            }
        }

        /// <summary>
        /// Set while the data of a print is gathered.
        /// </summary>
        public bool Print { get; set; }

        /// <summary>
        /// What ShowPrint prints: a header table of one row and the report rows in Table1.
        /// </summary>
        public DataSet PrintDataSource { get; set; }

        /// <summary>
        /// A table sTableName of one row (the form's title, the shown text of its title bar's inputs, the
        /// operator, the company and the date, each column captioned) and Table1, a copy of the grid's rows.
        /// </summary>
        public DataSet GetData(FrmList frm, string sTableName)
        {
            DataTable dtHeader = new DataTable(sTableName);
            DataRow drHeader = dtHeader.NewRow();
            dtHeader.Columns.Add("Title").Caption = "标题";
            drHeader["Title"] = frm.Text;
            foreach (DataRow dr in InputControlsStyles.Select("InputControlsStyles.xml", "Input", frm.InputControlsStylesCode))
            {
                dtHeader.Columns.Add(dr["Name"].ToString()).Caption = dr["Caption"].ToString();
                drHeader[dr["Name"].ToString()] = CommonFunction.FindControl(frm.TitleBar, dr["Name"].ToString()).Text;
            }
            dtHeader.Columns.Add("OperationUserName").Caption = "制表人";
            drHeader["OperationUserName"] = StaticVariable.OperationUserName;
            dtHeader.Columns.Add("OperationCompanyName").Caption = "单位";
            drHeader["OperationCompanyName"] = StaticVariable.OperationCompanyName;
            dtHeader.Columns.Add("PrintDate").Caption = "打印日期";
            drHeader["PrintDate"] = DateTime.Today.ToString("yyyy-MM-dd");
            dtHeader.Rows.Add(drHeader);

            DataTable dtGrid = frm.gridQuery1.GetGridDataSource();
            DataTable dtRows = dtGrid == null ? new DataTable() : dtGrid.Copy();
            dtRows.TableName = "Table1";
            DataSet dsData = new DataSet();
            dsData.Tables.Add(dtHeader);
            dsData.Tables.Add(dtRows);
            return dsData;
        }

        /// <summary>
        /// Prints PrintDataSource in the columns of the template sModel, captioned as in the grid, with
        /// the header values and the page's account and customer at the top of each page: to a print
        /// preview when bPreview, else to the default printer. bPageByPageNo starts a new page where
        /// the rows' PageNo changes.
        /// </summary>
        public void ShowPrint(string sModel, FrmList frm, GridQuery grid, bool bPreview, bool bPageByPageNo)
        {
            DataRow drModel = InputControlsStyles.Select("PrintModels.xml", "Model", sModel)[0];
            string[] sColumns = drModel["Columns"].ToString().Split(',');
            DataTable dtRows = PrintDataSource.Tables["Table1"];
            DataTable dtHeader = PrintDataSource.Tables.Cast<DataTable>().First(dt => dt != dtRows);
            string sHeader = string.Join("    ", dtHeader.Columns.Cast<DataColumn>()
                .Where(dc => dc.ColumnName != "Title" && !dtRows.Columns.Contains(dc.ColumnName))
                .Select(dc => dc.Caption + "：" + dtHeader.Rows[0][dc]));

            List<List<DataRow>> pages = new List<List<DataRow>>();
            foreach (DataRow dr in dtRows.Rows)
            {
                if (pages.Count == 0 || (bPageByPageNo && !dr["PageNo"].Equals(pages[pages.Count - 1][0]["PageNo"])))
                {
                    pages.Add(new List<DataRow>());
                }
                pages[pages.Count - 1].Add(dr);
            }

            int iPage = 0;
            PrintDocument doc = new PrintDocument();
            doc.DocumentName = drModel["Title"].ToString();
            doc.DefaultPageSettings.Landscape = sColumns.Length > 8;
            doc.BeginPrint += delegate { iPage = 0; };
            doc.PrintPage += delegate (object sender, PrintPageEventArgs e)
            {
                // Drawn in the device's own units, as Mono draws text in them whatever the page unit:
                // points on a printer, pixels in a preview.
                Graphics g = e.Graphics;
                g.PageUnit = doc.PrintController.IsPreview ? GraphicsUnit.Display : GraphicsUnit.Point;
                float fScale = doc.PrintController.IsPreview ? 1f : 0.72f;
                RectangleF rect = new RectangleF(e.MarginBounds.X * fScale, e.MarginBounds.Y * fScale, e.MarginBounds.Width * fScale, e.MarginBounds.Height * fScale);
                using (Font fontTitle = new Font(frm.Font.FontFamily, 14, FontStyle.Bold))
                using (Font fontText = new Font(frm.Font.FontFamily, 9))
                using (StringFormat sfCenter = new StringFormat())
                {
                    sfCenter.Alignment = StringAlignment.Center;
                    float fLine = fontText.GetHeight(g) + 6;
                    float fWidth = rect.Width / sColumns.Length;
                    g.DrawString(drModel["Title"].ToString(), fontTitle, Brushes.Black, new RectangleF(rect.Left, rect.Top, rect.Width, 30), sfCenter);
                    g.DrawString(sHeader, fontText, Brushes.Black, new RectangleF(rect.Left, rect.Top + 36, rect.Width, fLine * 2));
                    DataRow drFirst = pages[iPage][0];
                    g.DrawString("科目：" + drFirst["AccCode"] + " " + drFirst["AccName"] + "    客户：" + drFirst["CusCode"] + " " + drFirst["CusName"], fontText, Brushes.Black, new RectangleF(rect.Left, rect.Top + 36 + fLine * 2, rect.Width, fLine));
                    float y = rect.Top + 36 + fLine * 3;
                    for (int i = 0; i < sColumns.Length; i++)
                    {
                        g.DrawRectangle(Pens.Black, rect.Left + i * fWidth, y, fWidth, fLine);
                        g.DrawString(grid.Cols[sColumns[i]].Caption, fontText, Brushes.Black, new RectangleF(rect.Left + i * fWidth, y + 3, fWidth, fLine), sfCenter);
                    }
                    foreach (DataRow dr in pages[iPage])
                    {
                        y += fLine;
                        for (int i = 0; i < sColumns.Length; i++)
                        {
                            g.DrawRectangle(Pens.Black, rect.Left + i * fWidth, y, fWidth, fLine);
                            string sValue = dr[sColumns[i]] is decimal ? ((decimal)dr[sColumns[i]]).ToString("N2") : dr[sColumns[i]].ToString();
                            g.DrawString(sValue, fontText, Brushes.Black, new RectangleF(rect.Left + i * fWidth + 2, y + 3, fWidth - 4, fLine));
                        }
                    }
                }
                iPage++;
                e.HasMorePages = iPage < pages.Count;
            };

            if (bPreview)
            {
                using (PrintPreviewDialog dlgPreview = new PrintPreviewDialog())
                {
                    dlgPreview.Document = doc;
                    dlgPreview.Text = doc.DocumentName;
                    dlgPreview.WindowState = FormWindowState.Maximized;
                    dlgPreview.ShowDialog(frm);
                }
            }
            else
            {
                doc.Print();
            }
        }
    }
}
