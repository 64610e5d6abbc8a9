/*
 * Tests the query side in two ways. Through the list form, a confirmed query must fill the account
 * and customer combos, the title labels and the grid. Changing a combo, ShowMode or a toolbar
 * button must run the query again. The server operations are also called directly through Ui.Ask,
 * which returns a DataTable. Ui.Rows joins the chosen columns with |, so an empty field shows as
 * nothing between bars.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Client.Cwzz.Tests
{
    public class QueryTests
    {
        const string sMoney = "KjYearPeriod,Digest,OnlyMoneyDR,OnlyMoneyCR,EndBalanceOri,OnlyMoneyEnd";

        /// <summary>
        /// Reads each item's ValueMember column from the combo's DataView, in view order.
        /// </summary>
        static string[] Items(Cwzz_CusAssSumList list, string sName)
        {
            InputComboBox cbo = Ui.Find<InputComboBox>(list, sName);
            return ((DataView)cbo.DataSource).Cast<DataRowView>().Select(r => r[cbo.ValueMember].ToString()).ToArray();
        }

        /// <summary>
        /// Lists the visible grid columns in order, which shows which layout is in use.
        /// </summary>
        static string[] Visible(Cwzz_CusAssSumList list)
        {
            return list.gridQuery1.Cols.Where(c => c.Visible).Select(c => c.Name).ToArray();
        }

        [Fact]
        public void ConfirmedQueryFillsTheCombosTitleBarAndSummary()
        {
            Ui.Run(delegate
            {
                Cwzz_CusAssSumList list = Ui.OpenList("KjYear=2026");
                Assert.Equal(new[] { "1122", "112201", "1124", "1125", "1126", "2203" }, Items(list, "AccCode"));
                Assert.Equal(new[] { "C001", "C002" }, Items(list, "CusCode"));
                Assert.Equal("2026", Ui.Find<HLabel>(list, "KjYear").Text);
                // The expected rows are an opening row with no period, then a 本期合计 and a 本年累计 row
                // for each period. For example, 1500 + 500 - 300 = 1700, and the yearly debit 1450
                // is 500 + 950.
                Assert.Equal(new[]
                {
                    "|期初余额|||借|1500",
                    "1|本期合计|500|300|借|1700",
                    "1|本年累计|500|300|借|1700",
                    "2|本期合计|950|0|借|2650",
                    "2|本年累计|1450|300|借|2650",
                }, Ui.Rows(list.gridQuery1.GetGridDataSource(), sMoney));
            });
        }

        [Fact]
        public void ShowModeZeroShowsACompanyBlockAndTheTitleBarTheCompany()
        {
            Ui.Run(delegate
            {
                // ShowMode=0 with no CompanyID gives each company its own block, led by a visible
                // CompanyName column.
                Cwzz_CusAssSumList list = Ui.OpenList("KjYear=2026", "ShowMode=0", "AccCodeBegin=112201", "AccCodeEnd=112201");
                Assert.Equal("CompanyName", Visible(list)[0]);
                Assert.Equal(new[]
                {
                    "总公司||期初余额|1000", "总公司|1|本期合计|1200", "总公司|1|本年累计|1200", "总公司|2|本期合计|1900", "总公司|2|本年累计|1900",
                    "分公司||期初余额|500", "分公司|2|本期合计|750", "分公司|2|本年累计|750",
                }, Ui.Rows(list.gridQuery1.GetGridDataSource(), "CompanyName,KjYearPeriod,Digest,OnlyMoneyEnd"));

                // Ui.Answer sets the entries the dialog receives when the Query button opens it.
                Ui.Answer("KjYear=2026", "CompanyID=02");
                Ui.Click(list.toolBarBase, "QueryButton");
                Assert.Equal("02", Ui.Find<HLabel>(list, "CompanyID").Text);
                // Once one company is chosen, CompanyName is hidden and left empty in the rows.
                Assert.DoesNotContain("CompanyName", Visible(list));
                Assert.Equal(new[] { "||期初余额|500", "|2|本期合计|750", "|2|本年累计|750" },
                    Ui.Rows(list.gridQuery1.GetGridDataSource(), "CompanyName,KjYearPeriod,Digest,OnlyMoneyEnd"));
            });
        }

        [Fact]
        public void ChoosingACustomerAccountOrLayoutAndRefreshRequery()
        {
            Ui.Run(delegate
            {
                Cwzz_CusAssSumList list = Ui.OpenList("KjYear=2026");
                // Setting the combo value runs the query again at once, with no button click.
                Ui.Find<InputComboBox>(list, "CusCode").Value = "C002";
                Assert.Equal(new[] { "|期初余额|||借|200", "1|本期合计|0|200|平|0", "1|本年累计|0|200|平|0" },
                    Ui.Rows(list.gridQuery1.GetGridDataSource(), sMoney));

                Ui.Find<InputComboBox>(list, "AccCode").Value = "1124";
                // Account 1124 narrows the customers to C001 and fills the currency label. It also
                // switches the layout to 02, which adds foreign-currency amount columns.
                Assert.Equal(new[] { "C001" }, Items(list, "CusCode"));
                Assert.Equal("美元", Ui.Find<HLabel>(list, "lblForeignCurrCode").Text);
                Assert.Equal("02", Ui.Find<InputComboBox>(list, "AccFormat").Value);
                Assert.Equal(new[] { "KjYearPeriod", "Digest", "FmoneyDR", "MoneyDR", "FmoneyCR", "MoneyCR", "EndBalanceOri", "FmoneyEnd", "MoneyEnd" }, Visible(list));
                Assert.Equal(new[] { "|1000|6400", "1|1100|7040", "1|1100|7040" },
                    Ui.Rows(list.gridQuery1.GetGridDataSource(), "KjYearPeriod,FmoneyEnd,MoneyEnd"));

                // Layout 03 shows quantity and price columns in place of the foreign-currency
                // ones.
                Ui.Find<InputComboBox>(list, "AccFormat").Value = "03";
                Assert.Equal(new[] { "KjYearPeriod", "Digest", "QuanDR", "MoneyDR", "QuanCR", "MoneyCR", "EndBalanceOri", "QuanEnd", "MoneyEnd", "PriceEnd" }, Visible(list));

                DataTable dtBefore = list.gridQuery1.GetGridDataSource();
                Ui.Click(list.toolBarBase, "RefreshButton");
                // Refresh builds a new table with the same rows.
                Assert.NotSame(dtBefore, list.gridQuery1.GetGridDataSource());
                Assert.Equal(Ui.Rows(dtBefore, sMoney), Ui.Rows(list.gridQuery1.GetGridDataSource(), sMoney));
            });
        }

        [Fact]
        public void EmptyRangesAndAFailingOperationShowTheirMessages()
        {
            Ui.Run(delegate
            {
                var sMessages = Ui.Messages();
                // An account range with no accounts in it shows a message and leaves the grid
                // without a source.
                Cwzz_CusAssSumList list = Ui.OpenList("KjYear=2026", "AccCodeBegin=9");
                Assert.Contains("查询会计科目范围为空！", sMessages);
                Assert.Null(list.gridQuery1.GetGridDataSource());

                sMessages.Clear();
                Ui.Answer("KjYear=2026", "CompanyID=02", "AccCodeBegin=1126", "AccCodeEnd=1126");
                Ui.Click(list.toolBarBase, "QueryButton");
                Assert.Equal(new[] { "查询客户范围为空！" }, sMessages);

                sMessages.Clear();
                // A KjYear that is not a number gives a message naming the value; only the first
                // message is checked.
                Ui.Answer("KjYear=abc");
                Ui.Click(list.toolBarBase, "QueryButton");
                Assert.Equal("会计年度“abc”不是有效的年份！", sMessages.First());
            });
        }

        [Fact]
        public void CascadeStartOpensOnTheGivenAccountAndCustomerWithoutTheDialog()
        {
            Ui.Run(delegate
            {
                Cwzz_CusAssSumQc qc = new Cwzz_CusAssSumQc();
                // CreateQueryConditionString builds QueryCondition without showing the dialog, so
                // that it can be handed to the list.
                Ui.Enter(qc, "KjYear=2026", "CompanyID=01", "ShowMode=0");
                qc.CreateQueryConditionString();
                Cwzz_CusAssSumList list = new Cwzz_CusAssSumList();
                // With AssQueryFlag set, Show uses the given condition, account, customer and
                // company and opens no dialog.
                list.AssQueryFlag = true;
                list.QueryCondition = qc.QueryCondition;
                list.AccCode = "112201";
                list.CusCode = "C002";
                list.CompanyID = "01";
                list.Show();
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is Cwzz_CusAssSumQc && f.Visible);
                Assert.Equal("112201", Ui.Find<InputComboBox>(list, "AccCode").Value);
                Assert.Equal("01", Ui.Find<HLabel>(list, "CompanyID").Text);
                Assert.Equal("CompanyName", Visible(list)[0]);
                Assert.Equal(new[] { "|期初余额|||借|200", "1|本期合计|0|200|平|0", "1|本年累计|0|200|平|0" },
                    Ui.Rows(list.gridQuery1.GetGridDataSource(), sMoney));
            });
        }

        [Fact]
        public void DetailOpensThePeriodsLinesAndNothingOnTheOpeningRow()
        {
            Ui.Run(delegate
            {
                Cwzz_CusAssSumList list = Ui.OpenList("KjYear=2026");
                // Row counts the header row, so 1 is the first data row, the opening balance,
                // which opens no detail.
                list.gridQuery1.Row = 1;
                Ui.Click(list.toolBarBase, "DetailQueryButton");
                Assert.Empty(Application.OpenForms.OfType<Cwzz_CusAssDetailList>());

                // Row 2 is period 1's 本期合计 row, so the detail opens on period 1, where 1500 + 500
                // gives the first line's 2000.
                list.gridQuery1.Row = 2;
                Ui.Click(list.toolBarBase, "DetailQueryButton");
                Cwzz_CusAssDetailList detail = Application.OpenForms.OfType<Cwzz_CusAssDetailList>().Single();
                Assert.Equal("2026 应收账款 C001 1", string.Join(" ", new[] { "KjYear", "AccCodeName", "CusCode", "PeriodBegin" }.Select(s => Ui.Find<HLabel>(detail, s).Text)));
                Assert.Equal(new[]
                {
                    "2026-01-10|记-0001|销售商品|500|0|借|2000",
                    "2026-01-20|记-0003|收回货款|0|300|借|1700",
                    "||本期合计|500|300|借|1700",
                }, Ui.Rows(detail.gridQuery1.GetGridDataSource(), "VoucherDate,VoucherNo,Digest,MoneyDR,MoneyCR,EndBalanceOri,MoneyEnd"));
            });
        }

        [Fact]
        public void ServerCountsUnpostedLinesOnlyWhenAskedAndGivesTheBalancesDirection()
        {
            string[] sQuery = { "KjYear=2026", "AccCode=1122", "CusCode=C001" };
            // Without unposted lines C001 gets the five rows of periods 1 and 2.
            // IsIncludeNotBook=1 adds a third period whose yearly row ends at 2750.
            Assert.Equal(5, Ui.Ask("Cwzz_CusAssSumList_Query", sQuery.Concat(new[] { "IsIncludeNotBook=0" }).ToArray()).Rows.Count);
            Assert.Equal("3|本年累计|1550|300|借|2750",
                Ui.Rows(Ui.Ask("Cwzz_CusAssSumList_Query", sQuery.Concat(new[] { "IsIncludeNotBook=1" }).ToArray()), sMoney).Last());
            // A credit balance is marked 贷 and keeps a positive amount.
            Assert.Equal("2|本年累计|0|400|贷|1200",
                Ui.Rows(Ui.Ask("Cwzz_CusAssSumList_Query", new[] { "KjYear=2026", "AccCode=2203", "CusCode=C003" }), sMoney).Last());
        }

        [Fact]
        public void ServerAccountRangeTakesInSubAccountsWithinTheLevels()
        {
            string[] sRange = { "KjYear=2026", "AccCodeBegin=1122", "AccCodeEnd=1122", "CodeLevelBegin=1" };
            // The range 1122 to 1122 takes in sub-account 112201 while CodeLevelEnd allows its
            // level, and leaves it out at level 1.
            Assert.Equal(new[] { "1122", "112201" }, Ui.Rows(Ui.Ask("Cwzz_CusAssSum_QuerySome", sRange.Concat(new[] { "CodeLevelEnd=4" }).ToArray()), "AccCode"));
            Assert.Equal(new[] { "1122" }, Ui.Rows(Ui.Ask("Cwzz_CusAssSum_QuerySome", sRange.Concat(new[] { "CodeLevelEnd=1" }).ToArray()), "AccCode"));
        }

        [Fact]
        public void ServerAnswersAnUnknownOperationWithAnException()
        {
            // An unknown operation gives a table named Exception whose first row's Message names
            // the operation.
            DataTable dt = Ui.Ask("Cwzz_Unknown", new string[0]);
            Assert.Equal("Exception", dt.TableName);
            Assert.Equal("未知的操作：Cwzz_Unknown", dt.Rows[0]["Message"]);
        }
    }
}
