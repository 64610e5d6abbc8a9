using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Client.Cwzz.Tests
{
    public class StartTests
    {
        [Fact]
        public void ListOpensWithItsLayoutAndTheQueryDialog()
        {
            Ui.Run(delegate
            {
                Cwzz_CusAssSumList list = new Cwzz_CusAssSumList();
                bool bDialog = false;
                Ui.When<Cwzz_CusAssSumQc>(qc =>
                {
                    bDialog = Ui.Find<InputComboBox>(qc, "KjYearPeriodEnd").Value == "12";
                    qc.Close();
                });
                list.Show();
                Assert.True(bDialog);
                Assert.Equal(FormWindowState.Maximized, list.WindowState);
                Assert.Equal(new[] { "KjYearPeriod", "Digest", "OnlyMoneyDR", "OnlyMoneyCR", "EndBalanceOri", "OnlyMoneyEnd" },
                    list.gridQuery1.Cols.Where(c => c.Visible).Select(c => c.Name));
                Assert.Null(list.gridQuery1.GetGridDataSource());
            });
        }
    }
}
