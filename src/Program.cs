using System;
using System.Configuration;
using System.Windows.Forms;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Client.Cwzz
{
    static class Program
    {
        /// <summary>
        /// Fills StaticVariable from the program's settings (Cwzz.exe.config) and opens the customer
        /// ledger summary. The operator's name and company stand in for a sign-in.
        /// </summary>
        [STAThread]
        static void Main()
        {
            StaticVariable.sZENLEREXWebService = new ZENLEREXWebService(ConfigurationManager.AppSettings["ZENLEREXWebService"]);
            StaticVariable.MessageBoxTitle = ConfigurationManager.AppSettings["MessageBoxTitle"];
            StaticVariable.OperationUserName = ConfigurationManager.AppSettings["OperationUserName"];
            StaticVariable.OperationCompanyName = ConfigurationManager.AppSettings["OperationCompanyName"];
            Application.Run(new Cwzz_CusAssSumList());
        }
    }
}
