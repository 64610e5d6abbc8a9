using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ZENLEREX.Server;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Client.Cwzz.Tests
{
    /// <summary>
    /// Runs a test's forms on a UI thread of their own, with the stand-in server started once and
    /// StaticVariable pointed at it as the program's start does.
    /// </summary>
    static class Ui
    {
        static Ui()
        {
            AppServer.Start("18765");
            StaticVariable.sZENLEREXWebService = new ZENLEREXWebService("http://127.0.0.1:18765/");
            StaticVariable.MessageBoxTitle = "总帐系统";
            StaticVariable.OperationUserName = "张会计";
            StaticVariable.OperationCompanyName = "总公司";
        }

        public static void Run(Action body)
        {
            Exception error = null;
            Thread thread = new Thread(delegate ()
            {
                try
                {
                    body();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                foreach (Form frm in Application.OpenForms.Cast<Form>().ToArray())
                {
                    frm.Dispose();
                }
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            if (!thread.Join(TimeSpan.FromSeconds(90)))
            {
                throw new TimeoutException("the forms did not finish");
            }
            if (error != null)
            {
                throw new Exception(error.Message, error);
            }
        }

        /// <summary>
        /// Answers the next form of type T to show (a modal dialog or message) with answer; with
        /// bEvery, every one that shows until the test ends.
        /// </summary>
        public static void When<T>(Action<T> answer, bool bEvery = false) where T : Form
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                T frm = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (frm != null)
                {
                    if (!bEvery)
                    {
                        timer.Dispose();
                    }
                    answer(frm);
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Closes every message that shows from now on and keeps its text.
        /// </summary>
        public static List<string> Messages()
        {
            List<string> sMessages = new List<string>();
            When<MessageWindow>(m =>
            {
                sMessages.Add(m.lblMessage.Text);
                m.Close();
            }, true);
            return sMessages;
        }

        /// <summary>
        /// Asks the server stand-in for an operation with the conditions, each "Name=Value", and the
        /// customers to print; gives the reply's table.
        /// </summary>
        public static DataTable Ask(string sOperation, string[] sConditions, params string[] sCusCodes)
        {
            DataSet dsIn = new AccessDataSet().CreatInDataSet(sOperation);
            DataTable dtQueryCondition = new CreatorQueryConditionTable().Creator();
            dsIn.Tables.Add(dtQueryCondition);
            foreach (string sCondition in sConditions)
            {
                dtQueryCondition.Rows.Add(sCondition.Split('='));
            }
            DataTable dtCusCodeRange = dsIn.Tables.Add("CusCodeRange");
            dtCusCodeRange.Columns.Add("CusCode");
            dtCusCodeRange.Columns.Add("CusName");
            foreach (string sCusCode in sCusCodes)
            {
                dtCusCodeRange.Rows.Add(sCusCode, sCusCode);
            }
            DataSet dsOut = null;
            StaticVariable.sZENLEREXWebService.Execute(dsIn, ref dsOut);
            return dsOut.Tables[0];
        }

        /// <summary>
        /// Clicks the toolbar button of that Tag as the mouse would.
        /// </summary>
        public static void Click(ToolBar toolBar, string sTag)
        {
            ToolBarButton button = toolBar.Buttons.Cast<ToolBarButton>().First(b => (string)b.Tag == sTag);
            typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(toolBar, new object[] { new ToolBarButtonClickEventArgs(button) });
        }

        /// <summary>
        /// Answers the next query dialog with the entries, each "Name=Value", and 确定.
        /// </summary>
        public static void Answer(params string[] sEntries)
        {
            When<Cwzz_CusAssSumQc>(qc =>
            {
                Enter(qc, sEntries);
                qc.OkButton.PerformClick();
            });
        }

        public static Cwzz_CusAssSumList OpenList(params string[] sEntries)
        {
            Cwzz_CusAssSumList list = new Cwzz_CusAssSumList();
            Answer(sEntries);
            list.Show();
            return list;
        }

        public static void Enter(Control parent, params string[] sEntries)
        {
            foreach (string sEntry in sEntries)
            {
                Find<InputComboBox>(parent, sEntry.Split('=')[0]).Value = sEntry.Split('=')[1];
            }
        }

        /// <summary>
        /// A table's rows as "value|value|…" in the columns given.
        /// </summary>
        public static string[] Rows(DataTable dt, string sColumns)
        {
            return dt.Rows.Cast<DataRow>().Select(dr => string.Join("|", sColumns.Split(',').Select(sCol => dr[sCol].ToString()))).ToArray();
        }

        public static T Find<T>(Control parent, string sName) where T : Control
        {
            return (T)CommonFunction.FindControl(parent, sName);
        }
    }
}
