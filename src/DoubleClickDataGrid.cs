/*
 * Reports a left-button release on a grid row as RowClicked, or as RowDoubleClick when it lands on
 * the same row as the previous click within half a second; each row is hooked as the grid loads
 * it.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace BelviNo
{
    public class DataGridRowClickedArgs : EventArgs
    {
        public DataGridRowClickedArgs(DataGridRow row)
        {
            Row = row;
        }

        public DataGridRow Row { get; private set; }
    }

    /// <summary>
    /// A data grid that reports a click on a row, and a second click on the same row within
    /// DoubleClickTime as a double click.
    /// </summary>
    public class DoubleClickDataGrid : DataGrid
    {
        private static readonly TimeSpan DoubleClickTime = TimeSpan.FromMilliseconds(500);
        private DataGridRow lastRow;
        private DateTime lastClick;

        public DoubleClickDataGrid()
        {
            LoadingRow += (s, e) => e.Row.MouseLeftButtonUp += Row_MouseLeftButtonUp;
        }

        public event EventHandler<DataGridRowClickedArgs> RowClicked;

        public event EventHandler<DataGridRowClickedArgs> RowDoubleClick;

        private void Row_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var row = (DataGridRow)sender;
            DateTime now = DateTime.UtcNow;
            bool isDouble = row == lastRow && now - lastClick < DoubleClickTime;
            // Clearing lastRow after a double means the next click starts over: releases at 0, 300
            // and 600 ms on one row give click, double, click.
            lastRow = isDouble ? null : row;
            lastClick = now;
            var handler = isDouble ? RowDoubleClick : RowClicked;
            if (handler != null)
                handler(this, new DataGridRowClickedArgs(row));
        }
    }
}
