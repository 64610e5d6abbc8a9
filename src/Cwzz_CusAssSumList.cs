/*
 * Shows a summary grid for one account and one customer at a time, picked from two combo boxes
 * whose lists come from the server. Query conditions come either from the Cwzz_CusAssSumQc dialog
 * or, when AssQueryFlag is set, from the opening form. They are held in dsQueryConditionForm and
 * drive two service calls: one fills the account list, then one fills the customer list for the
 * selected account. Each change of account or customer narrows those conditions to the single
 * selection and reruns the base form's QueryOperation through Requery. The AccFormat value chooses
 * both the visible grid columns and the print model, and the print and detail buttons rebuild
 * condition tables from the same stored conditions and current selections.
 */
using System.Resources;
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZENLEREX.Win.UserControl;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.Frm;
using System.Data;

namespace ZENLEREX.Client.Cwzz
{
    /// <summary>
    /// gridQuery1, toolBarBase, TitleBar, QueryCondition, ShowFormQuery and QueryOperation are
    /// inherited from FrmList; this class wires the condition dialog, the two linked combos, the
    /// column layout and printing around them.
    /// </summary>
    public class Cwzz_CusAssSumList : ZENLEREX.Win.Frm.FrmList
    {
        private System.Windows.Forms.ToolBarButton ExitButton;
        private System.Windows.Forms.ToolBarButton RefreshButton;
        private System.Windows.Forms.ToolBarButton SysHelpButton;
        private System.Windows.Forms.ToolBarButton toolBarButton4;
        private System.Windows.Forms.ToolBarButton QueryButton;
        private System.Windows.Forms.ToolBarButton toolBarButton1;
        private System.Windows.Forms.ToolBarButton ConPrintViewButton;
        private System.Windows.Forms.ToolBarButton ConPrintButton;
        private System.Windows.Forms.ToolBarButton toolBarButton2;
        private System.Windows.Forms.ToolBarButton DetailQueryButton;
        private System.ComponentModel.IContainer components = null;
        private bool IsOneQuery = false;
        /// <summary>
        /// Holds the broad conditions from the dialog or from the opening form, with a table named
        /// QueryCondition of Name/Value rows. It starts as an empty DataSet, so the Tables.Count ==
        /// 0 checks in the print and condition builders return early until a query has supplied
        /// conditions.
        /// </summary>
        private DataSet dsQueryConditionForm = new DataSet();
        /// <summary>
        /// ShowMode from the last conditions received; only "0" makes the CompanyName column
        /// visible, both here and in ChangeHeader.
        /// </summary>
        private string sShowMode = "";

        private DataTable _QueryAccCodeRange = null;
        private DataTable _QueryCodeRange = null;

        /// <summary>
        /// Account list returned by the server for the current conditions; FillCboAccCode binds the
        /// AccCode combo to its DefaultView with AccCode as value and AccName as display.
        /// </summary>
        [Category("新增"),
        Description("查询会计科目范围")]
        public DataTable QueryAccCodeRange
        {
            get { return _QueryAccCodeRange; }
            set { _QueryAccCodeRange = value; }
        }

        /// <summary>
        /// Customer list for the selected account; FillCboCode binds the CusCode combo to it, and
        /// the print operations send a copy of it to the server under the name CusCodeRange.
        /// </summary>
        [Category("新增"),
        Description("查询客户范围")]
        public DataTable QueryCodeRange
        {
            get { return _QueryCodeRange; }
            set { _QueryCodeRange = value; }
        }

        /// <summary>
        /// When true, Load skips the condition dialog and builds everything from QueryCondition,
        /// AccCode, CusCode and CompanyID as set by the opening form; DetailQueryButtonOperation
        /// sets the same flag on the detail form it opens.
        /// </summary>
        bool _AssQueryFlag = false;
        /// <summary>
        /// 是否级联查询
        /// </summary>
        [Category("新增"),
        Description("是否级联查询")]
        public bool AssQueryFlag
        {
            get { return _AssQueryFlag; }
            set { _AssQueryFlag = value; }
        }

        /// <summary>
        /// Read only on the AssQueryFlag path of Load, where it becomes the AccCode combo's
        /// SelectedValue after the account list is bound.
        /// </summary>
        string _sAccCode = string.Empty;
        /// <summary>
        /// 传递显示的科目
        /// </summary>
        [Category("新增"),
        Description("传递显示的科目")]
        public string AccCode
        {
            get { return _sAccCode; }
            set { _sAccCode = value; }
        }

        /// <summary>
        /// Read only on the AssQueryFlag path of Load, where it becomes the CusCode combo's
        /// SelectedValue after the customer list is bound.
        /// </summary>
        string _sCusCode = string.Empty;
        public string CusCode
        {
            get { return _sCusCode; }
            set { _sCusCode = value; }
        }

        /// <summary>
        /// Copied into the Text of the CompanyID control on the AssQueryFlag path of Load.
        /// </summary>
        string _sCompanyID = string.Empty;
        public string CompanyID
        {
            get { return _sCompanyID; }
            set { _sCompanyID = value; }
        }

        public Cwzz_CusAssSumList()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Cwzz_CusAssSumList));
            this.RefreshButton = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton4 = new System.Windows.Forms.ToolBarButton();
            this.SysHelpButton = new System.Windows.Forms.ToolBarButton();
            this.ExitButton = new System.Windows.Forms.ToolBarButton();
            this.QueryButton = new System.Windows.Forms.ToolBarButton();
            this.ConPrintViewButton = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
            this.ConPrintButton = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
            this.DetailQueryButton = new System.Windows.Forms.ToolBarButton();
            ((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).BeginInit();
            this.gridQuery1.Location = new System.Drawing.Point(0, 90);
            this.gridQuery1.Name = "gridQuery1";
            this.gridQuery1.Rows.Count = 2;
            this.gridQuery1.Rows.DefaultSize = 18;
            this.gridQuery1.Size = new System.Drawing.Size(592, 233);
            this.toolBarBase.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.ConPrintViewButton,
            this.ConPrintButton,
            this.toolBarButton1,
            this.QueryButton,
            this.RefreshButton,
            this.toolBarButton4,
            this.DetailQueryButton,
            this.toolBarButton2,
            this.SysHelpButton,
            this.ExitButton});
            this.toolBarBase.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.BaseSettoolBar_ButtonClick);
            this.toolBarBase.Name = "toolBarBase";
            this.toolBarBase.Size = new System.Drawing.Size(1152, 43);
            // 
            // imageListBase
            // 
            this.imageListBase.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBase.ImageStream")));
            // 
            // TitleBar
            // 
            this.TitleBar.Name = "TitleBar";
            this.TitleBar.Size = new System.Drawing.Size(592, 48);

            this.RefreshButton.ImageIndex = 8;
            this.RefreshButton.Tag = "RefreshButton";
            this.RefreshButton.Text = "刷新";

            this.toolBarButton4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;

            this.SysHelpButton.ImageIndex = 9;
            this.SysHelpButton.Tag = "SysHelpButton";
            this.SysHelpButton.Text = "帮助";
            this.SysHelpButton.ToolTipText = "系统帮助信息(F1)";

            this.ExitButton.ImageIndex = 10;
            this.ExitButton.Tag = "ExitButton";
            this.ExitButton.Text = "退出";

            this.QueryButton.ImageIndex = 11;
            this.QueryButton.Tag = "QueryButton";
            this.QueryButton.Text = "查询";
            this.QueryButton.ToolTipText = "录入查询条件";

            this.ConPrintViewButton.ImageIndex = 2;
            this.ConPrintViewButton.Tag = "ConPrintViewButton";
            this.ConPrintViewButton.Text = "连预";

            this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;

            this.ConPrintButton.ImageIndex = 12;
            this.ConPrintButton.Tag = "ConPrintButton";
            this.ConPrintButton.Text = "连打";

            this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;

            this.DetailQueryButton.ImageIndex = 13;
            this.DetailQueryButton.Tag = "DetailQueryButton";
            this.DetailQueryButton.Text = "明细";
            // 
            // Cwzz_CusAssSumList
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(592, 323);
            this.InputControlsStylesCode = "Cwzz_CusAssSumList";
            this.Name = "Cwzz_CusAssSumList";
            this.QueryReturnTableName = "ReturnTable";
            this.ServerQueryOperationObjectCode = "Cwzz_CusAssSumList_Query";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.InputComboBoxSelectedIndexChanged += new System.EventHandler(this.Cwzz_CusAssSumList_InputComboBoxSelectedIndexChanged);
            this.Load += new System.EventHandler(this.Cwzz_CusAssSumList_Load);
            ((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).EndInit();

        }
        #endregion

        /// <summary>
        /// With bShowDialog true, asks for new conditions, reloads both combo lists and then
        /// requeries; with false it only requeries from the current combos and stored conditions,
        /// which is how Refresh works.
        /// </summary>
        private void QueryButtonOperation(bool bShowDialog)
        {
            if (bShowDialog)
            {
                Cwzz_CusAssSumQc frm = new Cwzz_CusAssSumQc();
                frm.ShowDialog();

                // A null QueryCondition means the dialog gave no conditions; the method returns
                // before Requery, so the previous conditions, combos and grid stay as they were.
                if (frm.QueryCondition != null)
                {
                    IsOneQuery = true;
                    dsQueryConditionForm = frm.QueryCondition;
                    // ShowMode is read from the dialog's first table, while the other methods look
                    // up the table named QueryCondition.
                    sShowMode = GetQueryConditionValue.GetValue(dsQueryConditionForm.Tables[0], "ShowMode").Trim();
                    if (sShowMode == "0")
                        this.gridQuery1.Cols["CompanyName"].Visible = true;
                    else
                        this.gridQuery1.Cols["CompanyName"].Visible = false;

                    // The change handler is detached while the combos are rebound; otherwise
                    // binding new lists could fire FillCusCode and Requery for each intermediate
                    // selection. Requery runs once below after the handler is attached again.
                    this.InputComboBoxSelectedIndexChanged -= new System.EventHandler(this.Cwzz_CusAssSumList_InputComboBoxSelectedIndexChanged);

                    CommonProcess objcp = new CommonProcess();
                    // Writes the dialog's title conditions into the TitleBar's QueryCondition row
                    // before the lists are refreshed.
                    objcp.BrowseRowData(this.TitleBar, "QueryCondition", frm.TitleCondition);
                    // Order matters: FillCusCode reads the AccCode combo's value, which is only
                    // valid after FillAccCodeReal has bound the new account list.
                    FillAccCodeReal();
                    FillCusCode();

                    this.InputComboBoxSelectedIndexChanged += new System.EventHandler(this.Cwzz_CusAssSumList_InputComboBoxSelectedIndexChanged);
                }
                else
                    return;
            }
            // Reached after a successful dialog or directly on refresh; Requery returns without
            // querying when no account or customer is selected or no conditions are stored.
            Requery();
            IsOneQuery = false;
        }

        /// <summary>
        /// 带有汇率的科目
        /// </summary>
        /// <returns></returns>
        private bool FillAccCodeReal()
        {
            // Sends the full stored condition table to the server operation named here and binds
            // the returned ReturnTable as the account list. Returns false and shows the server's
            // message on failure.
            DataSet dstemp = new AccessDataSet().CreatInDataSet("Cwzz_CusAssSum_QuerySome");

            // The table is copied because a DataTable can belong to only one DataSet; adding the
            // stored one to dstemp directly would throw.
            DataTable Temp = dsQueryConditionForm.Tables["QueryCondition"].Copy();
            dstemp.Tables.Add(Temp);
            DataSet DstempReturn = new DataSet();
            if (StaticVariable.sZENLEREXWebService.Execute(dstemp, ref DstempReturn))
            {
                // The returned table is kept as it is, still owned by DstempReturn, which is why
                // later users copy it before putting it into another DataSet.
                QueryAccCodeRange = DstempReturn.Tables["ReturnTable"];
                FillCboAccCode();

                return true;
            }
            else
            {
                // On failure the service is expected to return an Exception table whose first row
                // carries the message.
                MessageWindow.Show(DstempReturn.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Binds the AccCode combo to QueryAccCodeRange. A null range leaves the combo untouched,
        /// while an empty range clears the grid and the combo's list.
        /// </summary>
        public void FillCboAccCode()
        {
            InputComboBox cboAccCode = (InputComboBox)CommonFunction.FindControl(this, "AccCode");

            // Null means no account list has been fetched yet, so the combo keeps whatever it had.
            if (QueryAccCodeRange == null)
            {
                return;
            }

            if (QueryAccCodeRange.Rows.Count == 0)
            {
                // Setting Rows.Count to Rows.Fixed removes every data row and leaves only the
                // header rows, so stale results are not shown for an empty account range.
                gridQuery1.Rows.Count = gridQuery1.Rows.Fixed;
                cboAccCode.DataSource = null;
                MessageWindow.Show("查询会计科目范围为空！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                // DisplayMember and ValueMember are set before DataSource so the combo binds with
                // the right columns already in place.
                cboAccCode.DisplayMember = "AccName";
                cboAccCode.ValueMember = "AccCode";
                cboAccCode.DataSource = QueryAccCodeRange.DefaultView;
            }
        }

        /// <summary>
        /// Dispatches on each button's Tag string as set in InitializeComponent; Refresh and Query
        /// share QueryButtonOperation and differ only in whether the dialog is shown.
        /// </summary>
        private void BaseSettoolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            // The separator buttons have no Tag, so clicks on them end here.
            if (e.Button.Tag == null)
            {
                return;
            }
            switch (e.Button.Tag.ToString())
            {
                case "ConPrintViewButton"://连续预览
                    ConPrintViewOperation();
                    break;
                case "QueryButton"://查询
                    QueryButtonOperation(true);
                    break;
                case "RefreshButton"://刷新
                    // Refresh reuses the stored conditions and current combo selections without
                    // opening the dialog.
                    QueryButtonOperation(false);
                    break;
                case "DetailQueryButton"://跳转到明细查询
                    DetailQueryButtonOperation();
                    break;
                case "SysHelpButton"://系統幫助
                    // Help is routed through the F1 key so it goes to whatever F1 handling the
                    // form already has. It is handed to that handling directly: Mono's SendKeys
                    // delivers {F1} as the letter P.
                    Message msgF1 = new Message();
                    this.ProcessCmdKey(ref msgF1, Keys.F1);
                    break;
                case "ExitButton"://退出
                    this.Close();
                    break;
                case "ConPrintButton":
                    ConPrintOperation();
                    break;
            }
        }

        private void Cwzz_CusAssSumList_Load(object sender, System.EventArgs e)
        {
            // The layout is applied at load, before any query. sShowMode is still empty here, so
            // CompanyName stays hidden until a query's conditions set ShowMode.
            InputComboBox cboAccFormat = (InputComboBox)CommonFunction.FindControl(this, "AccFormat");
            ChangeHeader(cboAccFormat.Value.ToString());

            // Without AssQueryFlag the form either refreshes from existing state or opens the
            // condition dialog; with it, the opener's conditions are applied directly.
            if (!AssQueryFlag)
            {
                // When ShowFormQuery is set, the form refreshes instead of opening the dialog and
                // returns. If dsQueryConditionForm still has no tables, Requery finds no
                // conditions and the grid stays empty.
                if (ShowFormQuery)//返回时，刷新不打开查询界面
                {
                    QueryButtonOperation(false);
                }

                if (ShowFormQuery)
                {
                    return;
                }

                // Reached only when ShowFormQuery is false; this opens the dialog on first load.
                QueryButtonOperation(true);
            }
            else
            {
                // A copy is taken because Requery later replaces the inherited QueryCondition with
                // the narrowed single-account set, and the broad conditions are still needed for
                // the combo lists and printing.
                dsQueryConditionForm = QueryCondition.Copy();
                // The caller's ShowMode is read as the dialog's is. CompanyName shows only for "0".
                sShowMode = GetQueryConditionValue.GetValue(dsQueryConditionForm.Tables[0], "ShowMode").Trim();
                if (sShowMode == "0")
                    this.gridQuery1.Cols["CompanyName"].Visible = true;

                // Detached so that binding the account and customer lists does not trigger
                // cascaded reloads and queries before the defaults below are applied.
                this.InputComboBoxSelectedIndexChanged -= new System.EventHandler(this.Cwzz_CusAssSumList_InputComboBoxSelectedIndexChanged);

                FillAccCodeReal();
                FillCusCode();

                CommonProcess objcp = new CommonProcess();
                // Must run before Requery, while QueryCondition still holds the opener's
                // conditions rather than the narrowed set Requery assigns.
                objcp.BrowseRowData(this.TitleBar, "QueryCondition", QueryCondition);

                this.InputComboBoxSelectedIndexChanged += new System.EventHandler(this.Cwzz_CusAssSumList_InputComboBoxSelectedIndexChanged);

                //科目默认
                InputComboBox cboAccCode = (InputComboBox)CommonFunction.FindControl(this, "AccCode");
                // The opener's account is selected after the account list is bound; a value not in
                // the list leaves the combo without that selection.
                cboAccCode.SelectedValue = this.AccCode.ToString().Trim();

                //客户默认
                InputComboBox cboCusCode = (InputComboBox)CommonFunction.FindControl(this, "CusCode");
                cboCusCode.SelectedValue = this.CusCode.ToString().Trim();

                Control Company = CommonFunction.FindControl(this, "CompanyID");
                // CompanyID is passed through the control's Text, which DetailQueryButtonOperation
                // reads back when it opens the next form.
                Company.Text = CompanyID;

                // Runs the one query for the cascaded view, after the account and customer
                // defaults have been applied.
                Requery();

            }
        }
        /// <summary>
        /// 打印预览
        /// </summary>
        private void ConPrintViewOperation()
        {
            //科目
            InputComboBox cboAccCode = (InputComboBox)CommonFunction.FindControl(this, "AccCode");
            // Print preview needs a selected account, a selected customer and stored conditions;
            // if any is missing it returns without a message.
            if (cboAccCode.Value.ToString().Trim() == "")
            {
                return;
            }

            InputComboBox cboCusCode = (InputComboBox)CommonFunction.FindControl(this, "CusCode");
            if (cboCusCode.Value.ToString().Trim() == "")
            {
                return;
            }

            if (dsQueryConditionForm.Tables.Count == 0 || dsQueryConditionForm.Tables["QueryCondition"].Rows.Count == 0)
            {
                return;
            }

            // The condition table gets the current account and customer, the KjYear shown on the
            // form, and most other values copied from the stored conditions, plus the operator's
            // user and company names.
            DataTable dtQueryCondition = new CreatorQueryConditionTable().Creator();
            DataRow drQueryCondition = dtQueryCondition.NewRow();
            #region Condition
            drQueryCondition["Name"] = "AccCode";
            // The raw combo Value is stored here, while UserQueryCondition stores its trimmed
            // string.
            drQueryCondition["Value"] = cboAccCode.Value;
            dtQueryCondition.Rows.Add(drQueryCondition);
            //科目名称
            drQueryCondition = dtQueryCondition.NewRow();
            drQueryCondition["Name"] = "AccCodeName";
            drQueryCondition["Value"] = cboAccCode.Text.Trim();
            dtQueryCondition.Rows.Add(drQueryCondition);

            //客户

            drQueryCondition = dtQueryCondition.NewRow();
            drQueryCondition["Name"] = "CusCode";
            drQueryCondition["Value"] = cboCusCode.Value;
            dtQueryCondition.Rows.Add(drQueryCondition);

            drQueryCondition = dtQueryCondition.NewRow();
            drQueryCondition["Name"] = "KjYear";
            Control conInYear = CommonFunction.FindControl(this, "KjYear");
            // KjYear comes from the form's KjYear control, not from the stored conditions.
            drQueryCondition["Value"] = conInYear.Text.ToString().Trim();
            dtQueryCondition.Rows.Add(drQueryCondition);

            drQueryCondition = dtQueryCondition.NewRow();
            drQueryCondition["Name"] = "AccCodeBegin";
            drQueryCondition["Value"] = GetQueryConditionValue.GetValue(dsQueryConditionForm.Tables["QueryCondition"], "AccCodeBegin");
            dtQueryCondition.Rows.Add(drQueryCondition);

            drQueryCondition = dtQueryCondition.NewRow();
            drQueryCondition["Name"] = "AccCodeEnd";
            drQueryCondition["Value"] = GetQueryConditionValue.GetValue(dsQueryConditionForm.Tables["QueryCondition"], "AccCodeEnd");
            dtQueryCondition.Rows.Add(drQueryCondition);

            drQueryCondition = dtQueryCondition.NewRow();
            drQueryCondition["Name"] = "CodeLevelBegin";
            drQueryCondition["Value"] = GetQueryConditionValue.GetValue(dsQueryConditionForm.Tables["QueryCondition"], "CodeLevelBegin");
            dtQueryCondition.Rows.Add(drQueryCondition);

            drQueryCondition = dtQueryCondition.NewRow();
            drQueryCondition["Name"] = "CodeLevelEnd";
            drQueryCondition["Value"] = GetQueryConditionValue.GetValue(dsQueryConditionForm.Tables["QueryCondition"], "CodeLevelEnd");
            dtQueryCondition.Rows.Add(drQueryCondition);

            //期间
            drQueryCondition = dtQueryCondition.NewRow();
            drQueryCondition["Name"] = "KjYearPeriodBegin";
            drQueryCondition["Value"] = GetQueryConditionValue.GetValue(dsQueryConditionForm.Tables["QueryCondition"], "KjYearPeriodBegin");
            dtQueryCondition.Rows.Add(drQueryCondition);

            drQueryCondition = dtQueryCondition.NewRow();
            drQueryCondition["Name"] = "KjYearPeriodEnd";
            drQueryCondition["Value"] = GetQueryConditionValue.GetValue(dsQueryConditionForm.Tables["QueryCondition"], "KjYearPeriodEnd");
            dtQueryCondition.Rows.Add(drQueryCondition);
            //包含未记账
            drQueryCondition = dtQueryCondition.NewRow();
            drQueryCondition["Name"] = "IsIncludeNotBook";
            drQueryCondition["Value"] = GetQueryConditionValue.GetValue(dsQueryConditionForm.Tables["QueryCondition"], "IsIncludeNotBook");
            dtQueryCondition.Rows.Add(drQueryCondition);
            //展示前期余额
            drQueryCondition = dtQueryCondition.NewRow();
            drQueryCondition["Name"] = "IsPrecedeFollow";
            drQueryCondition["Value"] = GetQueryConditionValue.GetValue(dsQueryConditionForm.Tables["QueryCondition"], "IsPrecedeFollow");
            dtQueryCondition.Rows.Add(drQueryCondition);
            //每页显示行数
            drQueryCondition = dtQueryCondition.NewRow();
            drQueryCondition["Name"] = "RowEveryPage";
            drQueryCondition["Value"] = GetQueryConditionValue.GetValue(dsQueryConditionForm.Tables["QueryCondition"], "RowEveryPage");
            dtQueryCondition.Rows.Add(drQueryCondition);
            //是否展示零余额
            drQueryCondition = dtQueryCondition.NewRow();
            drQueryCondition["Name"] = "IsPreBalanceZeroNotShow";
            drQueryCondition["Value"] = GetQueryConditionValue.GetValue(dsQueryConditionForm.Tables["QueryCondition"], "IsPreBalanceZeroNotShow");
            dtQueryCondition.Rows.Add(drQueryCondition);

            //运算员名称
            drQueryCondition = dtQueryCondition.NewRow();
            drQueryCondition["Name"] = "OperationUserName";
            // OperationUserName and OperationCompanyName come from StaticVariable, not from the
            // query conditions.
            drQueryCondition["Value"] = StaticVariable.OperationUserName;
            dtQueryCondition.Rows.Add(drQueryCondition);

            //运算员单位
            drQueryCondition = dtQueryCondition.NewRow();
            drQueryCondition["Name"] = "OperationCompanyName";
            drQueryCondition["Value"] = StaticVariable.OperationCompanyName;
            dtQueryCondition.Rows.Add(drQueryCondition);

            drQueryCondition = dtQueryCondition.NewRow();
            drQueryCondition["Name"] = "ShowMode";
            drQueryCondition["Value"] = GetQueryConditionValue.GetValue(dsQueryConditionForm.Tables["QueryCondition"], "ShowMode");
            dtQueryCondition.Rows.Add(drQueryCondition);

            #endregion

            // Copied so that renaming it to CusCodeRange and adding it to dsSent leaves
            // QueryCodeRange, which still belongs to the service's result DataSet, unchanged.
            DataTable dtQueryCodeRange = QueryCodeRange.Copy();
            dtQueryCodeRange.TableName = "CusCodeRange";

            // The request holds the condition table and the customer range table; the reply's
            // ReturnTable supplies the report rows.
            DataSet dsSent = new AccessDataSet().CreatInDataSet("Cwzz_CusAssSumList_Print");
            dsSent.Tables.Add(dtQueryCondition);
            dsSent.Tables.Add(dtQueryCodeRange);

            DataSet dsReceive = new DataSet();
            if (StaticVariable.sZENLEREXWebService.Execute(dsSent, ref dsReceive))
            {
                // An empty ReturnTable ends preview silently, with no message.
                DataTable dtReport = dsReceive.Tables["ReturnTable"];
                if (dtReport.Rows.Count == 0)
                {
                    return;
                }

                InputComboBox cboAccFormat = (InputComboBox)CommonFunction.FindControl(this, "AccFormat");
                // An AccFormat outside "01" to "04" gives an empty model name, and preview is then
                // skipped below.
                string sModel = GetPrintModel(cboAccFormat.Value.ToString());

                CommonProcess cp = new CommonProcess();
                // The report rows replace the Table1 table of the data set that GetData builds for
                // the page header.
                DataTable dtPrint = dtReport.Copy();
                dtPrint.TableName = "Table1";
                cp.Print = true;
                DataSet dsPrint = cp.GetData(this, "PageHeaderDataSource");
                cp.Print = false;
                // A DataSet cannot hold two tables with the same name, so the Table1 from GetData
                // is removed before the report copy is added; Remove throws if GetData returned no
                // Table1.
                dsPrint.Tables.Remove("Table1");//要先移除
                dsPrint.Tables.Add(dtPrint);
                cp.PrintDataSource = dsPrint.Copy();

                if (sModel != "")
                {
                    // Passes true as the fourth ShowPrint argument, where ConPrintOperation passes
                    // false; otherwise the two methods build the same request.
                    cp.ShowPrint(sModel, this, this.gridQuery1, true, true);
                }
            }
            else
            {
                MessageWindow.Show(dsReceive.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
        }
        /// <summary>
        /// 连续打印
        /// </summary>
        private void ConPrintOperation()
        {
            //科目
            InputComboBox cboAccCode = (InputComboBox)CommonFunction.FindControl(this, "AccCode");
            // Same guards and request as ConPrintViewOperation; the condition rows differ only in
            // the order of ShowMode and OperationCompanyName.
            if (cboAccCode.Value.ToString().Trim() == "")
            {
                return;
            }

            InputComboBox cboCusCode = (InputComboBox)CommonFunction.FindControl(this, "CusCode");
            if (cboCusCode.Value.ToString().Trim() == "")
            {
                return;
            }

            if (dsQueryConditionForm.Tables.Count == 0 || dsQueryConditionForm.Tables["QueryCondition"].Rows.Count == 0)
            {
                return;
            }

            DataTable dtQueryCondition = new CreatorQueryConditionTable().Creator();
            DataRow drQueryCondition = dtQueryCondition.NewRow();
            #region Condition
            drQueryCondition["Name"] = "AccCode";
            drQueryCondition["Value"] = cboAccCode.Value;
            dtQueryCondition.Rows.Add(drQueryCondition);
            //科目名称
            drQueryCondition = dtQueryCondition.NewRow();
            drQueryCondition["Name"] = "AccCodeName";
            drQueryCondition["Value"] = cboAccCode.Text.Trim();
            dtQueryCondition.Rows.Add(drQueryCondition);

            //客户
            drQueryCondition = dtQueryCondition.NewRow();
            drQueryCondition["Name"] = "CusCode";
            drQueryCondition["Value"] = cboCusCode.Value;
            dtQueryCondition.Rows.Add(drQueryCondition);

            drQueryCondition = dtQueryCondition.NewRow();
            drQueryCondition["Name"] = "KjYear";
            Control conInYear = CommonFunction.FindControl(this, "KjYear");
            drQueryCondition["Value"] = conInYear.Text.ToString().Trim();
            dtQueryCondition.Rows.Add(drQueryCondition);

            drQueryCondition = dtQueryCondition.NewRow();
            drQueryCondition["Name"] = "AccCodeBegin";
            drQueryCondition["Value"] = GetQueryConditionValue.GetValue(dsQueryConditionForm.Tables["QueryCondition"], "AccCodeBegin");
            dtQueryCondition.Rows.Add(drQueryCondition);

            drQueryCondition = dtQueryCondition.NewRow();
            drQueryCondition["Name"] = "AccCodeEnd";
            drQueryCondition["Value"] = GetQueryConditionValue.GetValue(dsQueryConditionForm.Tables["QueryCondition"], "AccCodeEnd");
            dtQueryCondition.Rows.Add(drQueryCondition);

            drQueryCondition = dtQueryCondition.NewRow();
            drQueryCondition["Name"] = "CodeLevelBegin";
            drQueryCondition["Value"] = GetQueryConditionValue.GetValue(dsQueryConditionForm.Tables["QueryCondition"], "CodeLevelBegin");
            dtQueryCondition.Rows.Add(drQueryCondition);

            drQueryCondition = dtQueryCondition.NewRow();
            drQueryCondition["Name"] = "CodeLevelEnd";
            drQueryCondition["Value"] = GetQueryConditionValue.GetValue(dsQueryConditionForm.Tables["QueryCondition"], "CodeLevelEnd");
            dtQueryCondition.Rows.Add(drQueryCondition);

            //期间
            drQueryCondition = dtQueryCondition.NewRow();
            drQueryCondition["Name"] = "KjYearPeriodBegin";
            drQueryCondition["Value"] = GetQueryConditionValue.GetValue(dsQueryConditionForm.Tables["QueryCondition"], "KjYearPeriodBegin");
            dtQueryCondition.Rows.Add(drQueryCondition);

            drQueryCondition = dtQueryCondition.NewRow();
            drQueryCondition["Name"] = "KjYearPeriodEnd";
            drQueryCondition["Value"] = GetQueryConditionValue.GetValue(dsQueryConditionForm.Tables["QueryCondition"], "KjYearPeriodEnd");
            dtQueryCondition.Rows.Add(drQueryCondition);
            //包含未记账
            drQueryCondition = dtQueryCondition.NewRow();
            drQueryCondition["Name"] = "IsIncludeNotBook";
            drQueryCondition["Value"] = GetQueryConditionValue.GetValue(dsQueryConditionForm.Tables["QueryCondition"], "IsIncludeNotBook");
            dtQueryCondition.Rows.Add(drQueryCondition);
            //展示前期余额
            drQueryCondition = dtQueryCondition.NewRow();
            drQueryCondition["Name"] = "IsPrecedeFollow";
            drQueryCondition["Value"] = GetQueryConditionValue.GetValue(dsQueryConditionForm.Tables["QueryCondition"], "IsPrecedeFollow");
            dtQueryCondition.Rows.Add(drQueryCondition);
            //每页显示行数
            drQueryCondition = dtQueryCondition.NewRow();
            drQueryCondition["Name"] = "RowEveryPage";
            drQueryCondition["Value"] = GetQueryConditionValue.GetValue(dsQueryConditionForm.Tables["QueryCondition"], "RowEveryPage");
            dtQueryCondition.Rows.Add(drQueryCondition);
            //是否展示零余额
            drQueryCondition = dtQueryCondition.NewRow();
            drQueryCondition["Name"] = "IsPreBalanceZeroNotShow";
            drQueryCondition["Value"] = GetQueryConditionValue.GetValue(dsQueryConditionForm.Tables["QueryCondition"], "IsPreBalanceZeroNotShow");
            dtQueryCondition.Rows.Add(drQueryCondition);

            //运算员名称
            drQueryCondition = dtQueryCondition.NewRow();
            drQueryCondition["Name"] = "OperationUserName";
            drQueryCondition["Value"] = StaticVariable.OperationUserName;
            dtQueryCondition.Rows.Add(drQueryCondition);

            drQueryCondition = dtQueryCondition.NewRow();
            drQueryCondition["Name"] = "ShowMode";
            drQueryCondition["Value"] = GetQueryConditionValue.GetValue(dsQueryConditionForm.Tables["QueryCondition"], "ShowMode");
            dtQueryCondition.Rows.Add(drQueryCondition);

            //运算员单位
            drQueryCondition = dtQueryCondition.NewRow();
            drQueryCondition["Name"] = "OperationCompanyName";
            drQueryCondition["Value"] = StaticVariable.OperationCompanyName;
            dtQueryCondition.Rows.Add(drQueryCondition);
            #endregion

            DataTable dtQueryCodeRange = QueryCodeRange.Copy();
            dtQueryCodeRange.TableName = "CusCodeRange";

            DataSet dsSent = new AccessDataSet().CreatInDataSet("Cwzz_CusAssSumList_Print");
            dsSent.Tables.Add(dtQueryCondition);
            dsSent.Tables.Add(dtQueryCodeRange);

            DataSet dsReceive = new DataSet();
            if (StaticVariable.sZENLEREXWebService.Execute(dsSent, ref dsReceive))
            {
                DataTable dtReport = dsReceive.Tables["ReturnTable"];
                if (dtReport.Rows.Count == 0)
                {
                    return;
                }

                InputComboBox cboAccFormat = (InputComboBox)CommonFunction.FindControl(this, "AccFormat");
                string sModel = GetPrintModel(cboAccFormat.Value.ToString());

                CommonProcess cp = new CommonProcess();
                DataTable dtPrint = dtReport.Copy();
                dtPrint.TableName = "Table1";
                cp.Print = true;
                DataSet dsPrint = cp.GetData(this, "PageHeaderDataSource");
                dsPrint.Tables.Remove("Table1");//要先移除
                dsPrint.Tables.Add(dtPrint);
                cp.PrintDataSource = dsPrint.Copy();

                if (sModel != "")
                {
                    // The false fourth argument is the only difference in the final ShowPrint call
                    // compared with preview.
                    cp.ShowPrint(sModel, this, this.gridQuery1, false, true);
                }
            }
            else
            {
                MessageWindow.Show(dsReceive.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
        }

        /// <summary>
        /// Maps the account format code to a report model name by suffix, for example "03" gives
        /// "Cwzz_CusAssSumList03". Any other code, including empty, returns "", and the print
        /// methods treat that as no model.
        /// </summary>
        private string GetPrintModel(string sAccFormat)
        {
            string sModel = "";
            switch (sAccFormat)
            {
                case "01":
                    sModel = "Cwzz_CusAssSumList01";
                    break;
                case "02":
                    sModel = "Cwzz_CusAssSumList02";
                    break;
                case "03":
                    sModel = "Cwzz_CusAssSumList03";
                    break;
                case "04":
                    sModel = "Cwzz_CusAssSumList04";
                    break;
                default:
                    break;
            }
            return sModel;
        }

        /// <summary>
        /// Returns the KjYearPeriod of the grid's current row as a string, or "0" when the grid has
        /// no data, the cell is empty, or the text is not an integer. "0" is the value
        /// DetailQueryButtonOperation treats as no period.
        /// </summary>
        private string GetCurrentRowPeriod()
        {
            int iPeriod = 0;
            if (gridQuery1.GetGridDataSource() == null || gridQuery1.GetGridDataSource().Rows.Count <= 0)
            {
                return iPeriod.ToString();
            }
            else
            {
                // Parsing normalises the text: a cell holding "07" yields 7 and returns "7", while
                // "abc" is swallowed by the catch and returns "0".
                if (gridQuery1[gridQuery1.Row, "KjYearPeriod"] != null && gridQuery1[gridQuery1.Row, "KjYearPeriod"].ToString() != "")
                {
                    try
                    {
                        iPeriod = int.Parse(gridQuery1[gridQuery1.Row, "KjYearPeriod"].ToString());
                    }
                    catch
                    {
                    }
                }
                return iPeriod.ToString();
            }
        }

        /// <summary>
        /// Narrows the stored conditions to the one selected account and customer, for use by
        /// Requery and the detail jump. Any early return leaves an empty DataSet rather than null.
        /// </summary>
        private void UserQueryCondition(out DataSet dsQueryCondition)
        {
            dsQueryCondition = new DataSet();

            // No conditions yet means no query; callers check Tables.Count to detect this.
            if (dsQueryConditionForm.Tables.Count == 0 || dsQueryConditionForm.Tables["QueryCondition"].Rows.Count == 0)
            {
                return;
            }
            //科目
            InputComboBox cboAccCode = (InputComboBox)CommonFunction.FindControl(this, "AccCode");
            if (cboAccCode.Value.ToString().Length == 0)
            {
                return;
            }

            InputComboBox cboCusCode = (InputComboBox)CommonFunction.FindControl(this, "CusCode");
            if (cboCusCode.Value.ToString().Length == 0)
            {
                return;
            }

            // The KjYear control is cast to HLabel here, while the print methods only read it as a
            // Control.
            HLabel ConYear = (HLabel)CommonFunction.FindControl(this, "KjYear");

            // This server call runs on every requery and, for the selected account, updates the
            // foreign currency label and the AccFormat combo that ChangeHeader and GetPrintModel
            // read.
            GetCurrAccCodeDetail(cboAccCode.Value.ToString().Trim());


            DataTable dtQueryCondition = new CreatorQueryConditionTable().Creator();
            DataRow drQueryCondition = dtQueryCondition.NewRow();
            #region Condition
            // KjYearBegin and KjYearEnd both take the year shown on the form, giving a one-year
            // range, while KjYear below comes from the stored conditions.
            drQueryCondition["Name"] = "KjYearBegin";
            drQueryCondition["Value"] = ConYear.Text.ToString().Trim();
            dtQueryCondition.Rows.Add(drQueryCondition);

            drQueryCondition = dtQueryCondition.NewRow();
            drQueryCondition["Name"] = "KjYearEnd";
            drQueryCondition["Value"] = ConYear.Text.ToString().Trim();
            dtQueryCondition.Rows.Add(drQueryCondition);

            drQueryCondition = dtQueryCondition.NewRow();
            drQueryCondition["Name"] = "KjYear";
            drQueryCondition["Value"] = GetQueryConditionValue.GetValue(dsQueryConditionForm.Tables["QueryCondition"], "KjYear");
            dtQueryCondition.Rows.Add(drQueryCondition);

            //科目
            drQueryCondition = dtQueryCondition.NewRow();
            drQueryCondition["Name"] = "AccCode";
            drQueryCondition["Value"] = cboAccCode.Value.ToString().Trim();
            dtQueryCondition.Rows.Add(drQueryCondition);
            //科目名称
            drQueryCondition = dtQueryCondition.NewRow();
            drQueryCondition["Name"] = "AccCodeName";
            drQueryCondition["Value"] = cboAccCode.Text.Trim();
            dtQueryCondition.Rows.Add(drQueryCondition);

            //客户
            drQueryCondition = dtQueryCondition.NewRow();
            drQueryCondition["Name"] = "CusCode";
            drQueryCondition["Value"] = cboCusCode.Value.ToString().Trim();
            dtQueryCondition.Rows.Add(drQueryCondition);
            drQueryCondition = dtQueryCondition.NewRow();
            // CusCode, CusCodeBegin and CusCodeEnd all take the selected customer, so a choice of
            // "C001" becomes the range C001 to C001.
            drQueryCondition["Name"] = "CusCodeBegin";
            drQueryCondition["Value"] = cboCusCode.Value.ToString().Trim();
            dtQueryCondition.Rows.Add(drQueryCondition);
            drQueryCondition = dtQueryCondition.NewRow();
            drQueryCondition["Name"] = "CusCodeEnd";
            drQueryCondition["Value"] = cboCusCode.Value.ToString().Trim();
            dtQueryCondition.Rows.Add(drQueryCondition);

            //是否取包含未记账凭证
            drQueryCondition = dtQueryCondition.NewRow();
            drQueryCondition["Name"] = "IsIncludeNotBook";
            drQueryCondition["Value"] = GetQueryConditionValue.GetValue(dsQueryConditionForm.Tables["QueryCondition"], "IsIncludeNotBook");
            dtQueryCondition.Rows.Add(drQueryCondition);

            //帐套
            drQueryCondition = dtQueryCondition.NewRow();
            drQueryCondition["Name"] = "CompanyID";
            // CompanyID and ShowMode are passed through unchanged from the stored conditions.
            drQueryCondition["Value"] = GetQueryConditionValue.GetValue(dsQueryConditionForm.Tables["QueryCondition"], "CompanyID");
            dtQueryCondition.Rows.Add(drQueryCondition);
            drQueryCondition = dtQueryCondition.NewRow();
            drQueryCondition["Name"] = "ShowMode";
            drQueryCondition["Value"] = GetQueryConditionValue.GetValue(dsQueryConditionForm.Tables["QueryCondition"], "ShowMode");
            dtQueryCondition.Rows.Add(drQueryCondition);


            #endregion
            dsQueryCondition.Tables.Add(dtQueryCondition);
        }

        /// <summary>
        /// 明细跳转查询的相应操作
        /// </summary>
        private void DetailQueryButtonOperation()
        {
            // Opens the detail view for the selected account, customer and the current grid row's
            // period. It stops without a message when conditions are incomplete or the row has no
            // period.
            DataSet ds;
            UserQueryCondition(out ds);
            if (ds == null || ds.Tables.Count == 0)
            {
                return;
            }

            // A single period is used for both PeriodBegin and PeriodEnd, so the detail covers
            // only the clicked row's period.
            string sPeriod = GetCurrentRowPeriod();
            if (sPeriod == "0")
            {
                return;
            }

            DataRow drQueryCondition = ds.Tables[0].NewRow();
            #region Condition
            drQueryCondition["Name"] = "PeriodBegin";
            drQueryCondition["Value"] = sPeriod;
            ds.Tables[0].Rows.Add(drQueryCondition);

            drQueryCondition = ds.Tables[0].NewRow();
            drQueryCondition["Name"] = "PeriodEnd";
            drQueryCondition["Value"] = sPeriod;
            ds.Tables[0].Rows.Add(drQueryCondition);
            //展示前期余额
            drQueryCondition = ds.Tables[0].NewRow();
            drQueryCondition["Name"] = "IsPrecedeFollow";
            // IsPrecedeFollow, RowEveryPage and IsPreBalanceZeroNotShow are fixed to "0", "30" and
            // "0" for the detail jump instead of being copied from the stored conditions.
            drQueryCondition["Value"] = "0";
            ds.Tables[0].Rows.Add(drQueryCondition);
            //每页显示行数
            drQueryCondition = ds.Tables[0].NewRow();
            drQueryCondition["Name"] = "RowEveryPage";
            drQueryCondition["Value"] = "30";
            ds.Tables[0].Rows.Add(drQueryCondition);
            //是否展示零余额
            drQueryCondition = ds.Tables[0].NewRow();
            drQueryCondition["Name"] = "IsPreBalanceZeroNotShow";
            drQueryCondition["Value"] = "0";
            ds.Tables[0].Rows.Add(drQueryCondition);

            #endregion

            // Commits the added rows so the set handed to the detail form carries no pending row
            // changes.
            ds.AcceptChanges();

            Cwzz_CusAssDetailList frm = new Cwzz_CusAssDetailList();

            // With the flag set, the detail form takes its conditions from QueryCondition instead
            // of asking the user.
            frm.AssQueryFlag = true;

            frm.QueryCondition = ds;

            Control Company = CommonFunction.FindControl(this, "CompanyID");
            // CompanyID comes from the CompanyID control's Text, the same place this form's Load
            // writes it.
            frm.CompanyID = Company.Text;
            // Opened as a sibling MDI child under the same parent, without a modal wait.
            frm.MdiParent = this.MdiParent;
            frm.Show();
        }

        /// <summary>
        /// 输入条件联动改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cwzz_CusAssSumList_InputComboBoxSelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Cascade between the inputs: a new account reloads the customer list and requeries, a
            // new customer only requeries, and a new format only changes the columns. Other combos
            // are ignored.
            InputComboBox cbo = (InputComboBox)sender;
            switch (cbo.Name.ToString().Trim())
            {
                case "AccCode":
                    // FillCusCode must run before Requery so the query uses a customer valid for
                    // the newly chosen account.
                    FillCusCode();
                    Requery();
                    break;

                case "CusCode":
                    Requery();
                    break;

                case "AccFormat":
                    // A format change does not refetch data; it only changes which of the loaded
                    // columns are shown.
                    ChangeHeader(cbo.Value.ToString());
                    break;
            }

        }

        /// <summary>
        /// Sets the grid's visible columns for an account format. Every non-fixed column is hidden
        /// first, then the format's set is shown, so an unknown format leaves only the fixed
        /// columns visible.
        /// </summary>
        private void ChangeHeader(string sAccFormat)
        {
            // Redraw is off while columns are toggled one by one so the grid repaints once at the
            // end.
            this.gridQuery1.Redraw = false;
            // Starting at Cols.Fixed keeps the fixed header columns as they are.
            for (int i = this.gridQuery1.Cols.Fixed; i < this.gridQuery1.Cols.Count; i++)
            {
                this.gridQuery1.Cols[i].Visible = false;
            }

            switch (sAccFormat)
            {
                case "01":

                    // CompanyName is shown only when the last conditions chose ShowMode "0".
                    if (sShowMode == "0")
                        this.gridQuery1.Cols["CompanyName"].Visible = true;
                    this.gridQuery1.Cols["KjYearPeriod"].Visible = true;
                    this.gridQuery1.Cols["Digest"].Visible = true;
                    this.gridQuery1.Cols["OnlyMoneyDR"].Visible = true;
                    this.gridQuery1.Cols["OnlyMoneyCR"].Visible = true;
                    this.gridQuery1.Cols["EndBalanceOri"].Visible = true;
                    this.gridQuery1.Cols["OnlyMoneyEnd"].Visible = true;
                    break;

                // Formats "02" and "04" add the Fmoney columns; "03" and "04" add the Quan columns
                // and an end price column.
                case "02":

                    if (sShowMode == "0")
                        this.gridQuery1.Cols["CompanyName"].Visible = true;
                    this.gridQuery1.Cols["KjYearPeriod"].Visible = true;
                    this.gridQuery1.Cols["Digest"].Visible = true;
                    this.gridQuery1.Cols["FmoneyDR"].Visible = true;
                    this.gridQuery1.Cols["MoneyDR"].Visible = true;
                    this.gridQuery1.Cols["FmoneyCR"].Visible = true;
                    this.gridQuery1.Cols["MoneyCR"].Visible = true;
                    this.gridQuery1.Cols["EndBalanceOri"].Visible = true;
                    this.gridQuery1.Cols["FmoneyEnd"].Visible = true;
                    this.gridQuery1.Cols["MoneyEnd"].Visible = true;
                    break;

                case "03":
                    if (sShowMode == "0")
                        this.gridQuery1.Cols["CompanyName"].Visible = true;
                    this.gridQuery1.Cols["KjYearPeriod"].Visible = true;
                    this.gridQuery1.Cols["Digest"].Visible = true;
                    this.gridQuery1.Cols["QuanDR"].Visible = true;
                    this.gridQuery1.Cols["MoneyDR"].Visible = true;
                    this.gridQuery1.Cols["QuanCR"].Visible = true;
                    this.gridQuery1.Cols["MoneyCR"].Visible = true;
                    this.gridQuery1.Cols["EndBalanceOri"].Visible = true;
                    this.gridQuery1.Cols["QuanEnd"].Visible = true;
                    this.gridQuery1.Cols["MoneyEnd"].Visible = true;
                    this.gridQuery1.Cols["PriceEnd"].Visible = true;
                    break;

                case "04":

                    if (sShowMode == "0")
                        this.gridQuery1.Cols["CompanyName"].Visible = true;
                    this.gridQuery1.Cols["KjYearPeriod"].Visible = true;
                    this.gridQuery1.Cols["Digest"].Visible = true;
                    this.gridQuery1.Cols["QuanDR"].Visible = true;
                    this.gridQuery1.Cols["FmoneyDR"].Visible = true;
                    this.gridQuery1.Cols["MoneyDR"].Visible = true;
                    this.gridQuery1.Cols["QuanCR"].Visible = true;
                    this.gridQuery1.Cols["FmoneyCR"].Visible = true;
                    this.gridQuery1.Cols["MoneyCR"].Visible = true;
                    this.gridQuery1.Cols["EndBalanceOri"].Visible = true;
                    this.gridQuery1.Cols["QuanEnd"].Visible = true;
                    this.gridQuery1.Cols["FmoneyEnd"].Visible = true;
                    this.gridQuery1.Cols["MoneyEnd"].Visible = true;
                    this.gridQuery1.Cols["FPriceEnd"].Visible = true;
                    break;
            }

            this.gridQuery1.Redraw = true;
        }

        /// <summary>
        /// Fetches the account record for sAccCode and copies its ForeignCurrName into
        /// lblForeignCurrCode and its AccFormat into the AccFormat combo. If no row comes back,
        /// neither is changed.
        /// </summary>
        private void GetCurrAccCodeDetail(string sAccCode)
        {
            DataSet dsAcc = new AccessDataSet().CreatInDataSet("Cwzz_AccCode_QueryOne");

            // This request builds its own one-row QueryCondition table rather than using
            // CreatorQueryConditionTable.
            DataTable dtQueryCondition = new DataTable("QueryCondition");
            dtQueryCondition.Columns.Add("Name");
            dtQueryCondition.Columns.Add("Value");
            DataRow drQueryCondition = dtQueryCondition.NewRow();
            drQueryCondition["Name"] = "AccCode";
            drQueryCondition["Value"] = sAccCode;
            dtQueryCondition.Rows.Add(drQueryCondition);
            dsAcc.Tables.Add(dtQueryCondition);

            DataSet dsReceive = new DataSet();
            if (StaticVariable.sZENLEREXWebService.Execute(dsAcc, ref dsReceive))
            {
                // The account record is read from the BaseSetDataTable of the reply, and only its
                // first row is used.
                DataTable dtAccount = dsReceive.Tables["BaseSetDataTable"];
                if (dtAccount.Rows.Count != 0)
                {
                    Control ForeignCurr = CommonFunction.FindControl(this, "lblForeignCurrCode");
                    ForeignCurr.Text = dtAccount.Rows[0]["ForeignCurrName"].ToString();

                    InputComboBox cboAccFormat = (InputComboBox)CommonFunction.FindControl(this, "AccFormat");
                    // Setting AccFormat here lets the column layout and print model follow the
                    // selected account's format.
                    cboAccFormat.Value = dtAccount.Rows[0]["AccFormat"].ToString();
                }
            }
            else
            {
                MessageWindow.Show(dsReceive.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
        }
        /// <summary>
        /// Builds the narrowed conditions and, when there are any, hands them to the inherited
        /// QueryCondition and runs QueryOperation to refresh the grid.
        /// </summary>
        private void Requery()
        {
            DataSet dsQueryCondition;
            UserQueryCondition(out dsQueryCondition);
            if (dsQueryCondition.Tables.Count == 0 || dsQueryCondition.Tables["QueryCondition"].Rows.Count == 0)
            {
                return;
            }

            // After this, QueryCondition holds the single-account set, while dsQueryConditionForm
            // keeps the broad one.
            QueryCondition = dsQueryCondition;

            QueryOperation();
        }

        /// <summary>
        /// Reloads the customer list for the account now selected in the AccCode combo and binds it
        /// through FillCboCode. Returns false and shows the server's message on failure.
        /// </summary>
        private bool FillCusCode()
        {
            InputComboBox cboAccCode = (InputComboBox)CommonFunction.FindControl(this, "AccCode");

            DataSet dstemp = new AccessDataSet().CreatInDataSet("Cwzz_CusAssSumList_QuerySome");

            // This expects dsQueryConditionForm to already hold a QueryCondition table. The copy
            // keeps the stored conditions unchanged when AccCode is overwritten below.
            DataTable Temp = dsQueryConditionForm.Tables["QueryCondition"].Copy();
            for (int i = 0; i < Temp.Rows.Count; i++)
            {
                switch (Temp.Rows[i]["Name"].ToString().Trim())
                {
                    // Only an existing AccCode row is overwritten with the current selection; if
                    // the stored conditions have no such row, none is added.
                    case "AccCode":
                        Temp.Rows[i]["Value"] = cboAccCode.Value.Trim();
                        break;
                    default:
                        break;
                }
            }

            dstemp.Tables.Add(Temp);
            DataSet DstempReturn = new DataSet();
            if (StaticVariable.sZENLEREXWebService.Execute(dstemp, ref DstempReturn))
            {
                // The customer list replaces QueryCodeRange, and later print requests send a copy
                // of it.
                QueryCodeRange = DstempReturn.Tables["ReturnTable"];

                FillCboCode();

                return true;
            }
            else
            {
                MessageWindow.Show(DstempReturn.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Binds the CusCode combo to QueryCodeRange, following the same null and empty rules as
        /// FillCboAccCode.
        /// </summary>
        public void FillCboCode()
        {
            InputComboBox cboCusCode = (InputComboBox)CommonFunction.FindControl(this, "CusCode");

            if (QueryCodeRange == null)
            {
                return;
            }

            if (QueryCodeRange.Rows.Count == 0)
            {
                // An empty customer range clears the grid's data rows before the message, so no
                // results from the previous customer remain.
                gridQuery1.Rows.Count = gridQuery1.Rows.Fixed;

                MessageWindow.Show("查询客户范围为空！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                cboCusCode.DataSource = null;
            }
            else
            {
                // CusCode is the bound value and CusName the displayed text, matching the columns
                // of the server's ReturnTable.
                cboCusCode.DisplayMember = "CusName";
                cboCusCode.ValueMember = "CusCode";
                cboCusCode.DataSource = QueryCodeRange.DefaultView;
            }
        }
    }
}
