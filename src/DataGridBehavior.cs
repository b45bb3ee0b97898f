/*
 * Numbers the rows of the DataGrid it is attached to by writing a label into each row header. On
 * attach, when ShowRowNumber is set, it makes row headers visible and applies a positive RowWidth.
 * It also subscribes to row loading and unloading. Each label is RowPreFix, then the zero-based
 * row index plus RowStartIndex, then RowPostFix. Loading labels only the row being loaded, while
 * unloading relabels every realized row so the numbers close up after a removal.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows.Controls;

namespace AuroraUIComponent
{
    public class DataGridBehavior : Behavior<DataGrid>
    {
        public bool ShowRowNumber { get; set; }
        /// <summary>
        /// The default of -1 leaves the grid's own header width, because only a value above zero is
        /// applied.
        /// </summary>
        public double RowWidth { get; set; } = -1;
        public int RowStartIndex { get; set; }
        public string RowPreFix { get; set; } = string.Empty;
        public string RowPostFix { get; set; } = string.Empty;

        protected override void OnAttached()
        {
            if (ShowRowNumber)
            {
                // None becomes Row and Column becomes All; Row and All already show row headers,
                // so they are kept.
                if (this.AssociatedObject.HeadersVisibility == DataGridHeadersVisibility.None)
                {
                    this.AssociatedObject.HeadersVisibility = DataGridHeadersVisibility.Row;
                }
                else if (this.AssociatedObject.HeadersVisibility == DataGridHeadersVisibility.Column)
                {
                    this.AssociatedObject.HeadersVisibility = DataGridHeadersVisibility.All;
                }

                if (RowWidth > 0)
                {
                    this.AssociatedObject.RowHeaderWidth = this.RowWidth;
                }

                this.AssociatedObject.LoadingRow += AssociatedObject_LoadingRow;
                this.AssociatedObject.UnloadingRow += AssociatedObject_UnloadingRow;
            }
        }

        private void AssociatedObject_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            this.RefreshRowNumber();
        }

        private void RefreshRowNumber()
        {
            foreach (var item in this.AssociatedObject.Items)
            {
                // Rows that have no generated container, such as ones virtualized off screen, give
                // null and are skipped; LoadingRow numbers them when they are realized.
                var row = this.AssociatedObject.ItemContainerGenerator.ContainerFromItem(item) as DataGridRow;
                if (row != null)
                {
                    row.Header = this.RowPreFix + (row.GetIndex() + this.RowStartIndex) + this.RowPostFix;
                }
            }
        }

        private void AssociatedObject_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // With RowStartIndex 1, RowPreFix "No." and RowPostFix "", the third row (index 2)
            // shows "No.3".
            e.Row.Header = this.RowPreFix + (e.Row.GetIndex() + this.RowStartIndex) + this.RowPostFix;
        }

        protected override void OnDetaching()
        {
            if (ShowRowNumber)
            {
                this.AssociatedObject.LoadingRow -= AssociatedObject_LoadingRow;
                this.AssociatedObject.UnloadingRow -= AssociatedObject_UnloadingRow;
            }
        }
    }
}
