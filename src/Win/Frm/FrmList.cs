/*
 * Builds a list screen and runs its query. The constructor docks the grid, the title bar of inputs
 * and the toolbar. Setting InputControlsStylesCode reads the styles data file to set the window
 * title, create the title bar's inputs and add the grid's columns. QueryOperation copies
 * QueryCondition into a request named by ServerQueryOperationObjectCode and sends it through the
 * shared StaticVariable.sZENLEREXWebService. It then binds the reply table to the grid or shows
 * the server's message. That client and QueryCondition must both be set before QueryOperation is
 * called.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Win.Frm
{
    /// <summary>
    /// A list screen: a toolbar, a title bar of inputs and a query grid, the inputs and columns made
    /// from the styles data file for InputControlsStylesCode.
    /// </summary>
    public class FrmList : Form
    {
        public ToolBar toolBarBase = new ToolBar();
        public ImageList imageListBase = new ImageList();
        public FlowLayoutPanel TitleBar = new FlowLayoutPanel();
        public GridQuery gridQuery1 = new GridQuery();
        public DataSet BrowseRowQueryCondition = new DataSet();
        private string _InputControlsStylesCode = "";

        [Category("新增"),
        Description("输入条件界面的样式编码")]
        public string InputControlsStylesCode
        {
            get { return _InputControlsStylesCode; }
            // Each set adds its inputs and columns to those already present and removes nothing,
            // so setting the code twice doubles the title bar and the grid.
            set
            {
                _InputControlsStylesCode = value;
                // When several Screen rows share the code, the last Title is kept; when there are
                // none, Text stays unchanged.
                foreach (DataRow dr in InputControlsStyles.Select("InputControlsStyles.xml", "Screen", value))
                {
                    Text = dr["Title"].ToString();
                }
                // Inputs are 150 wide, and every InputComboBox reports to the relay below.
                // CreateInputControls also applies each input's Default before returning.
                InputControlsStyles.CreateInputControls(TitleBar, value, 150, new EventHandler(InputComboBox_SelectedIndexChanged));
                foreach (DataRow dr in InputControlsStyles.Select("InputControlsStyles.xml", "Column", value))
                {
                    // The captions set here are the ones CommonProcess.ShowPrint reads from
                    // grid.Cols by column name.
                    C1.Win.C1FlexGrid.Column col = gridQuery1.Cols.Add();
                    col.Name = dr["Name"].ToString();
                    col.Caption = dr["Caption"].ToString();
                }
            }
        }

        public string ServerQueryOperationObjectCode { get; set; }
        public string QueryReturnTableName { get; set; }
        public bool ShowFormQuery { get; set; }
        public DataSet QueryCondition { get; set; }

        /// <summary>
        /// Raised when the selection of one of the title bar's InputComboBoxes changes; the sender is that combo.
        /// </summary>
        public event EventHandler InputComboBoxSelectedIndexChanged;

        public FrmList()
        {
            toolBarBase.ImageList = imageListBase;
            toolBarBase.Appearance = ToolBarAppearance.Flat;
            TitleBar.Dock = DockStyle.Top;
            TitleBar.AutoSize = true;
            TitleBar.Padding = new Padding(4, 10, 4, 4);
            gridQuery1.Dock = DockStyle.Fill;
            // The Fill grid is added first and the toolbar last, so the toolbar docks at the very
            // top, the title bar docks below it, and the grid takes the space that is left.
            Controls.Add(gridQuery1);
            Controls.Add(TitleBar);
            Controls.Add(toolBarBase);
        }

        private void InputComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // When nothing has subscribed, the selection change is dropped.
            if (InputComboBoxSelectedIndexChanged != null)
            {
                InputComboBoxSelectedIndexChanged(sender, e);
            }
        }

        /// <summary>
        /// Sends QueryCondition to the server operation ServerQueryOperationObjectCode and binds the
        /// grid to the reply's QueryReturnTableName table.
        /// </summary>
        public void QueryOperation()
        {
            DataSet dsIn = new AccessDataSet().CreatInDataSet(ServerQueryOperationObjectCode);
            // A DataTable can belong to only one DataSet, so each condition table is copied rather
            // than moved. A null QueryCondition throws here.
            foreach (DataTable dt in QueryCondition.Tables)
            {
                dsIn.Tables.Add(dt.Copy());
            }
            DataSet dsOut = new DataSet();
            // Execute returns false when the reply holds an Exception table, and the message shown
            // below is read from that table.
            if (StaticVariable.sZENLEREXWebService.Execute(dsIn, ref dsOut))
            {
                // When the reply has no table of that name, the grid is given null.
                gridQuery1.DataSource = dsOut.Tables[QueryReturnTableName];
            }
            else
            {
                MessageWindow.Show(dsOut.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// F1 shows the screen's help text.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // F1 is always consumed; when the code has no Screen row, no help is shown. Every
            // other key goes to the base handling.
            if (keyData == Keys.F1)
            {
                foreach (DataRow dr in InputControlsStyles.Select("InputControlsStyles.xml", "Screen", InputControlsStylesCode))
                {
                    MessageWindow.Show(dr["Help"].ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
