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
            string[] sBefore = Directory.GetFiles(sDir);
            Ui.Run(delegate
            {
                Cwzz_CusAssSumList list = Ui.OpenList("KjYear=2026", "RowEveryPage=2");
                Ui.Click(list.toolBarBase, "ConPrintButton");
            });
            string sPdf = null;
            for (int i = 0; i < 100 && sPdf == null; i++)
            {
                Thread.Sleep(300);
                sPdf = Directory.GetFiles(sDir).Except(sBefore).FirstOrDefault();
            }
            Thread.Sleep(1000);
            Assert.NotNull(sPdf);
            Assert.Equal(5, Regex.Matches(File.ReadAllText(sPdf), @"/Type\s*/Page\b").Count);
        }
    }
}
