using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Client.Cwzz.Tests
{
    public class QueryTests
    {
        [Fact]
        public void ConfirmedQueryFillsTheCombosTitleBarAndSummary()
        {
            Ui.Run(delegate
            {
                Cwzz_CusAssSumList list = Ui.OpenList("KjYear=2026");
                Assert.Equal(new[] { "1122", "112201", "1124", "1125", "1126", "2203" },
                    ((System.Data.DataView)Ui.Find<InputComboBox>(list, "AccCode").DataSource).Cast<System.Data.DataRowView>().Select(r => r["AccCode"].ToString()));
                Assert.Equal("C001", Ui.Find<InputComboBox>(list, "CusCode").Value);
                Assert.Equal("2026", Ui.Find<HLabel>(list, "KjYear").Text);
                Assert.Equal(new[]
                {
                    "|期初余额|||借|1500",
                    "1|本期合计|500|300|借|1700",
                    "1|本年累计|500|300|借|1700",
                    "2|本期合计|950|0|借|2650",
                    "2|本年累计|1450|300|借|2650",
                }, Ui.Rows(list.gridQuery1, "KjYearPeriod,Digest,OnlyMoneyDR,OnlyMoneyCR,EndBalanceOri,OnlyMoneyEnd"));
                var dgv = (DataGridView)list.gridQuery1.Controls[0];
                foreach (DataGridViewColumn c in dgv.Columns) System.Console.WriteLine(c.Name + " " + c.ValueType + " [" + dgv.Rows[1].Cells[c.Index].FormattedValue + "] [" + dgv.Rows[1].Cells[c.Index].Value + "] " + dgv.Rows[1].Cells[c.Index].InheritedStyle.Font);
            });
        }
    }
}
