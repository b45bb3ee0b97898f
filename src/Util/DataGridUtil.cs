/*
 * Extension methods for a WPF DataGrid that find the row in edit mode and paste tab-separated
 * clipboard text into the bound items. PasteFromClipboard commits any pending edit and refuses to
 * paste while a row is still editing. It then writes from the current cell: one clipboard line per
 * grid row, and one tab-separated cell per column in display order. A bound column's cell goes
 * through SetPropertyValue and then the parse callback if that fails, while an unbound column's
 * cell goes to the column callback. Failures are logged and skipped.
 */
using Aurora.Api;
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace AuroraUIComponent.Util
{
    public static class DataGridUtil
    {
        private static readonly Logger LOG = new Logger("DataGridEx");

        public static TContainer GetContainerFromIndex<TContainer>(this ItemsControl itemsControl, int index)
            where TContainer : DependencyObject
        {
            // Gives null for an index whose container is not generated, such as a virtualized row,
            // and throws InvalidCastException when the container is not a TContainer.
            return (TContainer)itemsControl.ItemContainerGenerator.ContainerFromIndex(index);
        }

        public static DataGridRow GetEditingRow(this DataGrid dataGrid)
        {
            int selectedIndex = dataGrid.SelectedIndex;
            // The selected row is checked first as the likeliest editing row; the loop below then
            // scans the other rows, skipping any without a container.
            if (selectedIndex >= 0)
            {
                DataGridRow selectedRow = dataGrid.GetContainerFromIndex<DataGridRow>(selectedIndex);
                if (selectedRow != null && selectedRow.IsEditing)
                {
                    return selectedRow;
                }
            }

            for (int i = 0; i < dataGrid.Items.Count; i++)
            {
                if (i != selectedIndex)
                {
                    DataGridRow row = dataGrid.GetContainerFromIndex<DataGridRow>(i);

                    if (row != null)
                    {
                        if (row.IsEditing)
                            return row;
                    }
                }
            }

            return null;
        }

        public static bool PasteFromClipboard(this DataGrid grid, 
                                                Func<object, object, string, bool> convertNoBindableColumn = null,
                                                Func<object, PropertyPath, string, bool> propertyParseValueCallback = null)
        {
            if (grid.Items.Count <= 0) { return false; }

            var data = System.Windows.Clipboard.GetDataObject().GetData(DataFormats.Text);

            if (data == null) { return false; } // clipboard 에 아무것도 없는경우 

            grid.CommitEdit(); // 혹시 남아있을지 모를 데이터를 commit 

            // A row that is still editing after CommitEdit, such as one whose value fails
            // validation, stops the paste with false.
            if (grid.GetEditingRow() != null) return false;

            if (grid.CurrentCell.Column == null) return false;

            int idxRow = grid.Items.IndexOf(grid.CurrentCell.Item);
            // Columns are taken in display order, so a paste follows columns the user reordered.
            int idxCol = grid.CurrentCell.Column.DisplayIndex;

            if (idxRow < 0) return false;

            // Trailing CR and LF characters are trimmed first so a copy ending in a newline does
            // not give an empty last line; "1\t2\r\n3\t4\r\n" gives two lines.
            var lines = Regex.Split(data.ToString().TrimEnd("\r\n".ToCharArray()), "\r\n");

            int rowStart = idxRow;
            // Lines past the grid's last row are dropped: pasting 4 lines at row 3 of a 5-item
            // grid gives rowEnd 5, so only 2 lines are used.
            int rowEnd = ((grid.Items.Count > (rowStart + lines.Count())) ? (rowStart + lines.Count()) : grid.Items.Count);

            bool isPasted = false;
            for (int i = rowStart; i < rowEnd; i++)
            {
                // get item from a row on the data grid for binding
                var item = grid.Items[i];

                // get a single clipboard row
                var lineData = lines[i - rowStart].Split('\t');
                for (int j = 0; j < lineData.Count(); j++)
                {
                    // Cells past the last column are dropped for this line, and the next line
                    // starts again at idxCol.
                    if (grid.Columns.Count <= (idxCol + j)) break;

                    // An empty cell is skipped, leaving the item's value unchanged.
                    if (!string.IsNullOrEmpty(lineData[j]))
                    {
                        int colIndex = idxCol + j;

                        // get a datagrid column
                        DataGridColumn column = grid.ColumnFromDisplayIndex(colIndex);


                        if (column is DataGridBoundColumn)
                        {
                            Binding b = (Binding)((DataGridBoundColumn)column).Binding;

                            // The parse callback is tried only when the built-in conversion fails.
                            if (!SetPropertyValue(item, b.Path, lineData[j]))
                            {
                                if(propertyParseValueCallback != null && propertyParseValueCallback(item, b.Path, lineData[j]))
                                {
                                    isPasted = true;
                                }
                                else
                                    LOG.FuncE(String.Format("Can't parse property {0}", column.Header), "PasteFromClipboard");
                            }
                            else
                            {
                                isPasted = true;
                            }
                        }
                        else if (convertNoBindableColumn != null)
                        {
                            // This callback receives the column header first and the item second,
                            // the reverse of the parse callback's order.
                            if (convertNoBindableColumn(column.Header, item, lineData[j])) { isPasted = true; }
                        }
                        else
                        {
                            LOG.FuncE(String.Format("Can't parse column header {0}", column.Header), "PasteFromClipboard");
                        }
                    }
                }
            }
            // True when at least one cell was set, even if others failed.
            return isPasted;
        }

        private static bool SetPropertyValue(object item, PropertyPath path, string value)
        {
            foreach (PropertyInfo p in item.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Only a top-level property whose name equals the whole path matches, so a nested
                // path such as "A.B" gives false and falls through to the callback.
                if (p.Name == path.Path)
                {
                    if (p.PropertyType == typeof(Double))
                    {
                        Double d;
                        // Parsing follows the current culture's number format.
                        if (Double.TryParse(value, out d))
                        {
                            p.SetValue(item, d);
                            return true;
                        }
                        else
                            return false;
                    }
                    else if (p.PropertyType == typeof(Int32))
                    {
                        Double d;
                        if (Double.TryParse(value, out d))
                        {
                            // Convert.ToInt32 rounds halves to even, so "2.5" gives 2 and "3.5"
                            // gives 4; a value outside the Int32 range throws, and nothing here
                            // catches it.
                            p.SetValue(item, Convert.ToInt32(d));
                            return true;
                        }
                        else
                            return false;
                    }
                    else if (p.PropertyType == typeof(string))
                    {
                        p.SetValue(item, value);
                        return true;
                    }
                    else if (p.PropertyType == typeof(bool))
                    {
                        bool b;
                        if (bool.TryParse(value, out b))
                        {
                            p.SetValue(item, b);
                            return true;
                        }
                        else
                            return false;
                    }
                }
            }

            // Property types other than double, int, string and bool give false, as do paths with
            // no matching property.
            return false;
        }

    }
}
