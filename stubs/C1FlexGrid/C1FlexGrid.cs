// Stand-in for ComponentOne's C1FlexGrid, which no package registry serves. It has only the members
// that the project calls, and shows its bound rows in a read-only DataGridView.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
    public class C1FlexGrid : Control, ISupportInitialize
    {
        internal DataGridView dgvRows = new DataGridView();
        private object _DataSource = null;
        private bool _Redraw = true;

        public RowCollection Rows { get; private set; }
        public ColumnCollection Cols { get; private set; }

        public C1FlexGrid()
        {
            Rows = new RowCollection(this);
            Cols = new ColumnCollection(this);
            dgvRows.Dock = DockStyle.Fill;
            dgvRows.ReadOnly = true;
            dgvRows.AllowUserToAddRows = false;
            dgvRows.AutoGenerateColumns = false;
            dgvRows.RowHeadersVisible = false;
            dgvRows.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            Controls.Add(dgvRows);
        }

        public object DataSource
        {
            get { return _DataSource; }
            set
            {
                _DataSource = value;
                ShowColumns();
                dgvRows.DataSource = value;
            }
        }

        /// <summary>
        /// Here false only postpones rebuilding the columns until Redraw is set to true again.
        /// C1FlexGrid instead stops repainting while Redraw is false.
        /// </summary>
        public bool Redraw
        {
            get { return _Redraw; }
            set
            {
                _Redraw = value;
                ShowColumns();
            }
        }

        /// <summary>
        /// The current row, counted with the fixed header row as C1FlexGrid counts it; -1 when none.
        /// </summary>
        public int Row
        {
            get { return dgvRows.CurrentRow == null ? -1 : dgvRows.CurrentRow.Index + Rows.Fixed; }
            set { dgvRows.CurrentCell = dgvRows.Rows[value - Rows.Fixed].Cells[0]; }
        }

        /// <summary>
        /// This indexer is read-only in this stub, unlike C1FlexGrid, where it also sets a cell.
        /// </summary>
        public object this[int row, string col]
        {
            get
            {
                DataTable dt = DataSource as DataTable;
                if (dt == null || row < Rows.Fixed)
                {
                    return null;
                }
                return dt.DefaultView[row - Rows.Fixed][col];
            }
        }

        internal void ShowColumns()
        {
            if (!_Redraw)
            {
                return;
            }
            dgvRows.Columns.Clear();
            foreach (Column col in Cols)
            {
                if (col.Visible)
                {
                    DataGridViewTextBoxColumn dgvCol = new DataGridViewTextBoxColumn();
                    dgvCol.Name = col.Name;
                    dgvCol.HeaderText = col.Caption;
                    dgvCol.DataPropertyName = col.Name;
                    dgvRows.Columns.Add(dgvCol);
                }
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class RowCollection
    {
        private C1FlexGrid grid;
        private int iCount = 1;

        internal RowCollection(C1FlexGrid grid)
        {
            this.grid = grid;
        }

        /// <summary>
        /// This is always 1 in this stub, which has no setter, while C1FlexGrid lets Rows.Fixed be
        /// set.
        /// </summary>
        public int Fixed
        {
            get { return 1; }
        }

        /// <summary>
        /// The fixed header row and the bound rows. Setting it to Fixed empties the grid.
        /// </summary>
        public int Count
        {
            get
            {
                DataTable dt = grid.DataSource as DataTable;
                return dt == null ? iCount : Fixed + dt.DefaultView.Count;
            }
            set
            {
                iCount = value;
                if (value <= Fixed)
                {
                    grid.DataSource = null;
                }
            }
        }

        public int DefaultSize
        {
            get { return grid.dgvRows.RowTemplate.Height; }
            // Never lower than a CJK line needs: a shorter DataGridView row under Mono shows no CJK text.
            set { grid.dgvRows.RowTemplate.Height = Math.Max(value, grid.Font.Height + 7); }
        }
    }

    public class ColumnCollection : List<Column>
    {
        private C1FlexGrid grid;

        internal ColumnCollection(C1FlexGrid grid)
        {
            this.grid = grid;
        }

        public int Fixed
        {
            get { return 0; }
        }

        public Column this[string name]
        {
            get { return Find(col => col.Name == name); }
        }

        public Column Add()
        {
            Column col = new Column(grid);
            Add(col);
            return col;
        }
    }

    public class Column
    {
        private C1FlexGrid grid;
        private bool _Visible = true;

        internal Column(C1FlexGrid grid)
        {
            this.grid = grid;
        }

        public string Name { get; set; }
        public string Caption { get; set; }

        public bool Visible
        {
            get { return _Visible; }
            set
            {
                _Visible = value;
                grid.ShowColumns();
            }
        }
    }
}
