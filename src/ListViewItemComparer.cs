using System;
using System.Collections;
using System.Windows.Forms;

namespace WmiMonitor
{
    /// <summary>
    /// Sorts list view items by the text of one column, reversed for a descending order.
    /// </summary>
    class ListViewItemComparer : IComparer
    {
        private int _column;
        private SortOrder _order;

        public ListViewItemComparer(int column, SortOrder order)
        {
            _column = column;
            _order = order;
        }

        public int Compare(object x, object y)
        {
            int result = String.Compare(((ListViewItem)x).SubItems[_column].Text, ((ListViewItem)y).SubItems[_column].Text);
            return (_order == SortOrder.Descending) ? -result : result;
        }
    }
}
