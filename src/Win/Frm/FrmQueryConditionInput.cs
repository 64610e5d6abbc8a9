/*
 * Shows a modal dialog whose inputs come from the Input rows of the styles data file. Setting
 * InputControlsStylesCode creates those inputs, 80 wide and with no selection handler. OkButton
 * and DefaultButton get no click handlers here, so the caller wires them.
 * CreateQueryConditionString reads the same Input rows back into two new (Name, Value) tables:
 * values in QueryCondition and shown text in TitleCondition. Both tables are named
 * "QueryCondition", which is the table name BrowseRowData is given when a title bar is filled from
 * them.
 */
using System;
using System.Data;
using System.Windows.Forms;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Win.Frm
{
    /// <summary>
    /// A query dialog: its inputs are made from the styles data file for InputControlsStylesCode, and
    /// a confirmed entry leaves them in QueryCondition (values) and TitleCondition (shown text).
    /// </summary>
    public class FrmQueryConditionInput : Form
    {
        public Button OkButton = new Button();
        public Button DefaultButton = new Button();
        public Label lblStateExplain = new Label();
        private TableLayoutPanel pnlInput = new TableLayoutPanel();
        private FlowLayoutPanel pnlButton = new FlowLayoutPanel();
        private string _InputControlsStylesCode = "";

        public DataSet QueryCondition { get; set; }
        public DataSet TitleCondition { get; set; }

        public string InputControlsStylesCode
        {
            get { return _InputControlsStylesCode; }
            set
            {
                _InputControlsStylesCode = value;
                // Each set adds another set of inputs without removing earlier ones; the null
                // handler leaves the combos unsubscribed.
                InputControlsStyles.CreateInputControls(pnlInput, value, 80, null);
            }
        }

        /// <summary>
        /// Shows or hides the explanation line above the buttons.
        /// </summary>
        public bool StateExplain
        {
            get { return lblStateExplain.Visible; }
            set { lblStateExplain.Visible = value; }
        }

        public FrmQueryConditionInput()
        {
            // Each Input row adds a caption and then its input, so four columns hold two
            // caption-and-input pairs per row.
            pnlInput.ColumnCount = 4;
            pnlInput.Dock = DockStyle.Fill;
            pnlInput.AutoScroll = true;
            OkButton.Text = "确定";
            DefaultButton.Text = "默认";
            pnlButton.FlowDirection = FlowDirection.RightToLeft;
            pnlButton.Dock = DockStyle.Bottom;
            pnlButton.Height = 32;
            // In a right-to-left flow the first control added sits rightmost, so 默认 is at the
            // right edge and 确定 is to its left.
            pnlButton.Controls.AddRange(new Control[] { DefaultButton, OkButton });
            lblStateExplain.Text = "请录入查询条件，会计年度与每页显示行数不能为空。";
            lblStateExplain.Dock = DockStyle.Bottom;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            // The Fill panel is added first so the Bottom-docked controls claim their edge first:
            // the button row is added last and is bottommost, with the explanation line just above
            // it.
            Controls.Add(pnlInput);
            Controls.Add(lblStateExplain);
            Controls.Add(pnlButton);
        }

        /// <summary>
        /// Puts back each input's default.
        /// </summary>
        public void InputControlResume()
        {
            InputControlsStyles.ResumeInputControls(pnlInput, InputControlsStylesCode);
        }

        /// <summary>
        /// Fills QueryCondition and TitleCondition from the inputs and returns true; when a required
        /// input is empty it names it and returns false.
        /// </summary>
        public bool CreateQueryConditionString()
        {
            DataTable dtQueryCondition = new CreatorQueryConditionTable().Creator();
            DataTable dtTitleCondition = new CreatorQueryConditionTable().Creator();
            foreach (DataRow dr in InputControlsStyles.Select("InputControlsStyles.xml", "Input", InputControlsStylesCode))
            {
                // Every Input row of the code must be an InputComboBox; a row of any other kind
                // fails this cast. Hidden inputs are read like the visible ones.
                InputComboBox cbo = (InputComboBox)CommonFunction.FindControl(pnlInput, dr["Name"].ToString());
                // For a combo with an item list, Value is the selected item's value, so a list
                // with nothing selected counts as empty here.
                if (cbo.Value.Trim() == "" && dr["Required"].ToString() == "1")
                {
                    // Checking stops at the first empty required input in file order.
                    // QueryCondition and TitleCondition then keep whatever they held before.
                    MessageWindow.Show(dr["Caption"].ToString() + "不能为空！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    cbo.Focus();
                    return false;
                }
                // For items "1:是;0:否", choosing 是 puts "1" in QueryCondition and "是" in
                // TitleCondition. For a typed combo, both get the typed text.
                dtQueryCondition.Rows.Add(dr["Name"], cbo.Value.Trim());
                dtTitleCondition.Rows.Add(dr["Name"], cbo.Text.Trim());
            }
            // New DataSets are built on each successful call, so references taken from an earlier
            // call keep the old conditions.
            QueryCondition = new DataSet();
            QueryCondition.Tables.Add(dtQueryCondition);
            TitleCondition = new DataSet();
            TitleCondition.Tables.Add(dtTitleCondition);
            return true;
        }
    }
}
