// Stand-in for the Syncfusion grouping grid (not served here): a WinForms DataGridView with the
// members that the program's screens and helpers call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Syncfusion.Grouping;
using Syncfusion.Windows.Forms.Grid;

namespace Syncfusion.Windows.Forms.Grid.Grouping
{
    public delegate void GridTableControlCurrentCellActivatingEventHandler(object sender, GridTableControlCurrentCellActivatingEventArgs e);

    public class GridTableControlCurrentCellActivatingEventArgs : EventArgs
    {
        public GridTableControlCurrentCellActivatingEventArgs(GridCurrentCellActivatingEventArgs inner) => Inner = inner;
        public GridCurrentCellActivatingEventArgs Inner { get; }
    }

    public class GridGroupingControl : UserControl, ISupportInitialize
    {
        private readonly GridView _view;
        private readonly Label _dropArea = new Label { Dock = DockStyle.Top, Height = 28, TextAlign = ContentAlignment.MiddleLeft, ForeColor = Color.DimGray };

        public event GridTableControlCurrentCellActivatingEventHandler TableControlCurrentCellActivating;
        public event SelectedRecordsChangedEventHandler SelectedRecordsChanged;

        public GridGroupingControl()
        {
            _view = new GridView(this)
            {
                Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false, RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells, BorderStyle = BorderStyle.None,
                BackgroundColor = SystemColors.Window
            };
            // A grid just bound has no selected record until the user picks one; only the user's
            // mouse or keys select records.
            _view.DataBindingComplete += (s, e) => { if (_view.IsHandleCreated) _view.BeginInvoke((Action)_view.ClearSelection); };
            _view.SelectionChanged += (s, e) =>
            {
                if (_view.ByUser && _view.SelectedRows.Count > 0)
                    SelectedRecordsChanged?.Invoke(this, new SelectedRecordsChangedEventArgs());
            };
            Controls.Add(_view);
            Controls.Add(_dropArea);
            GridGroupDropArea = new GridGroupDropArea(_dropArea);
            TableDescriptor = new GridTableDescriptor(_view);
            TableOptions = new GridTableOptionsStyleInfo(_view);
            TopLevelGroupOptions = new GridGroupOptionsStyleInfo(_view);
            Table = new GridTable(_view);
        }

        public object DataSource
        {
            get => _view.DataSource;
            set
            {
                TableDescriptor.VisibleColumns.Hidden.Clear();
                _view.DataSource = value;
            }
        }

        public GridGroupDropArea GridGroupDropArea { get; }
        public GridTableDescriptor TableDescriptor { get; }
        public GridTableOptionsStyleInfo TableOptions { get; }
        public GridGroupOptionsStyleInfo TopLevelGroupOptions { get; }
        public GridTable Table { get; }
        public GridAppearance Appearance { get; } = new GridAppearance();

        /// <summary>
        /// This drop area is only a label with text. Dropping a column header on it groups nothing,
        /// whereas Syncfusion's drop area groups the records by that column.
        /// </summary>
        public bool ShowGroupDropArea
        {
            get => _dropArea.Visible;
            set => _dropArea.Visible = value;
        }

        /// <summary>
        /// Every property from here to VersionInfo is only stored and never read, so setting one
        /// has no visible effect in this stub. Syncfusion's grid restyles itself from these values.
        /// </summary>
        public Color AlphaBlendSelectionColor { get; set; }
        public ColorStyles ColorStyles { get; set; }
        public OfficeScrollBars GridOfficeScrollBars { get; set; }
        public GridVisualStyles GridVisualStyles { get; set; }
        public ScrollBarOffice2016ColorScheme Office2016ScrollBarsColorScheme { get; set; }
        public GridShowCurrentCellBorder ShowCurrentCellBorderBehavior { get; set; }
        public bool UseRightToLeftCompatibleTextBox { get; set; }
        public string VersionInfo { get; set; }

        public void BeginInit() { }
        public void EndInit() { }

        // The current cell moves through here, so a handler may move it to another column first.
        private sealed class GridView : DataGridView
        {
            private readonly GridGroupingControl _owner;
            public GridView(GridGroupingControl owner) => _owner = owner;
            public bool ByUser { get; private set; }

            protected override void OnMouseDown(MouseEventArgs e)
            {
                ByUser = true;
                try { base.OnMouseDown(e); } finally { ByUser = false; }
            }

            protected override bool ProcessDataGridViewKey(KeyEventArgs e)
            {
                ByUser = true;
                try { return base.ProcessDataGridViewKey(e); } finally { ByUser = false; }
            }

            // Columns made again by a new binding stay hidden.
            protected override void OnColumnAdded(DataGridViewColumnEventArgs e)
            {
                base.OnColumnAdded(e);
                if (_owner.TableDescriptor?.VisibleColumns.Hidden.Contains(e.Column.Name) == true) e.Column.Visible = false;
            }

            protected override bool SetCurrentCellAddressCore(int columnIndex, int rowIndex, bool setAnchorCellAddress,
                bool validateCurrentCell, bool throughMouseClick)
            {
                if (columnIndex >= 0 && rowIndex >= 0)
                {
                    var e = new GridCurrentCellActivatingEventArgs(rowIndex, columnIndex);
                    _owner.TableControlCurrentCellActivating?.Invoke(_owner, new GridTableControlCurrentCellActivatingEventArgs(e));
                    if (e.ColIndex >= 0 && e.ColIndex < Columns.Count && Columns[e.ColIndex].Visible)
                        columnIndex = e.ColIndex;
                }
                return base.SetCurrentCellAddressCore(columnIndex, rowIndex, setAnchorCellAddress, validateCurrentCell, throughMouseClick);
            }
        }
    }

    public class GridGroupDropArea
    {
        private readonly Label _label;
        internal GridGroupDropArea(Label label) => _label = label;

        public string DragColumnHeaderText
        {
            get => _label.Text;
            set => _label.Text = value;
        }
    }

    public class GridTableDescriptor
    {
        private readonly DataGridView _view;

        internal GridTableDescriptor(DataGridView view)
        {
            _view = view;
            VisibleColumns = new GridVisibleColumnDescriptorCollection(view);
            TableOptions = new GridTableOptions(view);
        }

        public GridVisibleColumnDescriptorCollection VisibleColumns { get; }
        public GridTableOptions TableOptions { get; }
        public GridColumnDescriptorCollection Columns => new GridColumnDescriptorCollection(_view);

        public bool AllowNew
        {
            get => _view.AllowUserToAddRows;
            set => _view.AllowUserToAddRows = value;
        }

        public bool AllowEdit
        {
            get => !_view.ReadOnly;
            set => _view.ReadOnly = !value;
        }
    }

    public class GridVisibleColumnDescriptor
    {
        internal GridVisibleColumnDescriptor(string name) => Name = name;
        public string Name { get; }
    }

    /// <summary>The grid's shown columns, in display order; Remove hides one by name.</summary>
    public class GridVisibleColumnDescriptorCollection : IEnumerable
    {
        private readonly DataGridView _view;
        internal GridVisibleColumnDescriptorCollection(DataGridView view) => _view = view;

        internal HashSet<string> Hidden { get; } = new HashSet<string>();

        public void Remove(string name)
        {
            Hidden.Add(name);
            if (_view.Columns.Contains(name)) _view.Columns[name].Visible = false;
        }

        public IEnumerator GetEnumerator() => _view.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible)
            .OrderBy(c => c.DisplayIndex).Select(c => new GridVisibleColumnDescriptor(c.Name)).GetEnumerator();
    }

    public class GridTableOptions
    {
        private readonly DataGridView _view;
        internal GridTableOptions(DataGridView view) => _view = view;

        /// <summary>
        /// CaptionRowHeight is only stored, because this stub draws no caption row at all.
        /// </summary>
        public int CaptionRowHeight { get; set; }

        public int ColumnHeaderRowHeight
        {
            get => _view.ColumnHeadersHeight;
            set => _view.ColumnHeadersHeight = value;
        }

        public int RecordRowHeight
        {
            get => _view.RowTemplate.Height;
            set => _view.RowTemplate.Height = value;
        }
    }

    public class GridTableOptionsStyleInfo
    {
        private readonly DataGridView _view;
        internal GridTableOptionsStyleInfo(DataGridView view) => _view = view;

        public Color SelectionBackColor
        {
            get => _view.DefaultCellStyle.SelectionBackColor;
            set => _view.DefaultCellStyle.SelectionBackColor = value;
        }

        public Color SelectionTextColor
        {
            get => _view.DefaultCellStyle.SelectionForeColor;
            set => _view.DefaultCellStyle.SelectionForeColor = value;
        }

        /// <summary>
        /// Reading the mode back is coarser than what was set: MultiSimple reads as MultiExtended,
        /// and None reads as One. Syncfusion returns the mode that was set.
        /// </summary>
        public SelectionMode ListBoxSelectionMode
        {
            get => _view.MultiSelect ? SelectionMode.MultiExtended : SelectionMode.One;
            set => _view.MultiSelect = value == SelectionMode.MultiSimple || value == SelectionMode.MultiExtended;
        }
    }

    public class GridGroupOptionsStyleInfo
    {
        private readonly DataGridView _view;
        internal GridGroupOptionsStyleInfo(DataGridView view) => _view = view;

        public bool ShowColumnHeaders
        {
            get => _view.ColumnHeadersVisible;
            set => _view.ColumnHeadersVisible = value;
        }
    }

    /// <summary>The records as the grid shows them (the data source's filter applied).</summary>
    public class GridTable
    {
        private readonly DataGridView _view;
        internal GridTable(DataGridView view) => _view = view;

        public Record CurrentRecord => _view.SelectedRows.Count > 0 ? new Record(_view.SelectedRows[0]) : null;

        public IEnumerable<Record> FilteredRecords => _view.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => new Record(r));
    }

    public class Record
    {
        private readonly DataGridViewRow _row;
        internal Record(DataGridViewRow row) => _row = row;

        /// <summary>The record's value by field name, hidden fields included.</summary>
        public object GetValue(string fieldName) => ((DataRowView)_row.DataBoundItem)[fieldName];
    }

    public class GridColumnDescriptorCollection
    {
        private readonly DataGridView _view;
        internal GridColumnDescriptorCollection(DataGridView view) => _view = view;
        public GridColumnDescriptor this[string name] => new GridColumnDescriptor(_view.Columns[name]);
    }

    public class GridColumnDescriptor
    {
        internal GridColumnDescriptor(DataGridViewColumn column) => Appearance = new GridAppearance(column?.DefaultCellStyle);
        public GridAppearance Appearance { get; }
    }

    public class GridAppearance
    {
        public GridAppearance(DataGridViewCellStyle style = null) => AnyRecordFieldCell = new GridStyleInfo(style);

        /// <summary>
        /// The header style is tied to no grid column, so its Format and Interior change nothing
        /// here. Syncfusion applies them to the column headers.
        /// </summary>
        public GridStyleInfo ColumnHeaderCell { get; } = new GridStyleInfo();
        public GridStyleInfo AnyRecordFieldCell { get; }
    }

    /// <summary>A cell style; Format is the format string of the record cells it belongs to.</summary>
    public class GridStyleInfo
    {
        private readonly DataGridViewCellStyle _style;
        public GridStyleInfo(DataGridViewCellStyle style = null) => _style = style;

        /// <summary>
        /// Interior is only stored. No cell is painted with its colour in this stub.
        /// </summary>
        public Syncfusion.Drawing.BrushInfo Interior { get; set; }

        public string Format
        {
            get => _style?.Format;
            set { if (_style != null) _style.Format = value; }
        }
    }
}
