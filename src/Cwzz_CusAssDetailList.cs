using System.ComponentModel;
using System.Windows.Forms;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Client.Cwzz
{
    /// <summary>
    /// 客户明细帐: the voucher lines of one account and customer, opened from the summary's 明细 button.
    /// </summary>
    public class Cwzz_CusAssDetailList : ZENLEREX.Win.Frm.FrmList
    {
        /// <summary>
        /// 是否级联查询
        /// </summary>
        [Category("新增"),
        Description("是否级联查询")]
        public bool AssQueryFlag { get; set; }

        public string CompanyID { get; set; }

        public Cwzz_CusAssDetailList()
        {
            this.ClientSize = new System.Drawing.Size(800, 400);
            this.InputControlsStylesCode = "Cwzz_CusAssDetailList";
            this.Name = "Cwzz_CusAssDetailList";
            this.QueryReturnTableName = "ReturnTable";
            this.ServerQueryOperationObjectCode = "Cwzz_CusAssDetailList_Query";
            this.Load += new System.EventHandler(this.Cwzz_CusAssDetailList_Load);
        }

        private void Cwzz_CusAssDetailList_Load(object sender, System.EventArgs e)
        {
            // Cascade start-up: the caller's QueryCondition and CompanyID go on the title bar and are
            // queried at once.
            if (AssQueryFlag)
            {
                CommonProcess objcp = new CommonProcess();
                objcp.BrowseRowData(this.TitleBar, "QueryCondition", QueryCondition);

                Control Company = CommonFunction.FindControl(this, "CompanyID");
                Company.Text = CompanyID;

                QueryOperation();
            }
        }
    }
}
