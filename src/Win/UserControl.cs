using System;
using System.Data;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;

namespace ZENLEREX.Win.UserControl
{
    /// <summary>
    /// An input of a title bar or a query dialog: with an item list it picks, without one it takes typed text.
    /// </summary>
    public class InputComboBox : ComboBox
    {
        /// <summary>
        /// The selected item's value, or the typed text where the combo has no item list. Setting it
        /// selects the item of that value.
        /// </summary>
        public string Value
        {
            get { return DataSource != null ? Convert.ToString(SelectedValue) : Text; }
            set
            {
                if (DataSource != null)
                {
                    SelectedValue = value;
                }
                else
                {
                    Text = value;
                }
            }
        }
    }

    /// <summary>
    /// A label that shows a value on a title bar.
    /// </summary>
    public class HLabel : Label
    {
    }

    /// <summary>
    /// The query grid of a list screen.
    /// </summary>
    public class GridQuery : C1FlexGrid
    {
        /// <summary>
        /// The bound table, or null when the grid is empty.
        /// </summary>
        public DataTable GetGridDataSource()
        {
            return DataSource as DataTable;
        }
    }
}
