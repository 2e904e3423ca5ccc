/*
 * Extends a SourceGrid data grid so that one column stretches to fill the control's width and the
 * visible rows grow to fit their text. Initialize stores the expected column count, the column to
 * stretch and the row autosize flag, then hooks the paint, resize, scroll, column-width, sort and
 * mouse events, so no layout work happens before it is called. Width work waits until the column
 * count matches the expected count. The handling of column resizing also waits for the first paint
 * that sets the painted flag. Before a sort the selected data rows are saved, and after it they
 * are selected again at their new positions.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using SourceGrid;
using System.Collections.Generic;

namespace BelraVex.ObmeRix.UI.DynamicErrorList
{
	/// <summary>
	/// Класс отображения Грида предупреждений и замечаний
	/// </summary>
	[ComVisible(false)]
	public class EVBENORDataGrid : SourceGrid.DataGrid
	{
		/// <summary>
		/// автоматически подстраивать ширину строк по содержимому
		/// </summary>
		private bool _autoSizeRows;
		/// <summary>
		/// Number of columns the grid has once its data source is bound; stretching and the painted
		/// flag stay inactive until Columns.Count equals it.
		/// </summary>
		private int _expectedColumnCount;
		/// <summary>
		/// Set by the first paint after the column count matches. It gates the column-width handler
		/// and decides whether a hidden stretch target repaints or passes the stretch on.
		/// </summary>
		private bool _controlFullyPainted;
		// Column number, that we will try to strech to fill the empty space
		private int _stretchableColumnIndex;
		/// <summary>
		/// Data rows selected when sorting starts, written by the sorting handler and replayed by
		/// the sorted handler.
		/// </summary>
		private object[] SelectedRowsBeforeSort;

        /// <summary>
        /// Call once before use; a second call subscribes every handler again, so each event would
        /// be handled twice.
        /// </summary>
        public void Initialize(int expectedColumnCount, int stretchableColumnIndex, bool autoSizeRows)
        {
            _expectedColumnCount = expectedColumnCount;
            _stretchableColumnIndex = stretchableColumnIndex;
            _autoSizeRows = autoSizeRows;
            // Whole-row selection with multi-select lets the sort and right-click handlers work
            // purely with row indexes.
            SelectionMode = SourceGrid.GridSelectionMode.Row;
            Selection.EnableMultiSelection = true;
            SubscribeHandlers();
        }

		private void SubscribeHandlers()
        {
            this.Paint += new PaintEventHandler(EVBENORDataGrid_Paint);
            Columns.ColumnWidthChanged += new SourceGrid.ColumnInfoEventHandler(Columns_ColumnWidthChanged);
            this.VScrollPositionChanged += new ScrollPositionChangedEventHandler(EVBENORDataGrid_VScrollPositionChanged);
            this.HScrollPositionChanged += new ScrollPositionChangedEventHandler(EVBENORDataGrid_HScrollPositionChanged);
            this.SizeChanged += new EventHandler(EVBENORDataGrid_SizeChanged);
			this.SortedRangeRows += new SortRangeRowsEventHandler(EVBENORDataGrid_SortedRangeRows);
			this.SortingRangeRows += new SortRangeRowsEventHandler(EVBENORDataGrid_SortingRangeRows);
            this.MouseDown += EVBENORErrorList_MouseDown;
		}

        /// <summary>
        /// On a right click, an existing selection is kept if it already contains the clicked row;
        /// otherwise the selection is replaced by the clicked row alone.
        /// </summary>
        void EVBENORErrorList_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Right)
                {
                    // When RowAtPoint gives null, .Value throws InvalidOperationException, which
                    // the empty catch below swallows, so the click then changes nothing.
                    int n = Rows.RowAtPoint(e.Y).Value;

                    SourceGrid.RangeRegion region = Selection.GetSelectionRegion();
                    int[] selectedRows = region.GetRowsIndex();

                    foreach (var row in selectedRows)
                    {
                        if (row == n)
                        {
                            return;
                        }
                    }

                    // The clicked row is outside the selection: clear it and select only that row.
                    Selection.ResetSelection(false);
                    Selection.SelectRow(n, true);
                }
            }
            catch (InvalidOperationException)
            { }
            catch (Exception exc)
            {
                Utility.ProcessInternalError(exc);
            }
        }

        public bool ControlFullyPainted
        {
            get { return _controlFullyPainted; }
        }

        /// <summary>
        /// After a sort, resizes the visible rows because their contents moved, then rebuilds the
        /// selection saved by the sorting handler from each row's new index.
        /// </summary>
        void EVBENORDataGrid_SortedRangeRows(object sender, SortRangeRowsEventArgs e)
        {
            try
            {
				AutoSizeVisibleRows();

                // An empty saved selection means there is nothing to restore; rows were already
                // sized above.
                if (SelectedRowsBeforeSort.Length == 0)
                {
                    return;
                }

                // Focus goes to the first saved row so arrow keys continue from it. Each data-row
                // index gets +1 for the one fixed row above the data, so data row 0 becomes grid
                // row 1.
                Selection.ResetSelection(true);

                // Focus - чтобы можно было работать со стрелками - то, что во вроде выделено - обманка
                Selection.FocusRow(Rows.DataSourceRowToIndex(SelectedRowsBeforeSort[0]) + 1);
                
               // Each saved entry is cast to DataRowView; any other item type throws and goes to
               // the internal error handler.
               foreach (System.Data.DataRowView row in SelectedRowsBeforeSort)
               {
                   Selection.SelectRow(Rows.DataSourceRowToIndex(row) + 1, true);
               }
            }
            catch (Exception exc)
            {
                Utility.ProcessInternalError(exc);
            }
        }


		/// <summary>
		/// Runs before the rows move, while SelectedDataRows still refers to the pre-sort
		/// selection.
		/// </summary>
		void EVBENORDataGrid_SortingRangeRows(object sender, SortRangeRowsEventArgs e)
		{
			SelectedRowsBeforeSort = SelectedDataRows;
		}


		/// <summary>
		/// A new control size changes the free width, so the stretch column is refitted. Rows are
		/// then autosized with realignment because the new widths can rewrap text.
		/// </summary>
		void EVBENORDataGrid_SizeChanged(object sender, EventArgs e)
		{
			StretchToControl(_stretchableColumnIndex);
			AutoSizeVisibleRows(true);
		}

		/// <summary>
		/// Horizontal scrolling refits the stretch column against the current control width.
		/// </summary>
		void EVBENORDataGrid_HScrollPositionChanged(object sender, SourceGrid.ScrollPositionChangedEventArgs e)
		{
			StretchToControl(_stretchableColumnIndex);
		}


		void EVBENORDataGrid_VScrollPositionChanged(object sender, SourceGrid.ScrollPositionChangedEventArgs e)
		{
			// Т.к. неизвестно сколько строк попадет в отображаемую область,
			// нужно автоматически менять высоту строк
			AutoSizeVisibleRows();
		}

		/// <summary>
		/// Keeps the total column width fitted to the control after a column's width changes. It
		/// acts only when all expected columns exist and the first paint has happened.
		/// </summary>
		void Columns_ColumnWidthChanged(object sender, SourceGrid.ColumnInfoEventArgs e)
		{
            try
            {
                // Эта секция выполняется после того, как DataSource присвоен
                // Action at this point is available - mess pretties up and assigning fixed width

                // Контрол отрисован, и реакция на смену ширины колонок уже возможна
                // The control is ready, so we shouldn't perform first-time initialization code
                if(Columns.Count == _expectedColumnCount && _controlFullyPainted)
                {
                    // Выбранная колонка растягивалась, т.е. имеем ширину "сверх минимальной"
                    if (Columns[e.Column.Index].Visible && e.Column.Width > e.Column.MinimalWidth)
                    {
                        // The last and second-to-last columns absorb their own slack; any other
                        // widened column passes it to the next column. With 9 columns, widening
                        // column 3 refits column 4, and widening column 7 refits column 7.
                        if (e.Column.Index == Columns.Count - 1) // попробовать растянуть ФИ файла
                            StretchToControl(e.Column.Index);
                        else if (e.Column.Index == Columns.Count - 2) // попробовать растянуть текст сообщения (следующую колонку)
                            StretchToControl(e.Column.Index);
                        else
                            StretchToControl(e.Column.Index + 1);

                        // Верный метод определения ширины всех сумм колонок с текстом. Новый грид
                        // Растягиваем последние колонки, размер таблицы изменился, а порядок колонок - нет.
                        int TotalWidth = Columns.GetAbsoluteRight(Columns.Count - 1);
                        // If the columns still overrun the control, the widened column itself is
                        // refitted. For example, with a control 800 wide, columns ending at 850
                        // and a column 300 wide, it becomes 800-850+300-2 = 248, or its minimal
                        // width if that is larger.
                        int CntlWidth = Size.Width;

                        // ширина таблицы контрола (вполне возможно заблуждаюсь на счет 2)
                        if (TotalWidth > CntlWidth - 2) // Попробуем подогнать, вдруг что-то измениться
                            StretchToControl(e.Column.Index);
                    }

                    // Width changes rewrap text, so the visible row heights are refreshed even
                    // when nothing was stretched.
                    AutoSizeVisibleRows();
                }
            }
            catch (Exception exc)
            {
                Utility.ProcessInternalError(exc);
            }        
        }

		/// <summary>
		/// Событие срабатывает при отрисовке грида
		/// </summary>
		private void EVBENORDataGrid_Paint(object sender, PaintEventArgs e)
		{
            // Every paint refits the stretch column. Once the column count matches, the painted
            // flag is set and the handler unsubscribes itself, so it runs only until the bound
            // columns exist.
            try
            {
                StretchToControl(_stretchableColumnIndex);

                if (Columns.Count == _expectedColumnCount && _controlFullyPainted == false)
                    _controlFullyPainted = true;

                // Обработчик инициализации больше не нужен
                if (Columns.Count == _expectedColumnCount) this.Paint -= EVBENORDataGrid_Paint;
            }
            catch (Exception exc)
            {
                Utility.ProcessInternalError(exc);
            }
        }

        /// <summary>
        /// Установить ширину и невидимость, минимальную ширину столбцам (для Verbose-mode)
        /// </summary>
        /// <param name="columnIndex"></param>
        /// <param name="columnWidth"></param>
        /// <param name="showColumn"></param>
        public void SetColumnVisibility(int columnIndex, int columnWidth, bool showColumn)
        {
            // Lowest minimal width given to a shown column whose maximal width differs from the
            // requested width, and to the column after it.
            const int minMinimalWidth = 30;

            // The next column's current width becomes its minimum. Below, this is lowered to the
            // floor again unless the changed column is Level or FalseAlarm, so only after those
            // two does the neighbour keep its width as a floor.
            if (Columns.Count > columnIndex + 1)
                Columns[columnIndex + 1].MinimalWidth = Columns[columnIndex + 1].Width;

            Columns[columnIndex].Visible = showColumn;
            if (Columns[columnIndex].Visible)
            {
                // A shown column first gets the requested width as its minimum. That minimum then
                // drops to the floor unless the maximal width equals the request, which leaves the
                // column fixed at exactly that width.
                Columns[columnIndex].MinimalWidth = columnWidth;
                Columns.SetWidth(columnIndex, columnWidth);
                if (Columns[columnIndex].MaximalWidth != columnWidth)
                {
                    Columns[columnIndex].MinimalWidth = minMinimalWidth;
                }
            }

            // а также растягиваем следующую за нами колонку на всё доступное пространство (если она есть)
            if (Columns.Count > columnIndex + 1 && columnIndex != GridColumnIndexes.FalseAlarm && columnIndex != GridColumnIndexes.Level)
            {
                Columns[columnIndex + 1].MinimalWidth = minMinimalWidth;
            }

			// Нужно обязательно подгонять ширину текста сообщения и высоту строк под содержимое
			SettingsManager.Instance.Save(String.Empty);
			StretchToControl(GridColumnIndexes.Message);
			AutoSizeVisibleRows();
        }

        #region Flags

        /// <summary>
        /// Задает автоматическое подстраивание ширины видимых строк таблицы под содержимое
        /// </summary>
        public void AutoSizeVisibleRows()
        {
            AutoSizeVisibleRows(false);
        }

        /// <summary>
        /// Fits visible row heights to their text. With needReAlignment it repeats until the last
        /// visible row's stored height matches its measured height, for at most eight passes. Calls
        /// from other threads go to the UI thread through Invoke, which waits for them to finish.
        /// </summary>
        public void AutoSizeVisibleRows(bool needReAlignment)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<bool>(AutoSizeVisibleRows), new object[] { needReAlignment });
                return;
            }

            try
            {
                // Does nothing without a data source, or when row autosizing was turned off in
                // Initialize.
                if (this.DataSource != null && _autoSizeRows)
                {
                    bool needReAutoSize;
                    int ReTryCount = 0;

                    do // жесточайший хак :-( не обращайте внимания
                    {
                        // Heights are measured over columns 1 through count-2, so the first and
                        // last columns never affect them; with 9 columns, columns 1 to 7 are used.
                        List<int> rows = GetVisibleRows(true);
                        foreach (int visibleRow in rows)
                            Rows.AutoSizeRow(visibleRow, true, 1, this.Columns.Count - 2);

                        // The row after the last visible one, if it exists, is sized as well; with
                        // one visible row or none, this step is skipped.
                        if (rows.Count > 1
                               && (rows[rows.Count - 1] + 1 < this.Rows.Count))
                            Rows.AutoSizeRow(rows[rows.Count - 1] + 1);

                        // Without realignment a single pass is enough.
                        if (!needReAlignment)
                            break;

                        // Проверка того, что autosize больше не нужен
                        needReAutoSize = false;
                        // Sorting puts the lowest and highest visible column indexes at the ends,
                        // which bound the measurement range.
                        List<int> columns = GetVisibleColumns(true);
                        columns.Sort();

                        // With no visible column there is nothing to measure, so the loop ends.
                        if (columns.Count == 0)
                            break;

                        int firstVisibleIndex = columns[0];
                        int lastVisibleIndex = columns[columns.Count - 1];

                        // Заставляем перерисоваться последнюю видимую строку при любой неопределенности
                        int? lastRow = Rows.LastVisibleScrollableRow;

                        if (lastRow != null)
                        {
                            // If the last visible scrollable row is a fixed row, there is no data
                            // row to check.
                            if (lastRow.Value <= this.FixedRows - 1)
                                break;

                            int within = Rows.GetHeight(lastRow.Value), measured = Rows.MeasureRowHeight(lastRow.Value, true, firstVisibleIndex, lastVisibleIndex);
                            // A difference between the stored and measured height of the last row
                            // triggers another pass, and only a mismatch counts toward the limit.
                            // For example, heights of 20 and 34 on every pass stop the loop after
                            // the eighth pass. A null last row also ends the loop.
                            if (within != measured)
                            {
                                // А вдруг нас заклинило?
                                needReAutoSize = true;

                                ReTryCount++;
                            }
                        }
                    } while (ReTryCount < 8 && needReAutoSize != false);
                }
            }
            catch (Exception exc)
            {
                Utility.ProcessInternalError(exc);
            }
        }

		/// <SUMMARY>
		/// Задает автоматическое заполнение свободного места в элементе Grid
		/// </SUMMARY>
		public void StretchToControl(int ColumnToStretch)
		{
			// Upper clamp for the computed stretch width.
			const int MaxColWidth = 2000;

			try
			{
				// Nothing happens until all expected columns exist. After that, a hidden target
				// column causes a repaint before the first full paint; after that paint, the
				// stretch moves to the next column index instead.
				if (this.Columns.Count == _expectedColumnCount)
				{
					// Отрисовка только при переключении режимов, если отображение невидимой колонки изменилось
					if (!_controlFullyPainted && !Columns[ColumnToStretch].Visible)
						this.Invalidate();

					// Грид уже отрисован, поэтому все доступные колонки растягиваем
					if (_controlFullyPainted && !Columns[ColumnToStretch].Visible)
						ColumnToStretch++;

					// The target gets the control width minus the last column's right edge plus
					// its own width, minus 2, clamped between its minimal width and 2000. For
					// example, 900-850+300-2 = 348. Column 0 is never stretched, and nothing
					// changes when the right edge already equals the control width minus 2.
					int TotalWidth = Columns.GetRight(Columns.Count - 1);
					int CntlWidth = Size.Width;

					// TotalWidth + 2 - вполне возможно заблуждаюсь, но так рабочая версия
					if (ColumnToStretch < this.Columns.Count
							&& ColumnToStretch > 0
							&& TotalWidth != CntlWidth - 2)
					{
						int minWidth = Columns[ColumnToStretch].MinimalWidth;
						int ColumnWidth = CntlWidth - TotalWidth + Columns[ColumnToStretch].Width - 2;

						// bounds
						if (ColumnWidth < minWidth) ColumnWidth = minWidth;
						else if (ColumnWidth > MaxColWidth) ColumnWidth = MaxColWidth;

						// Установка ширины для колонки
						Columns.SetWidth(ColumnToStretch, ColumnWidth);
					}
				}
			}
			catch (Exception exc)
			{
				Utility.ProcessInternalError(exc);
			}
		}

		#endregion
	}
}
