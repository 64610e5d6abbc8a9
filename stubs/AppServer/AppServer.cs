// Stand-in for the general ledger's application server, which is not to be had here: a small HTTP
// program on 127.0.0.1 that reads each request DataSet (XML with its schema, named by the operation)
// and computes the reply from its own data file, AppServerData.xml. A failure is replied as a table
// Exception (Message).
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace ZENLEREX.Server
{
    public class AppServer
    {
        private static DataSet dsData = new DataSet();
        private static readonly string[] Fields = { "Money", "Fmoney", "Quan" };

        static void Main(string[] args)
        {
            string sPort = args.Length > 0 ? args[0] : ConfigurationManager.AppSettings["Port"];
            Start(sPort);
            Console.WriteLine("AppServer listening on http://127.0.0.1:" + sPort + "/");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Reads the data file and answers requests on a background thread.
        /// </summary>
        public static void Start(string sPort)
        {
            dsData.ReadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AppServerData.xml"));
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + sPort + "/");
            listener.Start();
            Thread thread = new Thread(delegate ()
            {
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    DataSet dsIn = new DataSet();
                    dsIn.ReadXml(context.Request.InputStream, XmlReadMode.ReadSchema);
                    StringWriter swOut = new StringWriter();
                    Execute(dsIn).WriteXml(swOut, XmlWriteMode.WriteSchema);
                    byte[] bytes = Encoding.UTF8.GetBytes(swOut.ToString());
                    context.Response.ContentType = "text/xml; charset=utf-8";
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        public static DataSet Execute(DataSet dsIn)
        {
            DataSet dsOut = new DataSet("Reply");
            try
            {
                DataTable q = dsIn.Tables["QueryCondition"];
                int iYear;
                string sYear = Get(q, "KjYear");
                if (sYear != null && !(int.TryParse(sYear, out iYear) && iYear >= 1000 && iYear <= 9999))
                {
                    throw new ApplicationException("会计年度“" + sYear + "”不是有效的年份！");
                }
                dsOut.Tables.Add(Answer(dsIn.DataSetName, q, dsIn.Tables["CusCodeRange"]));
            }
            catch (Exception ex)
            {
                dsOut = new DataSet("Reply");
                DataTable dtException = dsOut.Tables.Add("Exception");
                dtException.Columns.Add("Message");
                dtException.Rows.Add(ex.Message);
            }
            return dsOut;
        }

        private static DataTable Answer(string sOperation, DataTable q, DataTable dtCusCodeRange)
        {
            DataTable dt = new DataTable("ReturnTable");
            switch (sOperation)
            {
                case "Cwzz_CusAssSum_QuerySome":
                    AddColumns(dt, "AccCode,AccName", typeof(string));
                    foreach (DataRow dr in AccountsInRange(q))
                    {
                        dt.Rows.Add(dr["Code"], dr["Name"]);
                    }
                    return dt;

                case "Cwzz_CusAssSumList_QuerySome":
                    string sAccCode = Get(q, "AccCode") ?? "";
                    string[] sAccCodes = sAccCode != "" ? new[] { sAccCode } : AccountsInRange(q).Select(dr => dr["Code"].ToString()).ToArray();
                    DataRow[] companies = Companies(q);
                    AddColumns(dt, "CusCode,CusName", typeof(string));
                    foreach (DataRow dr in Rows("Customer").OrderBy(dr => dr["Code"].ToString(), StringComparer.Ordinal))
                    {
                        if (sAccCodes.Any(sCode => Balances(companies, q, sCode, dr["Code"].ToString()).Length + Lines(companies, q, sCode, dr["Code"].ToString()).Length > 0))
                        {
                            dt.Rows.Add(dr["Code"], dr["Name"]);
                        }
                    }
                    return dt;

                case "Cwzz_AccCode_QueryOne":
                    dt.TableName = "BaseSetDataTable";
                    AddColumns(dt, "AccCode,AccName,ForeignCurrName,AccFormat", typeof(string));
                    foreach (DataRow dr in Rows("Account").Where(dr => dr["Code"].ToString() == Get(q, "AccCode")))
                    {
                        dt.Rows.Add(dr["Code"], dr["Name"], Str(dr, "ForeignCurrName"), dr["AccFormat"]);
                    }
                    return dt;

                case "Cwzz_CusAssSumList_Query":
                    AddSummaryColumns(dt);
                    foreach (KeyValuePair<string, DataRow[]> block in Blocks(q))
                    {
                        AddSummary(dt, block.Key, Balances(block.Value, q, Get(q, "AccCode"), Get(q, "CusCode")), Lines(block.Value, q, Get(q, "AccCode"), Get(q, "CusCode")), 1, 12, true, false);
                    }
                    return dt;

                case "Cwzz_CusAssSumList_Print":
                    AddSummaryColumns(dt);
                    AddColumns(dt, "CusCode,CusName,AccCode,AccName", typeof(string));
                    AddColumns(dt, "PageNo", typeof(int));
                    DataRow drAccount = Rows("Account").First(dr => dr["Code"].ToString() == Get(q, "AccCode"));
                    int iRowEveryPage = ToInt(Get(q, "RowEveryPage"), 0);
                    int iPageNo = 0;
                    foreach (DataRow drCus in dtCusCodeRange.Rows)
                    {
                        int iFirst = dt.Rows.Count;
                        foreach (KeyValuePair<string, DataRow[]> block in Blocks(q))
                        {
                            AddSummary(dt, block.Key, Balances(block.Value, q, Get(q, "AccCode"), drCus["CusCode"].ToString()), Lines(block.Value, q, Get(q, "AccCode"), drCus["CusCode"].ToString()),
                                ToInt(Get(q, "KjYearPeriodBegin"), 1), ToInt(Get(q, "KjYearPeriodEnd"), 12), Get(q, "IsPrecedeFollow") == "1", Get(q, "IsPreBalanceZeroNotShow") == "1");
                        }
                        // A new page for each customer and after RowEveryPage rows.
                        for (int i = iFirst; i < dt.Rows.Count; i++)
                        {
                            if (i == iFirst || (iRowEveryPage > 0 && (i - iFirst) % iRowEveryPage == 0))
                            {
                                iPageNo++;
                            }
                            dt.Rows[i]["CusCode"] = drCus["CusCode"];
                            dt.Rows[i]["CusName"] = drCus["CusName"];
                            dt.Rows[i]["AccCode"] = drAccount["Code"];
                            dt.Rows[i]["AccName"] = drAccount["Name"];
                            dt.Rows[i]["PageNo"] = iPageNo;
                        }
                    }
                    return dt;

                case "Cwzz_CusAssDetailList_Query":
                    AddColumns(dt, "VoucherDate,VoucherNo,Digest", typeof(string));
                    AddColumns(dt, "MoneyDR,MoneyCR", typeof(decimal));
                    AddColumns(dt, "EndBalanceOri", typeof(string));
                    AddColumns(dt, "MoneyEnd", typeof(decimal));
                    int iBegin = ToInt(Get(q, "PeriodBegin"), 1);
                    int iEnd = ToInt(Get(q, "PeriodEnd"), 12);
                    DataRow[] lines = Lines(Companies(q), q, Get(q, "AccCode"), Get(q, "CusCode"));
                    DataRow[] linesIn = lines.Where(dr => Period(dr) >= iBegin && Period(dr) <= iEnd)
                        .OrderBy(dr => dr["Date"].ToString(), StringComparer.Ordinal).ThenBy(dr => dr["No"].ToString(), StringComparer.Ordinal).ToArray();
                    decimal dBalance = Sum(Balances(Companies(q), q, Get(q, "AccCode"), Get(q, "CusCode")), "")[0] + Net(lines.Where(dr => Period(dr) < iBegin))[0];
                    if (Get(q, "IsPrecedeFollow") == "1")
                    {
                        dt.Rows.Add("", "", "期初余额", null, null, Ori(dBalance), Math.Abs(dBalance));
                    }
                    foreach (DataRow dr in linesIn)
                    {
                        dBalance += Dec(dr, "MoneyDR") - Dec(dr, "MoneyCR");
                        dt.Rows.Add(dr["Date"], dr["No"], dr["Digest"], Dec(dr, "MoneyDR"), Dec(dr, "MoneyCR"), Ori(dBalance), Math.Abs(dBalance));
                    }
                    dt.Rows.Add("", "", "本期合计", Sum(linesIn, "DR")[0], Sum(linesIn, "CR")[0], Ori(dBalance), Math.Abs(dBalance));
                    return dt;

                default:
                    throw new ApplicationException("未知的操作：" + sOperation);
            }
        }

        /// <summary>
        /// The summary rows of one account and customer: 期初余额 (the balance before iBegin) when
        /// bOpening, then for each period of iBegin..iEnd with lines its 本期合计 and 本年累计 with the
        /// balance after it. With bZeroNotShow nothing is added for a zero opening balance and no lines.
        /// </summary>
        private static void AddSummary(DataTable dt, string sCompanyName, DataRow[] balances, DataRow[] lines, int iBegin, int iEnd, bool bOpening, bool bZeroNotShow)
        {
            decimal[] dBalance = Add(Sum(balances, ""), Net(lines.Where(dr => Period(dr) < iBegin)));
            if (bZeroNotShow && dBalance.All(d => d == 0) && !lines.Any(dr => Period(dr) >= iBegin && Period(dr) <= iEnd))
            {
                return;
            }
            if (bOpening)
            {
                AddRow(dt, sCompanyName, "", "期初余额", null, null, dBalance);
            }
            for (int iPeriod = iBegin; iPeriod <= iEnd; iPeriod++)
            {
                DataRow[] linesPeriod = lines.Where(dr => Period(dr) == iPeriod).ToArray();
                if (linesPeriod.Length == 0)
                {
                    continue;
                }
                dBalance = Add(dBalance, Net(linesPeriod));
                AddRow(dt, sCompanyName, iPeriod.ToString(), "本期合计", Sum(linesPeriod, "DR"), Sum(linesPeriod, "CR"), dBalance);
                DataRow[] linesYear = lines.Where(dr => Period(dr) <= iPeriod).ToArray();
                AddRow(dt, sCompanyName, iPeriod.ToString(), "本年累计", Sum(linesYear, "DR"), Sum(linesYear, "CR"), dBalance);
            }
        }

        private static void AddRow(DataTable dt, string sCompanyName, string sPeriod, string sDigest, decimal[] dDR, decimal[] dCR, decimal[] dBalance)
        {
            DataRow dr = dt.NewRow();
            dr["CompanyName"] = sCompanyName;
            dr["KjYearPeriod"] = sPeriod;
            dr["Digest"] = sDigest;
            if (dDR != null)
            {
                dr["OnlyMoneyDR"] = dr["MoneyDR"] = dDR[0];
                dr["FmoneyDR"] = dDR[1];
                dr["QuanDR"] = dDR[2];
                dr["OnlyMoneyCR"] = dr["MoneyCR"] = dCR[0];
                dr["FmoneyCR"] = dCR[1];
                dr["QuanCR"] = dCR[2];
            }
            dr["EndBalanceOri"] = Ori(dBalance[0]);
            dr["OnlyMoneyEnd"] = dr["MoneyEnd"] = Math.Abs(dBalance[0]);
            dr["FmoneyEnd"] = Math.Abs(dBalance[1]);
            dr["QuanEnd"] = Math.Abs(dBalance[2]);
            dr["PriceEnd"] = dBalance[2] == 0 ? 0 : Math.Round(Math.Abs(dBalance[0] / dBalance[2]), 2);
            dr["FPriceEnd"] = dBalance[2] == 0 ? 0 : Math.Round(Math.Abs(dBalance[1] / dBalance[2]), 2);
            dt.Rows.Add(dr);
        }

        /// <summary>
        /// ShowMode "0": a block for each company, named; else one block of all the companies.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, DataRow[]>> Blocks(DataTable q)
        {
            DataRow[] companies = Companies(q);
            if (Get(q, "ShowMode") == "0")
            {
                return companies.Select(dr => new KeyValuePair<string, DataRow[]>(dr["Name"].ToString(), new[] { dr }));
            }
            return new[] { new KeyValuePair<string, DataRow[]>("", companies) };
        }

        /// <summary>
        /// The customer-assist accounts from AccCodeBegin to AccCodeEnd (an end code takes in its
        /// sub-accounts; empty is open) and of level CodeLevelBegin to CodeLevelEnd, by code.
        /// </summary>
        private static DataRow[] AccountsInRange(DataTable q)
        {
            string sBegin = Get(q, "AccCodeBegin") ?? "";
            string sEnd = Get(q, "AccCodeEnd") ?? "";
            int iLevelBegin = ToInt(Get(q, "CodeLevelBegin"), 1);
            int iLevelEnd = ToInt(Get(q, "CodeLevelEnd"), 9);
            return Rows("Account").Where(dr =>
            {
                string sCode = dr["Code"].ToString();
                int iLevel = ToInt(dr["Level"].ToString(), 1);
                return dr["CusAss"].ToString() == "1"
                    && (sBegin == "" || string.CompareOrdinal(sCode, sBegin) >= 0)
                    && (sEnd == "" || string.CompareOrdinal(sCode, sEnd) <= 0 || sCode.StartsWith(sEnd))
                    && iLevel >= iLevelBegin && iLevel <= iLevelEnd;
            }).OrderBy(dr => dr["Code"].ToString(), StringComparer.Ordinal).ToArray();
        }

        /// <summary>
        /// The companies of CompanyID; all of them when it is empty or absent.
        /// </summary>
        private static DataRow[] Companies(DataTable q)
        {
            string sCompanyID = Get(q, "CompanyID") ?? "";
            return Rows("Company").Where(dr => sCompanyID == "" || dr["ID"].ToString() == sCompanyID).ToArray();
        }

        /// <summary>
        /// The opening balances of the year in the companies under the account (its sub-accounts too) for the customer.
        /// </summary>
        private static DataRow[] Balances(DataRow[] companies, DataTable q, string sAccCode, string sCusCode)
        {
            return Rows("Balance").Where(dr => Belongs(dr, companies, q, sAccCode, sCusCode)).ToArray();
        }

        /// <summary>
        /// The voucher lines of the year likewise; unposted ones only when IsIncludeNotBook is "1".
        /// </summary>
        private static DataRow[] Lines(DataRow[] companies, DataTable q, string sAccCode, string sCusCode)
        {
            return Rows("Voucher").Where(dr => Belongs(dr, companies, q, sAccCode, sCusCode)
                && (dr["Posted"].ToString() == "1" || Get(q, "IsIncludeNotBook") == "1")).ToArray();
        }

        private static bool Belongs(DataRow dr, DataRow[] companies, DataTable q, string sAccCode, string sCusCode)
        {
            return companies.Any(drCompany => drCompany["ID"].ToString() == dr["Company"].ToString())
                && dr["Year"].ToString() == Get(q, "KjYear")
                && dr["AccCode"].ToString().StartsWith(sAccCode ?? "")
                && dr["CusCode"].ToString() == sCusCode;
        }

        private static decimal[] Sum(IEnumerable<DataRow> rows, string sSuffix)
        {
            return Fields.Select(sField => rows.Sum(dr => Dec(dr, sField + sSuffix))).ToArray();
        }

        /// <summary>
        /// Debit less credit of the lines.
        /// </summary>
        private static decimal[] Net(IEnumerable<DataRow> lines)
        {
            return Add(Sum(lines, "DR"), Sum(lines, "CR").Select(d => -d).ToArray());
        }

        private static decimal[] Add(decimal[] a, decimal[] b)
        {
            return a.Select((d, i) => d + b[i]).ToArray();
        }

        private static string Ori(decimal dBalance)
        {
            return dBalance > 0 ? "借" : dBalance < 0 ? "贷" : "平";
        }

        private static int Period(DataRow dr)
        {
            return int.Parse(dr["Period"].ToString());
        }

        private static IEnumerable<DataRow> Rows(string sTable)
        {
            return dsData.Tables[sTable].Rows.Cast<DataRow>();
        }

        private static string Str(DataRow dr, string sColumn)
        {
            return dr.Table.Columns.Contains(sColumn) ? dr[sColumn].ToString() : "";
        }

        private static decimal Dec(DataRow dr, string sColumn)
        {
            string s = Str(dr, sColumn);
            return s == "" ? 0 : decimal.Parse(s, CultureInfo.InvariantCulture);
        }

        private static int ToInt(string s, int iDefault)
        {
            int i;
            return int.TryParse(s, out i) ? i : iDefault;
        }

        private static void AddSummaryColumns(DataTable dt)
        {
            AddColumns(dt, "CompanyName,KjYearPeriod,Digest,EndBalanceOri", typeof(string));
            AddColumns(dt, "OnlyMoneyDR,OnlyMoneyCR,FmoneyDR,MoneyDR,FmoneyCR,MoneyCR,OnlyMoneyEnd,FmoneyEnd,MoneyEnd,QuanDR,QuanCR,QuanEnd,PriceEnd,FPriceEnd", typeof(decimal));
        }

        private static void AddColumns(DataTable dt, string sColumns, Type type)
        {
            foreach (string sColumn in sColumns.Split(','))
            {
                dt.Columns.Add(sColumn, type);
            }
        }

        /// <summary>
        /// The Value of the row of that Name, null when the table or the row is absent.
        /// </summary>
        private static string Get(DataTable q, string sName)
        {
            if (q == null)
            {
                return null;
            }
            return q.Rows.Cast<DataRow>().Where(dr => dr["Name"].ToString() == sName).Select(dr => dr["Value"].ToString()).FirstOrDefault();
        }
    }
}
