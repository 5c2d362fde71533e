/*
 * Draws the rows of a DataTable's DefaultView as an owner-painted grid with a caption bar, a
 * column header band and a vertical scroll bar that appears only when rows overflow, and lets the
 * user select a row and a column range, resize and sort columns, and edit one cell at a time.
 * OnPaint renders caption, header, grid lines, cells and border into an offscreen bitmap that
 * OnSizeChanged creates, then copies it to the screen. Every row index here is a position in the
 * view, not in DataTable.Rows. The scroll bar, the wheel and SelectRow all move the view through
 * the clamped m_FirstVisibleItem property. A double-click hands the cell to an ICellEditor, whose
 * Close calls back OnCloseCellEditor to convert and store the value, raise CheckEditValue and
 * SetValue, and record the cell's first old value.
 */
namespace Editor.Windows.Forms
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Windows.Forms;

    /// <summary>
    /// The layout is vertical bands: the caption runs from y 0 to CaptionHeight, the header comes
    /// next, and rows fill the rest. Column x positions are running sums of ColumnWidth, so every
    /// hit test and every rectangle below depends on those three heights and that array.
    /// </summary>
    public class BaseGrid : UserControl
    {
        /// <summary>
        /// OnEndEdit fills this with the view row, the column and the raw value the editor
        /// returned, not the value after type conversion.
        /// </summary>
        public class SetValueArgs : EventArgs
        {
            public int iItem;
            public int iSubItem;
            public object value;
        }

        /// <summary>
        /// A false return rejects the edit and leaves the cell untouched. With no handler attached
        /// every changed value is accepted. With several handlers, only the last one's return value
        /// counts, because a multicast delegate returns the result of its last call.
        /// </summary>
        public delegate bool CheckValueHandler(BaseGrid sender, object val);
        public delegate void SetValueHandler(BaseGrid sender, SetValueArgs e);

        /// <summary>
        /// Holds the column and direction of the last header-click sort. The default is column 0
        /// with bSortAscending false, so the first click on column 0 toggles to ascending, the same
        /// result as a first click on any other column.
        /// </summary>
        private struct SortParam
        {
            public int nSortCol;
            public bool bSortAscending;
        }

        /// <summary>
        /// Holds selection and scroll state behind the public properties.
        /// </summary>
        class Private
        {
            /// <summary>
            /// Index in the view of the top drawn row. It is only written through the
            /// m_FirstVisibleItem clamp.
            /// </summary>
            public int firstVisibleItem = 0;

            public Color selectedItemColor = SystemColors.Highlight;
            public Color selectedSubItemColor = SystemColors.Highlight;
            public Color selectedTextColor = SystemColors.HighlightText;

            /// <summary>
            /// -1 means no row is selected.
            /// </summary>
            public int selectedItemIndex = -1;
            /// <summary>
            /// Slot [0] is the anchor column set on mouse down and slot [1] is the column under the
            /// pointer while the left button is held. DrawContent marks a cell when its column lies
            /// from [0] to [1] inclusive.
            /// </summary>
            public int[] selectedSubItemIndexes = new int[2];
        }


        /// <summary>
        /// The offscreen buffer and cached brushes. m_image and g are rebuilt on every non-empty
        /// resize. m_imageBack is the parent snapshot used in transparent mode, captured once when
        /// it is first needed.
        /// </summary>
        class PaintObjects
        {
            /// <summary>
            /// Opaque painting draws into this bitmap through g. Without a prior OnSizeChanged both
            /// are still null.
            /// </summary>
            public Bitmap m_image = null;
            public Bitmap m_imageBack = null;
            public Graphics g;

            public Brush HeaderBrush = new SolidBrush(SystemColors.Control);
            public Pen GridPen = new Pen(SystemColors.Control, 1f);
            public Brush SelectedItemBrush = new SolidBrush(SystemColors.Highlight);
            public Brush SelectedSubItemBrush = new SolidBrush(SystemColors.Highlight);
            public Brush SelectedTextBrush = new SolidBrush(SystemColors.HighlightText);
        }

        /// <summary>
        /// State for column resizing. bIsOverTrack is set while the pointer is within 2 px of a
        /// column's right edge, bTrackDrag is set by a left press made there, ColumnForDrag is the
        /// column whose right edge is being dragged, and pointPosX is the x of the previous drag
        /// step, with -1 meaning no step has been taken yet.
        /// </summary>
        class MouseTemp
        {
            public bool bIsOverTrack = false;
            public bool bTrackDrag = false;
            public int ColumnForDrag = -1;
            public int pointPosX = -1;
        }

        private Private m_Private = new Private();
        private PaintObjects m_PaintObjects = new PaintObjects();
        private VScrollBar m_VScrollBar;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Heights are in pixels. ItemHeight must not be zero, because MaxVisibleItems divides by
        /// it.
        /// </summary>
        private int m_ItemHeight = 18;
        private int m_CaptionHeight = 18;
        private int m_HeaderHeight = 18;

        private Font m_CaptionFont = null;
        private string m_Caption = null;

        private Color m_CaptionColor = SystemColors.ActiveCaption;
        private Color m_backgroundColor = SystemColors.Window;
        private Color m_CaptionFontColor = SystemColors.ActiveCaptionText;
        private Color m_HeaderColor = SystemColors.Control;
        private Color m_GridColor = SystemColors.Control;

        private bool m_TestMode = false;

        int m_DefaultColumnWidth = 75;
        /// <summary>
        /// Starts with one entry. The DataTable setter only grows this array when it is shorter
        /// than the column count, so widths set earlier survive a change of table.
        /// </summary>
        int[] m_ColumnWidth = new int[]{75};

        /// <summary>
        /// format and di are reused by every DrawContent call, and their fields are overwritten for
        /// each cell.
        /// </summary>
        StringFormat format = new StringFormat();
        DrawItemArgs di = new DrawItemArgs();
        MouseTemp m_MouseTemp = new MouseTemp();

        /// <summary>
        /// Display, selection and editing all work on DefaultView, so RowFilter and Sort change
        /// which row a given index refers to.
        /// </summary>
        DataTable m_DataTable;
        SolidBrush m_brushText;
        SortParam m_SortParam;

        /// <summary>
        /// Stays null until BeginEdit creates an EditBoxCellEditor, unless a caller assigns
        /// CellEditor first.
        /// </summary>
        private ICellEditor m_ICellEditor;

        [Category("GridEvents")]
        public event System.EventHandler SelectionChanged;

        /// <summary>
        /// Raised from OnCloseCellEditor, and only when the edited text differs from the cell or
        /// the cell held null.
        /// </summary>
        [Category("GridEvents"),
            Description("Вызывается при завершении редактирования значения. Если возвращает true, то значение принимается, иначе редактирование отменяется")]
        public event CheckValueHandler CheckEditValue;

        /// <summary>
        /// Raised by OnEndEdit after the row has been written, or after a failed conversion that
        /// was swallowed.
        /// </summary>
        [Category("GridEvents")]
        public event SetValueHandler SetValue;

        /// <summary>
        /// Keys are Point(viewRow, column). Each key keeps the value the cell had before its first
        /// accepted edit, because later edits do not overwrite it. Clear empties the table.
        /// </summary>
        protected Hashtable m_ItemsOldValue = new Hashtable(1);


        /// <summary>
        /// m_brushText paints unselected cell text. The handler swaps in a new brush whenever
        /// ForeColor changes.
        /// </summary>
        public BaseGrid()
        {
            InitializeComponent();
            m_brushText = new SolidBrush(this.ForeColor);
            this.ForeColorChanged += new EventHandler(OnForeColorChanged);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The scroll bar stays hidden until UpdateScroll finds more rows than fit. Its
        /// ValueChanged drives OnScroll. With LargeChange 1 the largest value a user can reach
        /// equals Maximum, which UpdateScroll relies on.
        /// </summary>
        private void InitializeComponent()
        {
            m_VScrollBar = new System.Windows.Forms.VScrollBar();
            this.SuspendLayout();
            // 
            // m_VScrollBar
            // 
            m_VScrollBar.Dock = System.Windows.Forms.DockStyle.Right;
            m_VScrollBar.LargeChange = 1;
            m_VScrollBar.Location = new System.Drawing.Point(255, 0);
            m_VScrollBar.Name = "m_VScrollBar";
            m_VScrollBar.Size = new System.Drawing.Size(17, 264);
            m_VScrollBar.TabIndex = 0;
            m_VScrollBar.Visible = false;
            m_VScrollBar.ValueChanged += new System.EventHandler(this.OnScroll);
            // 
            // BaseGrid
            // 
            this.Controls.Add(m_VScrollBar);
            this.Name = "BaseGrid";
            this.Size = new System.Drawing.Size(272, 264);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Changing any of the three heights invalidates the control but does not call
        /// UpdateScroll, so the scroll range is only recomputed at the next resize, filter, sort,
        /// table change or wheel step.
        /// </summary>
        [Category("Appearance"), DefaultValue(18)]
        public int ItemHeight
        {
            get { return m_ItemHeight; }
            set
            {
                m_ItemHeight = value;
                Invalidate();
            }
        }

        [Category("Appearance"), DefaultValue(18)]
        public int CaptionHeight
        {
            get { return m_CaptionHeight; }
            set
            {
                m_CaptionHeight = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Falls back to the control's Font while no caption font is set.
        /// </summary>
        [Category("Appearance")]
        public Font CaptionFont
        {
            get { return m_CaptionFont != null ? m_CaptionFont : this.Font; }
            set
            {
                m_CaptionFont = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The DataTable setter overwrites this with the table's TableName.
        /// </summary>
        [Category("Appearance")]
        public string Caption
        {
            get { return m_Caption; }
            set
            {
                m_Caption = value;
                Invalidate();
            }
        }

        [Category("Appearance"), DefaultValue(18)]
        public int HeaderHeight
        {
            get { return m_HeaderHeight; }
            set
            {
                m_HeaderHeight = value;
                Invalidate();
            }
        }

        [Category("Appearance"), DefaultValue(typeof(Color), "ActiveCaption")]
        public Color CaptionColor
        {
            get { return m_CaptionColor; }
            set
            {
                m_CaptionColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Hides the inherited BackColor and always reports Control. The fill colour actually
        /// painted is BackgroundColor.
        /// </summary>
        [Browsable(false)]
        public new Color BackColor
        {
            get { return SystemColors.Control; }
        }

        [Category("Appearance"), DefaultValue(typeof(Color), "Window")]
        public Color BackgroundColor
        {
            get { return m_backgroundColor; }
            set
            {
                m_backgroundColor = value;
                Invalidate();
            }
        }

        [Category("Appearance"), DefaultValue("System.Drawing.SystemColors.ActiveCaptionText")]
        public Color CaptionFontColor
        {
            get { return m_CaptionFontColor; }
            set
            {
                m_CaptionFontColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The setter rebuilds the cached header brush, because DrawHeader reads the brush, not the
        /// colour.
        /// </summary>
        [Category("Appearance"), DefaultValue(typeof(Color), "Control")]
        public Color HeaderColor
        {
            get { return m_HeaderColor; }
            set
            {
                m_HeaderColor = value;
                m_PaintObjects.HeaderBrush = new SolidBrush(m_HeaderColor);
                Invalidate();
            }
        }

        /// <summary>
        /// The setter rebuilds the cached pen that DrawGridLines uses.
        /// </summary>
        [Category("Appearance"), DefaultValue(typeof(Color), "Control")]
        public Color GridColor
        {
            get { return m_GridColor; }
            set
            {
                m_GridColor = value;
                m_PaintObjects.GridPen = new Pen(m_GridColor, 1);
                Invalidate();
            }
        }

        /// <summary>
        /// Fills the cells of the selected row that lie outside the marked column range.
        /// </summary>
        [Category("Appearance")]
        public Color SelectedItemColor
        {
            get { return m_Private.selectedItemColor; }
            set
            {
                m_Private.selectedItemColor = value;
                m_PaintObjects.SelectedItemBrush = new SolidBrush(m_Private.selectedItemColor);
                Invalidate();
            }
        }

        /// <summary>
        /// Fills the marked cells of the selected row. Both editors swap this colour for their
        /// control's back colour while open and restore it on Close.
        /// </summary>
        [Category("Appearance")]
        public Color SelectedSubItemColor
        {
            get { return m_Private.selectedSubItemColor; }
            set
            {
                m_Private.selectedSubItemColor = value;
                m_PaintObjects.SelectedSubItemBrush = new SolidBrush(m_Private.selectedSubItemColor);
                Invalidate();
            }
        }

        /// <summary>
        /// Used for the text of every cell in the selected row.
        /// </summary>
        [Category("Appearance")]
        public Color SelectedTextColor
        {
            get { return m_Private.selectedTextColor; }
            set
            {
                m_Private.selectedTextColor = value;
                m_PaintObjects.SelectedTextBrush = new SolidBrush(m_Private.selectedTextColor);
                Invalidate();
            }
        }

        /// <summary>
        /// True only while BackgroundColor is Color.Transparent. Assigning false changes nothing,
        /// so leaving transparent mode needs BackgroundColor to be set directly.
        /// </summary>
        [Browsable(false)]
        public bool Transparent
        {
            get { return BackgroundColor == Color.Transparent; }
            set
            {
                if (value)
                {
                    BackgroundColor = Color.Transparent;
                }
            }
        }

        /// <summary>
        /// Integer division drops a partly visible row. With Height 264 and the default heights,
        /// (264 - 18 - 18) / 18 = 228 / 18 = 12.
        /// </summary>
        protected int MaxVisibleItems
        {
            get { return (this.Height - HeaderHeight - CaptionHeight) / ItemHeight; }
        }

        /// <summary>
        /// Clamps the top row so the last page is never scrolled past. With 20 rows and 12 visible:
        /// 5 stays 5, because 5 + 12 &lt; 21, and 15 becomes 20 - 12 = 8. With 5 rows and 12
        /// visible, 3 gives 5 - 12 = -7, which the final check raises to 0.
        /// </summary>
        protected int m_FirstVisibleItem
        {
            set
            {
                if (value > 0)
                {
                    if (value + MaxVisibleItems < DataTable.DefaultView.Count + 1)
                    {
                        m_Private.firstVisibleItem = value;
                    }
                    else
                    {
                        m_Private.firstVisibleItem = DataTable.DefaultView.Count - MaxVisibleItems;
                    }
                }
                else
                {
                    m_Private.firstVisibleItem = 0;
                }

                if (m_Private.firstVisibleItem < 0)
                {
                    m_Private.firstVisibleItem = 0;
                }
            }
            get { return m_Private.firstVisibleItem; }
        }

        /// <summary>
        /// The filter is applied before UpdateScroll so the new row count sets the scroll range.
        /// Setting the scroll bar to 0 raises OnScroll only if it was elsewhere. SelectedItemIndex
        /// is left as is and now names whatever row sits at that index in the filtered view.
        /// </summary>
        public void SetFilter(string filter)
        {
            DataTable.DefaultView.RowFilter = filter;
            m_FirstVisibleItem = 0;
            m_VScrollBar.Value = 0;
            UpdateScroll();
            Invalidate();
        }

        /// <summary>
        /// Same sequence as SetFilter: sort, jump to the top, resize the scroll range, repaint.
        /// </summary>
        public void SetSort(string sort)
        {
            DataTable.DefaultView.Sort = sort;
            m_FirstVisibleItem = 0;
            m_VScrollBar.Value = 0;
            UpdateScroll();
            Invalidate();
        }

        [Browsable(false)]
        public int SelectedItemIndex
        {
            get
            {
                return m_Private.selectedItemIndex;
            }

            // Accepts -1 or a valid view index and silently ignores anything else.
            // OnSelectionChanged runs only on a real change. No repaint happens here, so callers
            // invalidate.
            set
            {
                if (value >= 0 && value < DataTable.DefaultView.Count ||
                    -1 == value)
                {
                    int nOldSelection = m_Private.selectedItemIndex;

                    m_Private.selectedItemIndex = value;

                    if (value != nOldSelection)
                    {
                        OnSelectionChanged();
                    }
                }

            }

        }

        /// <summary>
        /// Maps the selected view index to its DataRow, or null when there is no table or no valid
        /// selection.
        /// </summary>
        [Browsable(false)]
        public DataRow SelectedItem
        {
            get
            {
                if (DataTable != null && m_Private.selectedItemIndex >= 0 && m_Private.selectedItemIndex < DataTable.DefaultView.Count)
                {
                    return DataTable.DefaultView[m_Private.selectedItemIndex].Row;
                }
                return null;
            }
        }


        [Browsable(false)]
        public int SelectedSubItemIndex
        {
            get
            {
                return SelectedSubItemIndexes[0];
            }
            // Writes only slot [0], so the end of the marked range in slot [1] keeps its old
            // value.
            set
            {
                SelectedSubItemIndexes[0] = value;
            }
        }


        /// <summary>
        /// Returns the live array, so writing into it changes the marked range without raising
        /// SelectionChanged or repainting.
        /// </summary>
        [Browsable(false)]
        public int[] SelectedSubItemIndexes
        {
            get
            {
                return m_Private.selectedSubItemIndexes;
            }
        }

        [DefaultValue(75), Category("Appearance")]
        public int DefaultColumnWidth
        {
            get { return m_DefaultColumnWidth; }
            // Existing column widths are reset only in the designer. At run time the new default
            // affects only columns added by a later DataTable assignment.
            set
            {
                m_DefaultColumnWidth = value;
                if (DesignMode)
                {
                    if (null != DataTable)
                    {
                        for (int i = 0; i < m_DataTable.Columns.Count; i++)
                        {
                            m_ColumnWidth[i] = DefaultColumnWidth;
                        }
                    }
                }

                Invalidate();
            }
        }

        [DefaultValue(false),
            Category("Test"),
            Description("Set(unset) simple table to test appearance")]
        public bool TestMode
        {
            get
            {
                return m_TestMode;
            }
            // Outside the designer the value is forced to false and the table is left alone. In
            // the designer, true builds a 3-column, 10-row string table and assigns it through
            // DataTable, which sizes the widths and sets the caption and scroll. False nulls
            // m_DataTable directly, so caption and scroll are not updated.
            set
            {
                if (DesignMode)
                {
                    m_TestMode = value;
                }
                else
                {
                    m_TestMode = false;
                    return;
                }


                DataTable testTable = null;

                if (m_TestMode)
                {
                    testTable = new DataTable("TestTable");

                    DataColumn column;

                    // Добавляем три колонки
                    for (int i = 0; i < 3; i++)
                    {
                        column = new DataColumn();
                        column.DataType = System.Type.GetType("System.String");
                        column.ColumnName = "column" + i.ToString();
                        column.ReadOnly = false;
                        column.Unique = false;
                        testTable.Columns.Add(column);
                    }

                    DataRow row;

                    for (int i = 0; i < 10; i++)
                    {
                        row = testTable.NewRow();
                        row[0] = string.Format("row{0}", i);
                        row[1] = string.Format("sub{0}1", i);
                        row[2] = string.Format("sub{0}2", i);
                        testTable.Rows.Add(row);
                    }
                    DataTable = testTable;
                }

                m_DataTable = testTable;
                Invalidate();
            }
        }

        [Category("Data")]
        public DataTable DataTable
        {
            get
            {
                return m_DataTable;
            }
            // When the width array is too short it is rebuilt with the default width and the old
            // widths are copied over it. With widths {120}, a default of 75 and 3 columns the
            // result is {120, 75, 75}; a longer array is kept as it is. Assigning null leaves
            // widths and caption alone, and UpdateScroll then hides the scroll bar. The selection
            // is not reset in either case.
            set
            {
                m_DataTable = value;

                if (null != m_DataTable)
                {
                    if (null == ColumnWidth)
                    {
                        ColumnWidth = new int[m_DataTable.Columns.Count];

                        for (int i = 0; i < m_DataTable.Columns.Count; i++)
                        {
                            ColumnWidth[i] = DefaultColumnWidth;
                        }
                    }

                    if (ColumnWidth.Length < m_DataTable.Columns.Count)
                    {
                        int[] array = new int[m_DataTable.Columns.Count];

                        for (int i = 0; i < m_DataTable.Columns.Count; i++)
                        {
                            array[i] = DefaultColumnWidth;
                        }

                        for (int i = 0; i < ColumnWidth.Length; i++)
                        {
                            array[i] = ColumnWidth[i];
                        }

                        ColumnWidth = array;
                    }

                    Caption = m_DataTable.TableName;
                }
                Invalidate();

                UpdateScroll();
            }
        }

        [Category("Appearance")]
        public int[] ColumnWidth
        {
            get { return m_ColumnWidth; }
            // A null value is ignored. The array is stored, not copied, and drawing indexes it
            // once per column, so it needs at least Columns.Count entries.
            set
            {
                if (null != value)
                {
                    m_ColumnWidth = value;
                    Invalidate();
                }

            }
        }


        /// <summary>
        /// Draws a horizontal line under each filled visible row, then vertical lines at each
        /// column's running right edge. When rows overflow, the vertical lines are one row longer
        /// so they reach into the partly shown bottom row: with 20 rows and 12 visible they span 13
        /// * 18 = 234 px.
        /// </summary>
        protected virtual void DrawGridLines(Graphics g)
        {
            if (DataTable == null)
                return;

            int curY = CaptionHeight + HeaderHeight;

            int maxItems = MaxVisibleItems;

            if (DataTable.DefaultView.Count < MaxVisibleItems)
            {
                maxItems = DataTable.DefaultView.Count;
            }

            for (int i = 0; i < maxItems; i++)
            {
                curY += ItemHeight;
                g.DrawLine(m_PaintObjects.GridPen, 0, curY, this.Width, curY);
            }

            int lineHeight = maxItems * ItemHeight;

            int nIsScrollable = DataTable.DefaultView.Count - MaxVisibleItems;

            if (nIsScrollable > 0)
            {
                lineHeight += ItemHeight;
            }

            int curX = 0;

            for (int i = 0; i < DataTable.Columns.Count; i++)
            {
                curX += ColumnWidth[i];
                g.DrawLine(m_PaintObjects.GridPen,
                    curX, CaptionHeight + HeaderHeight,
                    curX, (CaptionHeight + HeaderHeight) + lineHeight);
            }
        }

        /// <summary>
        /// Paints the caption band, then draws the caption text bottom-aligned, ellipsis-trimmed
        /// and 3 px in from the left. Both brushes are created and disposed on every paint.
        /// </summary>
        protected virtual void DrawCaption(Graphics g)
        {
            using (SolidBrush brush = new SolidBrush(CaptionColor))
            {
                using (SolidBrush captionFontBrush = new SolidBrush(CaptionFontColor))
                {

                    Rectangle captionRect = GetCaptionRect();

                    g.FillRectangle(brush, captionRect);

                    StringFormat format = new StringFormat();
                    format.Trimming = StringTrimming.EllipsisCharacter;
                    format.LineAlignment = StringAlignment.Far;
                    captionRect.Offset(3, 0);

                    g.DrawString(Caption, CaptionFont, captionFontBrush, captionRect, format);

                }
            }

        }

        /// <summary>
        /// A zero HeaderHeight skips the band entirely. Column captions and separators are drawn
        /// only at run time, so the designer shows an empty header bar. Each separator sits at the
        /// column's running right edge and stops 2 px above the header's bottom.
        /// </summary>
        protected virtual void DrawHeader(Graphics g)
        {
            if (HeaderHeight == 0)
                return;

            Rectangle headerRect = GetHeaderRect();

            g.FillRectangle(m_PaintObjects.HeaderBrush, headerRect);
            ControlPaint.DrawBorder3D(g, headerRect);

            if (DataTable == null || DataTable.Columns == null)
                return;

            int x = 0;
            int y = CaptionHeight + 2;
            int marginX = 2;
            if (!DesignMode)
            {
                for (int i = 0; i < DataTable.Columns.Count; i++)
                {
                    DataColumn column = DataTable.Columns[i];

                    StringFormat format = new StringFormat();
                    format.Trimming = StringTrimming.EllipsisCharacter;
                    RectangleF rectangle = new RectangleF(new PointF(x + marginX, y),
                                    new SizeF(ColumnWidth[i] - marginX, HeaderHeight - 3));

                    g.DrawString(column.Caption,
                                    Font,
                                    SystemBrushes.ControlText,
                                    rectangle,
                                    format);

                    x += ColumnWidth[i];
                    g.DrawLine(SystemPens.ControlDark, x, CaptionHeight, x, CaptionHeight + HeaderHeight - 2);
                }
            }
        }

        protected virtual void DrawBorder(Graphics g)
        {
            g.DrawRectangle(SystemPens.Control, ClientRectangle);
        }

        /// <summary>
        /// Loops over columns, then over a full page of rows. Rows past the end of the view are
        /// still visited, and DrawItem draws no text for them. With SelectedSubItemIndexes {1, 2},
        /// columns 1 and 2 of the selected row get SelectedSubItem added to their state, and the
        /// other columns get only SelectedItem.
        /// </summary>
        protected virtual void DrawContent(Graphics g)
        {
            if (DataTable == null)
                return;


            format.Trimming = StringTrimming.EllipsisCharacter;
            format.FormatFlags = StringFormatFlags.NoWrap;
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Near;

            di.graphics = g;
            di.format = format;

            for (int subItem = 0; subItem < DataTable.Columns.Count; subItem++)
            {

                for (int item = m_FirstVisibleItem; item < m_FirstVisibleItem + MaxVisibleItems; item++)
                {

                    if (item == SelectedItemIndex)
                    {
                        di.state = DrawItemArgs.State.SelectedItem;
                        if (subItem >= SelectedSubItemIndexes[0] && subItem <= SelectedSubItemIndexes[1])
                        {
                            di.state |= DrawItemArgs.State.SelectedSubItem;
                        }
                    }
                    else
                    {
                        di.state = DrawItemArgs.State.Normal;
                    }

                    di.iItem = item;
                    di.iSubItem = subItem;
                    di.rect = GetSubItemRect(item, subItem);

                    DrawItem(di);
                }

            }
        }

        /// <summary>
        /// Cells of the selected row are filled with one of two brushes and use the selected text
        /// colour. The text rectangle is then moved 2 px right and narrowed by 4 px, leaving a 2 px
        /// margin on each side.
        /// </summary>
        protected virtual void DrawItem(DrawItemArgs di)
        {
            object val = null;

            // avoid displaying empty area
            if (di.iItem < DataTable.DefaultView.Count)
            {
                val = DataTable.DefaultView[di.iItem][di.iSubItem];
            }

            Brush brush = m_brushText;

            if ((di.state & DrawItemArgs.State.SelectedItem) == DrawItemArgs.State.SelectedItem)
            {
                if ((di.state & DrawItemArgs.State.SelectedSubItem) == DrawItemArgs.State.SelectedSubItem)
                {
                    di.graphics.FillRectangle(m_PaintObjects.SelectedSubItemBrush, di.rect);
                }
                else
                {
                    di.graphics.FillRectangle(m_PaintObjects.SelectedItemBrush, di.rect);
                }
                brush = m_PaintObjects.SelectedTextBrush;
            }

            int marginX = 2;
            di.rect.Offset(marginX, 0);
            di.rect.Width -= (marginX * 2);
            if (null != val)
            {
                di.graphics.DrawString(val.ToString(), Font, brush, di.rect, di.format);
            }
        }

        void OnForeColorChanged(object sender, EventArgs args)
        {
            m_brushText = new SolidBrush(this.ForeColor);
        }

        /// <summary>
        /// Captures what the parent shows behind the grid for transparent painting. The grid is
        /// hidden first so the parent repaints and exposes its own pixels there. Those pixels are
        /// copied from the parent's device context at the grid's Location into a bitmap of the
        /// grid's size, and the grid is shown again. OnPaint calls this only while m_imageBack is
        /// null, so later changes in the parent are not picked up.
        /// </summary>
        void RepaintBackground()
        {
            if (null == Parent)
            {
                return; // ничего перерисовывать не надо. Родителя нету...
            }

            Hide();

            // говорим родителю-контэйнеру, что ему надо бы
            // перерисовать то место, где находится грид. 

            Parent.Invalidate(Parent.RectangleToClient(this.RectangleToScreen(ClientRectangle)), false);

            // итак, наш контэйнер там перерисуется или нет - хз
            // заставляем его...
            Parent.Update();

            // Теперь - собственно, копирование нужного куска 
            // обратно во временный рисовальный буфер

            // создаем графический объектец - грубо говоря, например, 
            // холст с возможностами рисования на нем. 
            // но это еще не изображение - просто возможносты ))...
            Graphics g = Graphics.FromHwnd(Parent.Handle);

            // Получаем дескриптор области экрана, на которую выводятся графические данные
            IntPtr g_hdc = g.GetHdc();

            // A memory device context with a bitmap of the grid's size selected into it, as the
            // target of the copy below.
            IntPtr handle = GDI.CreateCompatibleDC(g_hdc);
            IntPtr temp_bitmap = GDI.CreateCompatibleBitmap(g_hdc, Width, Height);
            IntPtr oldbitmap = GDI.SelectObject(handle, temp_bitmap);

            // копируем на нее картинку...
            GDI.BitBlt(
                handle, 0, 0, Width, Height,
                g_hdc,
                Location.X, Location.Y,
                GDI.dwRop.SRCCOPY);

            // Selecting the previous bitmap back detaches the captured bitmap from the memory
            // context and returns its handle for conversion.
            temp_bitmap = GDI.SelectObject(handle, oldbitmap);
            g.ReleaseHdc(g_hdc);

            m_PaintObjects.m_imageBack = Image.FromHbitmap(temp_bitmap);

            Show();
        }


        /// <summary>
        /// Transparent mode copies the background snapshot into a new bitmap on every paint, draws
        /// onto it and disposes both afterwards. Opaque mode reuses the buffer and Graphics from
        /// OnSizeChanged after clearing them to BackgroundColor. The drawing order matters: cells
        /// are filled after the grid lines but inside 1 px insets so the lines remain, and the
        /// border is drawn last, on top.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = null;
            Bitmap image = m_PaintObjects.m_image;

            if (Transparent)
            {
                if (null == m_PaintObjects.m_imageBack)
                {
                    RepaintBackground();
                }
                image = new Bitmap(m_PaintObjects.m_imageBack);
                g = Graphics.FromImage(image);
                
            }
            else
            {
                g = m_PaintObjects.g;
                g.Clear(BackgroundColor);
            }

            DrawCaption(g);
            DrawHeader(g);
            DrawGridLines(g);
            DrawContent(g);
            DrawBorder(g);

            e.Graphics.DrawImageUnscaled(image, 0, 0);
            if (image != m_PaintObjects.m_image)
            {
                g.Dispose();
                image.Dispose();
            }
        }

        /// <summary>
        /// Left empty because OnPaint covers the whole surface from its buffer. A default erase
        /// would paint BackColor first and cause flicker.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
        }

        /// <summary>
        /// Taking focus first takes it away from an open edit box, whose LostFocus handler closes
        /// and commits it. With an empty view no selection or drag starts. Example: e.Y 80 with
        /// caption and header of 18 gives clientY 44, 44 / 18 = 2, plus top row 3 selects view row
        /// 5. A row past the end is rejected by the SelectedItemIndex setter. Both range slots are
        /// set to the clicked column even when the row is unchanged.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            this.Focus();
            if (null == DataTable || DataTable.DefaultView.Count <= 0)
            {
                return;
            }

            if (PointInCaption(e.X, e.Y))
                OnClickCaption(e);

            // A header click sorts only when the pointer is not on a resize edge, so pressing on
            // an edge starts a resize instead.
            if (PointInHeader(e.X, e.Y))
                if (!m_MouseTemp.bIsOverTrack)
                    OnClickHeader(e);

            int clientY = e.Y - (CaptionHeight + HeaderHeight);

            if (clientY > 0)
            {
                int lastSelection = SelectedItemIndex;

                int curSelection = (clientY / ItemHeight) + m_FirstVisibleItem;

                SelectedSubItemIndexes[0] = ColumnIndexFromPoint(e.X, e.Y);
                SelectedSubItemIndexes[1] = SelectedSubItemIndexes[0];

                if (curSelection != lastSelection)
                {
                    SelectedItemIndex = curSelection;
                }
            }
            // bIsOverTrack was set by the previous OnMouseMove, so a left press on an edge arms
            // the column drag.
            if (e.Button == MouseButtons.Left)
            {
                if (m_MouseTemp.bIsOverTrack)
                {
                    m_MouseTemp.bTrackDrag = true;
                }
            }
            Invalidate();
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Hover over the header or rows: the first non-zero-width column whose running right edge
        /// is within 2 px of the pointer becomes the resize target, the cursor changes and the
        /// handler returns at once.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (DataTable == null ||
                DataTable.Columns.Count == 0)
            {
                return;
            }

            if (PointInHeader(e.X, e.Y) || PointInClient(e.X, e.Y))
            {
                int x = 0;
                m_MouseTemp.bIsOverTrack = false;
                for (int i = 0; i < DataTable.Columns.Count; i++)
                {
                    int width = ColumnWidth[i];

                    if (width != 0)
                    {
                        x += width;
                        if (Math.Abs(e.X - x) <= 2)
                        {
                            m_MouseTemp.bIsOverTrack = true;
                            m_MouseTemp.ColumnForDrag = i;
                            Cursor = Cursors.SizeWE;
                            return;
                        }
                    }
                }
            }
            // Drag step: the first step only records x, and later steps add the movement to the
            // column width with a floor of 10 px. Example: width 75, previous x 100, pointer at
            // 112 gives 87; a move far to the left gives 10.
            if (m_MouseTemp.bTrackDrag && e.Button == MouseButtons.Left
                && m_MouseTemp.ColumnForDrag < DataTable.Columns.Count)
            {
                if (m_MouseTemp.pointPosX == -1)
                {
                    m_MouseTemp.pointPosX = e.X;
                }

                int nDelta = e.X - m_MouseTemp.pointPosX;

                int width = ColumnWidth[m_MouseTemp.ColumnForDrag] + nDelta;
                if (width < 10)
                {
                    width = 10;
                }
                ColumnWidth[m_MouseTemp.ColumnForDrag] = width;

                m_MouseTemp.pointPosX = e.X;
                Invalidate();
                return;
            }

            // Resetting the previous x here means the next drag measures from its own first step.
            m_MouseTemp.pointPosX = -1;

            // Moving without the left button ends any drag. Moving with it outside a drag extends
            // the marked column range to the column under the pointer, or -1 past the last column.
            if (e.Button != MouseButtons.Left)
            {
                m_MouseTemp.bTrackDrag = false;
            }
            else if (e.Button == MouseButtons.Left)
            {
                SelectedSubItemIndexes[1] = ColumnIndexFromPoint(e.X, e.Y);
                Invalidate();
            }

            if (!m_MouseTemp.bIsOverTrack)
            {
                Cursor = Cursors.Default;
            }

            base.OnMouseMove(e);
        }

        /// <summary>
        /// On a resize edge, the column is fitted to its widest text over all table rows, including
        /// rows the filter hides, plus 6 px, measured with the offscreen bitmap's Graphics.
        /// Elsewhere in the rows area it edits the cell that the preceding mouse down selected.
        /// </summary>
        protected override void OnDoubleClick(EventArgs e)
        {
            Point CurPos = this.PointToClient(Cursor.Position);

            if (m_MouseTemp.bIsOverTrack)
            {
                Graphics tempGraphicsObject = Graphics.FromImage(m_PaintObjects.m_image);
                int nColumnContentMaxWidth = 0;
                int nColumnContentWidth;

                foreach (DataRow row in DataTable.Rows)
                {
                    nColumnContentWidth = (int)tempGraphicsObject.MeasureString(row[m_MouseTemp.ColumnForDrag].ToString(), Font).Width;
                    if (nColumnContentWidth > nColumnContentMaxWidth)
                        nColumnContentMaxWidth = nColumnContentWidth;
                }
                ColumnWidth[m_MouseTemp.ColumnForDrag] = nColumnContentMaxWidth + 6;
                Invalidate();
            }
            else if (PointInClient(CurPos.X, CurPos.Y))
            {
                BeginEdit(SelectedItemIndex, SelectedSubItemIndex);
            }
            base.OnDoubleClick(e);
        }


        /// <summary>
        /// Hook for subclasses. OnMouseDown calls it for any press in the caption band.
        /// </summary>
        protected virtual void OnClickCaption(MouseEventArgs e)
        {

        }

        /// <summary>
        /// A repeated click on the sort column flips the direction and a click on another column
        /// sorts it ascending. The sort string is the column name plus ASC or DESC. Unlike SetSort,
        /// the scroll position and selected index are kept, so the selection now names whatever row
        /// sorts into that position.
        /// </summary>
        protected virtual void OnClickHeader(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                int columnIndex = ColumnIndexFromPoint(e.X, e.Y);

                if (columnIndex == -1)
                    return;

                if (columnIndex == m_SortParam.nSortCol)
                {
                    m_SortParam.bSortAscending = !m_SortParam.bSortAscending;
                }
                else
                {
                    m_SortParam.bSortAscending = true;
                }

                m_SortParam.nSortCol = columnIndex;
                string sortString = DataTable.Columns[columnIndex].ColumnName;

                if (m_SortParam.bSortAscending)
                {
                    sortString += " ASC";
                }
                else
                {
                    sortString += " DESC";
                }
                DataTable.DefaultView.Sort = sortString;

                Invalidate();
            }
        }

        /// <summary>
        /// An open editor sits over a cell that is about to move, so it is closed first, which also
        /// commits its value. The scroll value then becomes the top row, passing through the clamp.
        /// </summary>
        private void OnScroll(object sender, EventArgs e)
        {
            ScrollBar sBar = (ScrollBar)sender;
            if (null != m_ICellEditor && m_ICellEditor.IsOpened())
            {
                m_ICellEditor.Close();
            }
            m_FirstVisibleItem = sBar.Value;
            Invalidate();
        }

        /// <summary>
        /// Returns without doing anything when called off the UI thread. Example: 20 rows with 12
        /// visible gives Maximum 8, so values 0 to 8 match the top-row clamp. When everything fits,
        /// the bar is hidden. Value is not touched here.
        /// </summary>
        public void UpdateScroll()
        {
            if (m_VScrollBar.InvokeRequired)
            {
                return;
            }
            int max = 0;

            if (DataTable != null)
            {
                max = DataTable.DefaultView.Count - MaxVisibleItems;
            }

            if (max < 0)
            {
                max = 0;
            }

            if (max == 0)
            {
                m_VScrollBar.Visible = false;

                return;
            }

            m_VScrollBar.Visible = true;
            m_VScrollBar.Minimum = 0;
            m_VScrollBar.Maximum = max;

            m_VScrollBar.LargeChange = 1;
            m_VScrollBar.SmallChange = 1;

            m_VScrollBar.Enabled = true;
        }

        /// <summary>
        /// Sets the scroll value to the last page's top row, for example 20 - 12 = 8, and
        /// ValueChanged then moves the view through OnScroll.
        /// </summary>
        public void ScrollToEnd()
        {
            int max = DataTable.DefaultView.Count - MaxVisibleItems;
            if (max >= 0 && max <= m_VScrollBar.Maximum)
            {
                m_VScrollBar.Value = max;
            }
        }


        /// <summary>
        /// Moves one row per wheel event whatever the size of Delta. The clamp keeps the row in
        /// range, and the scroll bar is then synced, which raises OnScroll only if its value
        /// actually changes.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (null == DataTable)
            {
                return;
            }

            if (e.Delta > 0)
            {
                m_FirstVisibleItem = m_FirstVisibleItem - 1;
            }
            else
            {
                m_FirstVisibleItem = m_FirstVisibleItem + 1;
            }

            UpdateScroll();

            if (m_FirstVisibleItem <= m_VScrollBar.Maximum)
            {
                m_VScrollBar.Value = m_FirstVisibleItem;
            }

            Invalidate();
        }

        /// <summary>
        /// Closes an open editor first so its value is committed to the old row, then raises
        /// SelectionChanged. The context menu comes from the first cell value that implements
        /// IContextMenu. It is cleared when nothing is selected but kept from the previous row when
        /// the new row has no such cell.
        /// </summary>
        protected virtual void OnSelectionChanged()
        {
            if (null != CellEditor && CellEditor.IsOpened())
            {
                CellEditor.Close();
            }

            if (SelectionChanged != null)
            {
                SelectionChanged(this, EventArgs.Empty);
            }

            if (null == SelectedItem)
            {
                ContextMenu = null;
            }
            else
            {

                foreach (Object obj in SelectedItem.ItemArray)
                {
                    if (obj is IContextMenu)
                    {
                        IContextMenu cm = (IContextMenu)(obj);
                        ContextMenu = cm.GetContextMenu();
                        break;
                    }
                }
            }
        }


        // returned will be the first column where beginning < x <= end
        public int ColumnIndexFromPoint(int x, int y)
        {
            int xTotalBeginning = 0;
            int xTotalWidth = 0;

            for (int i = 0; i < DataTable.Columns.Count; i++)
            {
                xTotalWidth += ColumnWidth[i];

                if (x > xTotalBeginning && x <= xTotalWidth)
                {
                    return i;
                }
                xTotalBeginning = xTotalWidth;

            }
            return -1;
        }

        /// <summary>
        /// Example: row 5 with top row 3 and heights of 18 gives yTop = 2 * 18 + 36 + 1 = 73.
        /// Column 2 with widths of 75 gives (151, 73, 74, 17). When the scroll bar is visible a
        /// column crossing it is cut: at control width 272, column 3 starting at 225 gets 272 - 17
        /// - 225 - 3 = 27, so the width is 26. Rows off screen give y values outside the rows area.
        /// </summary>
        public Rectangle GetSubItemRect(int iItem, int iSubItem)
        {
            int xBeginning = 0;

            for (int i = 0; i < iSubItem; i++)
            {
                xBeginning += ColumnWidth[i];
            }

            int yTop = (iItem - m_FirstVisibleItem) * ItemHeight + CaptionHeight + HeaderHeight + 1;

            int width = ColumnWidth[iSubItem];

            if (m_VScrollBar.Visible)
            {
                if (xBeginning + ColumnWidth[iSubItem] > Width - m_VScrollBar.Width)
                {
                    width = Width - m_VScrollBar.Width - xBeginning - 3;
                }
            }
            return new Rectangle(xBeginning + 1, yTop, width - 1, ItemHeight - 1);
        }

        public Rectangle GetCaptionRect()
        {
            return new Rectangle(0, 0, Width, CaptionHeight);
        }

        public bool PointInCaption(int x, int y)
        {
            return GetCaptionRect().Contains(x, y);
        }

        public Rectangle GetHeaderRect()
        {
            return new Rectangle(0, CaptionHeight, Width, HeaderHeight);
        }

        /// <summary>
        /// The rows area is everything below the header, including the strip under the scroll bar.
        /// </summary>
        public Rectangle GetClientRect()
        {
            int clientStart = CaptionHeight + HeaderHeight;
            return new Rectangle(0, clientStart, Width, Height - clientStart);
        }

        public bool PointInHeader(int x, int y)
        {
            return GetHeaderRect().Contains(x, y);
        }
        public bool PointInClient(int x, int y)
        {
            return GetClientRect().Contains(x, y);
        }

        /// <summary>
        /// Assigning null through the setter hides the scroll bar. The caption and the selection
        /// index keep their values.
        /// </summary>
        public void Clear()
        {
            DataTable = null;
            m_ItemsOldValue.Clear();
        }

        public int GetColumnIndex(string columnName)
        {
            return DataTable.Columns.IndexOf(DataTable.Columns[columnName]);
        }

        public void SelectRow(int colIndex, string val)
        {
            // Only string cells can match. The first match becomes selected; with
            // no match the selection is unchanged. The selected row is then put at the top, within
            // the m_FirstVisibleItem clamp.
            for (int i = 0; i < DataTable.DefaultView.Count; i++)
            {
                // object.Equals compares the cell to the string exactly and case-sensitively.
                if (object.Equals(DataTable.DefaultView[i][colIndex], val))
                {
                    SelectedItemIndex = i;
                    break;
                }
            }
            // With no match and nothing selected, -1 is clamped to 0. Example: a match at row 17
            // in 20 rows with 12 visible gives top row 8, and the scroll bar is set to 8.
            m_FirstVisibleItem = SelectedItemIndex;
            if (m_FirstVisibleItem <= m_VScrollBar.Maximum)
            {
                m_VScrollBar.Value = m_FirstVisibleItem;
            }
            Invalidate();
        }

        public void SelectRow(string columnName, string val)
        {
            int index = GetColumnIndex(columnName);
            SelectRow(index, val);
        }


        /// <summary>
        /// Assign a custom editor before the first BeginEdit; otherwise a text box editor is
        /// created. Every editor must call OnCloseCellEditor on close for the value to be stored.
        /// </summary>
        public ICellEditor CellEditor
        {
            get { return m_ICellEditor; }
            set { m_ICellEditor = value; }
        }

        /// <summary>
        /// Only the first value recorded for a cell is kept, so it stays the value from before the
        /// first edit. Point keys compare by coordinates.
        /// </summary>
        protected void SetOldValue(int iItem, int iSubItem, object oldValue)
        {
            Point pos = new Point(iItem, iSubItem);
            if (!m_ItemsOldValue.ContainsKey(pos))
            {
                m_ItemsOldValue[pos] = oldValue;
            }
        }

        /// <summary>
        /// Hashtable returns null for a cell that was never edited.
        /// </summary>
        protected object GetOldValue(int iItem, int iSubItem)
        {
            Point pos = new Point(iItem, iSubItem);
            return m_ItemsOldValue[pos];
        }

        /// <summary>
        /// Refuses a missing table, negative indexes and read-only columns. The editor itself
        /// positions its control, loads the cell text and shows it.
        /// </summary>
        public void BeginEdit(int iItem, int iSubItem)
        {
            if (DataTable == null
                || iItem < 0 || iSubItem < 0
                || DataTable.Columns[iSubItem].ReadOnly)
            {
                return;
            }

            if (null == m_ICellEditor)
            {
                m_ICellEditor = new EditBoxCellEditor();
            }
            m_ICellEditor.BeginEdit(this, iItem, iSubItem);
        }

        /// <summary>
        /// Reached through the editor's Close. Storing goes ahead when the old value is null, or
        /// when both are non-null and their texts differ. DataRowView returns DBNull for an empty
        /// cell, and its text is empty, so any typed text counts as a change. A null value over a
        /// non-null cell stores nothing.
        /// </summary>
        public void OnCloseCellEditor(object sender, EventArgs e)
        {
            object val = m_ICellEditor.Value;
            System.Data.DataRowView row = DataTable.DefaultView[m_ICellEditor.ItemIndex];
            object oldVal = row[m_ICellEditor.SubItemIndex];

            if ((null != oldVal && null != val && oldVal.ToString() != val.ToString())
                || null == oldVal)
            {
                if ((null != CheckEditValue && CheckEditValue(this, val)) || null == CheckEditValue)
                {
                    // The converter for the column's type parses the editor text: in an int
                    // column, "7" becomes 7. A failed parse is swallowed and leaves the cell
                    // unchanged, and the steps below run either way.
                    System.ComponentModel.TypeConverter converter =
                        System.ComponentModel.TypeDescriptor.GetConverter(DataTable.Columns[m_ICellEditor.SubItemIndex].DataType);
                    if (null != converter)
                    {
                        try
                        {
                            row[m_ICellEditor.SubItemIndex] = converter.ConvertFromString(val.ToString());
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else
                    {
                        row[m_ICellEditor.SubItemIndex] = val;
                    }

                    // SetValue receives the raw value, "7" in the example, and the old value, such
                    // as 5, is recorded under (row, column) only if that cell has none yet.
                    OnEndEdit(m_ICellEditor.ItemIndex, m_ICellEditor.SubItemIndex, val);

                    SetOldValue(m_ICellEditor.ItemIndex,
                                    m_ICellEditor.SubItemIndex,
                                    oldVal);

                }

            }
            Invalidate();
        }

        /// <summary>
        /// An override must call this base to keep raising SetValue.
        /// </summary>
        protected virtual void OnEndEdit(int itemIndex, int subItemIndex, object newValue)
        {
            if (null != SetValue)
            {
                SetValueArgs args = new SetValueArgs();
                args.iItem = itemIndex;
                args.iSubItem = subItemIndex;
                args.value = newValue;
                SetValue(this, args);
            }
        }

        /// <summary>
        /// The scroll bar is placed below the caption at the right, x = 272 - 17 - 2 = 253 for a
        /// width of 272. It is hidden and disabled first, and UpdateScroll at the end shows it
        /// again if rows overflow. The offscreen bitmap and its Graphics are rebuilt only for a
        /// non-zero size, since a Bitmap cannot have a zero dimension.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            int scrollBarWidth = 17;
            int sBInternalBorder = 1;

            int controlPadding = 1;

            m_VScrollBar.Location = new Point(Width - scrollBarWidth - sBInternalBorder * 2, CaptionHeight + 1);
            m_VScrollBar.Size = new Size(scrollBarWidth, Height - CaptionHeight - controlPadding * 2);
            m_VScrollBar.Enabled = false;
            m_VScrollBar.Visible = false;

            if (Width > 0 && Height > 0)
            {
                if (null != m_PaintObjects.g)
                {
                    m_PaintObjects.g.Dispose();
                }
                if (null != m_PaintObjects.m_image)
                {
                    m_PaintObjects.m_image.Dispose();
                }
                using (Graphics hwndGraphics = Graphics.FromHwnd(Handle))
                {
                    m_PaintObjects.m_image = new Bitmap(Width, Height, hwndGraphics);
                }
                m_PaintObjects.g = Graphics.FromImage(m_PaintObjects.m_image);
            }
            Invalidate();
            UpdateScroll();
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Widths only grow: each column starts from its current width, takes the widest text over
        /// all table rows and adds 4 px. A second call therefore adds another 4, for example 75
        /// then 79 then 83 when the text needs less than 75. No repaint is requested here.
        /// </summary>
        public void SizeColumnsToContent()
        {
            int rowCount = m_DataTable.Rows.Count;
            Graphics g = CreateGraphics();

            for (int i = 0; i < m_DataTable.Columns.Count; i++)
            {
                DataColumn column = m_DataTable.Columns[i];
                int maxWidth = m_ColumnWidth[i];

                for (int j = 0; j < rowCount; j++)
                {
                    DataRow row = m_DataTable.Rows[j];
                    if (row[column.ColumnName] != null)
                    {
                        int contentWidth = (int)g.MeasureString(row.ItemArray[i].ToString(), Font).Width;
                        maxWidth = Math.Max(maxWidth, contentWidth);
                    }
                }

                m_ColumnWidth[i] = maxWidth + 4;
            }

            g.Dispose();
        }


        /// <summary>
        /// The grid calls BeginEdit to open the editor over a cell, and IsOpened and Close before
        /// scrolling or changing selection. Close must call back OnCloseCellEditor, which reads
        /// Value, ItemIndex and SubItemIndex to find and update the cell in the view.
        /// </summary>
        public interface ICellEditor
        {
            int ItemIndex { get; }
            int SubItemIndex { get; }
            Control BeginEdit(BaseGrid grid, int iItem, int iSubItem);
            bool IsOpened();
            object Close();
            object Value { get; }
        }

        /// <summary>
        /// Creates its control on the first edit and reuses it for later edits of any cell. Enter
        /// closes it, and LostFocus closes it where a subclass wires that event.
        /// </summary>
        public class ControlCellEditor : ICellEditor
        {
            protected BaseGrid m_BaseGrid;
            protected Control m_Control;
            protected int m_Item = -1;
            protected int m_SubItem = -1;
            protected object m_value;

            public int ItemIndex
            {
                get { return m_Item; }
            }

            public int SubItemIndex
            {
                get { return m_SubItem; }
            }

            public object Value
            {
                get { return m_value; }
            }

            /// <summary>
            /// Returns null here, so a subclass must override it: BeginEdit stores the result and
            /// Close calls Hide on it.
            /// </summary>
            protected virtual Control CreateControl()
            {
                return null;
            }

            /// <summary>
            /// The grid is stored before CreateControl runs because subclasses add the new control
            /// to the grid's Controls.
            /// </summary>
            public virtual Control BeginEdit(BaseGrid grid, int iItem, int iSubItem)
            {
                m_BaseGrid = grid;
                m_Item = iItem;
                m_SubItem = iSubItem;
                if (null == m_Control)
                {
                    m_Control = CreateControl();
                }
                return m_Control;
            }

            protected virtual void OnCtrlKeyDown(object sender, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Return)
                {
                    Close();
                }
            }

            protected virtual void OnCtrlLostFocus(object sender, EventArgs e)
            {
                Close();
            }

            /// <summary>
            /// Open means the control exists and is visible.
            /// </summary>
            public bool IsOpened()
            {
                if (null == m_Control)
                {
                    return false;
                }
                return m_Control.Visible;
            }

            protected virtual void SetValue()
            {
                m_value = m_Control.Text;
            }

            /// <summary>
            /// The value is captured before the control is hidden, and the grid is notified last so
            /// it reads the captured value and the stored cell position.
            /// </summary>
            public virtual object Close()
            {
                SetValue();

                m_Control.Hide();

                m_BaseGrid.OnCloseCellEditor(this, EventArgs.Empty);

                return m_value;
            }

        }

        /// <summary>
        /// Edits through a borderless text box in the tooltip background colour, inset into the
        /// cell.
        /// </summary>
        public class EditBoxCellEditor : ControlCellEditor
        {
            /// <summary>
            /// SelectedSubItemColor from before the edit, restored in Close.
            /// </summary>
            private Color savedSelectedSubItemColor;

            protected override Control CreateControl()
            {

                TextBox textBox = new TextBox();
                textBox.AutoSize = false;
                textBox.BackColor = System.Drawing.SystemColors.Info;
                textBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
                textBox.Location = new System.Drawing.Point(0, 0);
                textBox.Name = "textBox1";
                textBox.RightToLeft = System.Windows.Forms.RightToLeft.No;
                textBox.Size = new System.Drawing.Size(128, 16);
                textBox.TabIndex = 1;
                textBox.Text = "";
                textBox.Visible = false;
                textBox.KeyDown += new KeyEventHandler(OnCtrlKeyDown);
                textBox.LostFocus += new EventHandler(OnCtrlLostFocus);
                m_BaseGrid.Controls.Add(textBox);
                return textBox;
            }

            /// <summary>
            /// The marked cell colour is switched to the text box colour so the cell border around
            /// the box blends in. The inset for cell (151, 73, 74, 17) gives (154, 75, 68, 13). All
            /// text is selected so typing replaces it.
            /// </summary>
            public override Control BeginEdit(BaseGrid grid, int iItem, int iSubItem)
            {
                base.BeginEdit(grid, iItem, iSubItem);

                savedSelectedSubItemColor = grid.SelectedSubItemColor;
                grid.SelectedSubItemColor = m_Control.BackColor;
                grid.Invalidate();

                Rectangle rect = grid.GetSubItemRect(iItem, iSubItem);
                rect.Inflate(-3, -2);
                m_Control.Location = rect.Location;
                m_Control.Size = rect.Size;

                object val = grid.DataTable.DefaultView[iItem][iSubItem];
                if (null != val)
                {
                    m_Control.Text = val.ToString();
                }
                else
                {
                    m_Control.Text = "";
                }

                m_Control.Show();
                m_Control.Focus();
                ((TextBox)m_Control).SelectAll();

                return m_Control;
            }

            /// <summary>
            /// The colour is restored before base.Close, so the repaint that OnCloseCellEditor
            /// triggers shows the normal highlight.
            /// </summary>
            public override object Close()
            {
                m_BaseGrid.SelectedSubItemColor = savedSelectedSubItemColor;
                return base.Close();
            }
        }

        /// <summary>
        /// Picks from a fixed list. Any change of selected index closes the editor at once, so
        /// choosing an item commits it. No LostFocus handler is wired, so only Enter, a selection,
        /// scrolling or a selection change closes it.
        /// </summary>
        public class ComboBoxCellEditor : ControlCellEditor
        {
            private Color savedSelectedSubItemColor;
            private string[] values;
            private ComboBox comboBox;
            private readonly ComboBoxStyle _ddStyle;

            /// <summary>
            /// The list values are added to the combo box when the control is first created.
            /// </summary>
            public ComboBoxCellEditor(ComboBoxStyle ddStyle, params string[] values)
            {
                this.values = values;
                _ddStyle = ddStyle;
            }

            protected override Control CreateControl()
            {
                comboBox = new ComboBox();
                comboBox.Location = new System.Drawing.Point(30, 30);
                comboBox.Name = "comboBox";
                comboBox.Size = new System.Drawing.Size(120, 20);
                comboBox.TabIndex = 1;
                comboBox.Visible = false;
                comboBox.DropDownStyle = _ddStyle;

                if (null != values && values.Length > 0)
                {
                    comboBox.Items.AddRange(values);
                }

                comboBox.KeyDown += new KeyEventHandler(OnCtrlKeyDown);
                comboBox.SelectedIndexChanged += new EventHandler(comboBox_SelectedIndexChanged);

                m_BaseGrid.Controls.Add(comboBox);

                return comboBox;
            }

            /// <summary>
            /// In DropDownList style the item whose text equals the cell text is selected, and with
            /// no match the previous selection stays. Other styles load the cell text. The box is 4
            /// px shorter than the cell and is brought to front before it is focused and shown.
            /// </summary>
            public override Control BeginEdit(BaseGrid grid, int iItem, int iSubItem)
            {
                base.BeginEdit(grid, iItem, iSubItem);

                savedSelectedSubItemColor = grid.SelectedSubItemColor;
                grid.SelectedSubItemColor = m_Control.BackColor;

                Rectangle rect = grid.GetSubItemRect(iItem, iSubItem);

                grid.Invalidate();

                m_Control.Location = rect.Location;
                m_Control.Size = new System.Drawing.Size(rect.Width, rect.Height - 4);

                object val = grid.DataTable.DefaultView[iItem][iSubItem];

                if (_ddStyle == ComboBoxStyle.DropDownList)
                {
                    foreach (object obj in comboBox.Items)
                    {
                        if (obj.ToString() == val.ToString())
                        {
                            comboBox.SelectedItem = obj;
                            break;
                        }
                    }
                }
                else
                {
                    if (null != val)
                    {
                        m_Control.Text = val.ToString();
                    }
                    else
                    {
                        m_Control.Text = "";
                    }
                }
                m_Control.BringToFront();
                m_Control.Focus();
                m_Control.Visible = true;

                return m_Control;
            }


            /// <summary>
            /// The stored value is the selected list item rather than the typed text.
            /// </summary>
            protected override void SetValue()
            {
                m_value = comboBox.SelectedItem;
            }

            /// <summary>
            /// The grid's marked cell colour is restored before the base Close commits the value.
            /// </summary>
            public override object Close()
            {
                m_BaseGrid.SelectedSubItemColor = savedSelectedSubItemColor;
                return base.Close();
            }

            private void comboBox_SelectedIndexChanged(object sender, EventArgs e)
            {
                Close();
            }
        }

    }
}
