/*
 * Tests the summary list form and its query-condition dialog inside Ui.Run. Opening the list
 * brings up the dialog, which Ui.When intercepts. The dialog's OK, Default and validation paths
 * are checked by reading back its QueryCondition DataSet and its InputComboBox values. Toolbar
 * buttons are pressed by name through Ui.Click.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Client.Cwzz.Tests
{
    public class ListTests
    {
        [Fact]
        public void ListOpensWithItsLayoutAndTheQueryDialogAndACancelLeavesItAsItWas()
        {
            Ui.Run(delegate
            {
                Cwzz_CusAssSumList list = new Cwzz_CusAssSumList();
                Cwzz_CusAssSumQc qcShown = null;
                // The handler is registered before list.Show because showing the list opens the
                // dialog. Closing it without OK must leave QueryCondition null, as asserted below.
                Ui.When<Cwzz_CusAssSumQc>(qc =>
                {
                    qcShown = qc;
                    Ui.Enter(qc, "KjYear=2026");
                    qc.Close();
                });
                list.Show();
                // The end period defaults to 12 although only KjYear was entered.
                Assert.Equal("12", Ui.Find<InputComboBox>(qcShown, "KjYearPeriodEnd").Value);
                Assert.Null(qcShown.QueryCondition);
                Assert.Equal(new[] { "KjYearPeriod", "Digest", "OnlyMoneyDR", "OnlyMoneyCR", "EndBalanceOri", "OnlyMoneyEnd" },
                    list.gridQuery1.Cols.Where(c => c.Visible).Select(c => c.Name));
                // A cancelled dialog runs no query, so the grid has no source and the KjYear label
                // stays empty.
                Assert.Null(list.gridQuery1.GetGridDataSource());
                Assert.Equal("", Ui.Find<HLabel>(list, "KjYear").Text);

                // Before a query the print buttons do nothing.
                Ui.Click(list.toolBarBase, "ConPrintViewButton");
                Ui.Click(list.toolBarBase, "ConPrintButton");
                // Only the list is open, so neither print button opened a form of its own.
                Assert.Single(Application.OpenForms.Cast<Form>());
            });
        }

        [Fact]
        public void OkGivesEveryEntryAndCloses()
        {
            Ui.Run(delegate
            {
                Cwzz_CusAssSumQc qc = new Cwzz_CusAssSumQc();
                qc.Show();
                Ui.Enter(qc, "KjYear=2026", "ShowMode=0");
                qc.OkButton.PerformClick();
                Assert.False(qc.Visible);
                // Each condition is one Name/Value row of the QueryCondition table, in this order.
                // Fields left alone keep their defaults, such as RowEveryPage 30 and CodeLevelEnd
                // 4, or stay empty.
                Assert.Equal("KjYear=2026 CompanyID= KjYearPeriodBegin=1 KjYearPeriodEnd=12 AccCodeBegin= AccCodeEnd= CodeLevelBegin=1 CodeLevelEnd=4 IsIncludeNotBook=0 IsPrecedeFollow=1 RowEveryPage=30 IsPreBalanceZeroNotShow=0 ShowMode=0 AccCode=",
                    string.Join(" ", qc.QueryCondition.Tables["QueryCondition"].Rows.Cast<System.Data.DataRow>().Select(dr => dr["Name"] + "=" + dr["Value"])));
                // TitleCondition holds the display text of the choice, not its code, here for
                // ShowMode 0.
                Assert.Equal("分单位显示", GetQueryConditionValue.GetValue(qc.TitleCondition.Tables["QueryCondition"], "ShowMode"));
            });
        }

        [Fact]
        public void AnEmptyKjYearIsNamedAndTheDialogStaysOpen()
        {
            Ui.Run(delegate
            {
                Cwzz_CusAssSumQc qc = new Cwzz_CusAssSumQc();
                qc.Show();
                // The collector is taken before the click so that it gathers the messages the
                // click raises.
                var sMessages = Ui.Messages();
                qc.OkButton.PerformClick();
                Assert.Equal(new[] { "会计年度不能为空！" }, sMessages);
                Assert.True(qc.Visible);
                // A failed check keeps the dialog open and builds no QueryCondition.
                Assert.Null(qc.QueryCondition);
            });
        }

        [Fact]
        public void DefaultRestoresTheDefaults()
        {
            Ui.Run(delegate
            {
                Cwzz_CusAssSumQc qc = new Cwzz_CusAssSumQc();
                qc.Show();
                Ui.Enter(qc, "KjYear=2025", "KjYearPeriodEnd=3", "RowEveryPage=5", "ShowMode=0");
                qc.DefaultButton.PerformClick();
                // Default resets KjYear to empty and the other fields to 12, 30 and 1, and leaves
                // the dialog open.
                Assert.Equal(new[] { "", "12", "30", "1" }, new[] { "KjYear", "KjYearPeriodEnd", "RowEveryPage", "ShowMode" }.Select(s => Ui.Find<InputComboBox>(qc, s).Value));
                Assert.True(qc.Visible);
            });
        }

        [Fact]
        public void ExitClosesTheListAndHelpShowsItsHelp()
        {
            Ui.Run(delegate
            {
                // Ui.OpenList opens the list with a query confirmed on the given entries.
                Cwzz_CusAssSumList list = Ui.OpenList("KjYear=2026");
                var sMessages = Ui.Messages();
                Ui.Click(list.toolBarBase, "SysHelpButton");
                // Help shows exactly one message, and it begins with the prefix checked here.
                Assert.StartsWith("客户总帐：", Assert.Single(sMessages));
                Ui.Click(list.toolBarBase, "ExitButton");
                Assert.True(list.IsDisposed);
            });
        }
    }
}
