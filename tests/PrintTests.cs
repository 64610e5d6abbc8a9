/*
 * Checks printing in two ways. The first test presses ConPrint and waits for a new PDF in
 * $HOME/PDF, then counts its pages. The second calls the print operation directly through Ui.Ask
 * and compares the rows it returns.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace ZENLEREX.Client.Cwzz.Tests
{
    public class PrintTests
    {
        [Fact]
        public void ConPrintPrintsAPageForEachCustomerAndAfterRowEveryPageRows()
        {
            string sDir = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");
            Directory.CreateDirectory(sDir);
            // Files already in the folder are recorded so that only the PDF this test produces is
            // picked up.
            string[] sBefore = Directory.GetFiles(sDir);
            Ui.Run(delegate
            {
                Cwzz_CusAssSumList list = Ui.OpenList("KjYear=2026", "RowEveryPage=2");
                Ui.Click(list.toolBarBase, "ConPrintButton");
            });
            string sPdf = null;
            // This polls up to 100 times, 300 ms apart, for about 30 seconds, because the PDF may
            // appear only after Ui.Run has returned.
            for (int i = 0; i < 100 && sPdf == null; i++)
            {
                Thread.Sleep(300);
                sPdf = Directory.GetFiles(sDir).Except(sBefore).FirstOrDefault();
            }
            // The extra second gives the writer time to finish the file before it is read.
            Thread.Sleep(1000);
            Assert.NotNull(sPdf);
            // Page objects are counted in the raw PDF text. With RowEveryPage=2, a new page per
            // customer and after every two rows must come to 5.
            Assert.Equal(5, Regex.Matches(File.ReadAllText(sPdf), @"/Type\s*/Page\b").Count);
        }

        [Fact]
        public void PrintRowsFollowThePeriodRangeOpeningAndZeroBalanceRules()
        {
            string[] sPrint = { "KjYear=2026", "AccCode=1122", "KjYearPeriodBegin=2", "KjYearPeriodEnd=2", "RowEveryPage=30" };
            const string sColumns = "CusCode,KjYearPeriod,Digest,OnlyMoneyEnd,PageNo";
            // Rows read as CusCode|KjYearPeriod|Digest|OnlyMoneyEnd|PageNo. With zero balances
            // shown, C002 gets only its opening row, which lands on page 2.
            Assert.Equal(new[] { "C001||期初余额|1700|1", "C001|2|本期合计|2650|1", "C001|2|本年累计|2650|1", "C002||期初余额|0|2" },
                Ui.Rows(Ui.Ask("Cwzz_CusAssSumList_Print", sPrint.Concat(new[] { "IsPrecedeFollow=1", "IsPreBalanceZeroNotShow=0" }).ToArray(), "C001", "C002"), sColumns));
            // IsPreBalanceZeroNotShow=1 drops C002, whose opening balance is 0.
            Assert.Equal(new[] { "C001||期初余额|1700|1", "C001|2|本期合计|2650|1", "C001|2|本年累计|2650|1" },
                Ui.Rows(Ui.Ask("Cwzz_CusAssSumList_Print", sPrint.Concat(new[] { "IsPrecedeFollow=1", "IsPreBalanceZeroNotShow=1" }).ToArray(), "C001", "C002"), sColumns));
            // IsPrecedeFollow=0 drops the opening-balance rows.
            Assert.Equal(new[] { "C001|2|本期合计|2650|1", "C001|2|本年累计|2650|1" },
                Ui.Rows(Ui.Ask("Cwzz_CusAssSumList_Print", sPrint.Concat(new[] { "IsPrecedeFollow=0", "IsPreBalanceZeroNotShow=0" }).ToArray(), "C001", "C002"), sColumns));
        }
    }
}
