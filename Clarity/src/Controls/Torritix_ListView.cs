/*
 * Sorts the bound collection's default view by a GridView column, and keeps the SortBy and
 * SortDirection properties in step with that sort. A header click, a SortBy change and a
 * SortDirection change all end in Sort. Sort replaces the view's SortDescriptions with a single
 * one, marks the chosen header's Tag "Ascending" or "Descending", and writes the outcome back into
 * SortBy and SortDirection. It sets the _syncing flag while doing so, which keeps the change
 * callbacks from starting another sort. A drag handler keeps resized columns from getting narrower
 * than a minimum width, and a double-click runs a bindable command.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace Torritix.Clarity.Controls
{
    /// <summary>
    /// This expands the flexibility of the ListView by binding the 
    /// SortBy property to the Attached Sort Property in the GridViewColumn.
    /// </summary>
    public class Torritix_ListView : ListView
    {
        /// <summary>
        /// The default of 0 means the ColumnMinWidth check in ThumbDragDelta never triggers until a
        /// positive width is set.
        /// </summary>
        public static readonly DependencyProperty ColumnMinWidthProperty =
            DependencyProperty.Register("ColumnMinWidth", typeof(double), typeof(Torritix_ListView), new FrameworkPropertyMetadata(((double)0)));

        /// <summary>
        /// Holds the item property name of the current sort. Setting it from outside re-sorts
        /// through UpdateSort, and setting it to null or empty clears the sort.
        /// </summary>
        public static readonly DependencyProperty SortByProperty =
            DependencyProperty.Register("SortBy", typeof(string), typeof(Torritix_ListView), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(SortByChanged)));

        /// <summary>
        /// Null means no explicit direction. Sort then picks Ascending for a newly chosen column,
        /// or toggles the direction for the current one.
        /// </summary>
        public static readonly DependencyProperty SortDirectionProperty =
            DependencyProperty.Register("SortDirection", typeof(ListSortDirection?), typeof(Torritix_ListView), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(SortDirectionChanged)));

        /// <summary>
        /// Attached to a GridViewColumn, it names the item property that column sorts by. When it
        /// is unset, Sort falls back to the header's string Content.
        /// </summary>
        public static readonly DependencyProperty SortPropertyNameProperty =
            DependencyProperty.RegisterAttached("SortPropertyName", typeof(string), typeof(Torritix_ListView));

        public static readonly DependencyProperty MouseDoubleClickCommandProperty =
    DependencyProperty.Register("MouseDoubleClickCommand", typeof(ICommand), typeof(Torritix_ListView), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty MouseDoubleClickCommandParameterProperty =
            DependencyProperty.Register("MouseDoubleClickCommandParameter", typeof(object), typeof(Torritix_ListView), new FrameworkPropertyMetadata(null));

        // Whether I'm in the middle of updating SortBy/Direction from or to
        // the same property on a column header.
        private bool _syncing = false;

        // The last GridViewColumn that was sorted via a user header-click.
        private GridViewColumn _currentSortByColumn = null;

        public Torritix_ListView()
        {
            // ButtonBase.ClickEvent bubbles up from every button inside the list; the handler acts
            // only on clicks that come from a GridViewColumnHeader.
            this.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(this.GridViewColumnHeaderClickedHandler));

            // Passing true for handledEventsToo still delivers drag deltas after the header's own
            // gripper has marked them handled.
            this.AddHandler(Thumb.DragDeltaEvent, new DragDeltaEventHandler(ThumbDragDelta), true);
        }

        public double ColumnMinWidth
        {
            get { return (double)GetValue(ColumnMinWidthProperty); }
            set { SetValue(ColumnMinWidthProperty, value); }
        }

        public string SortBy
        {
            get { return (string)GetValue(SortByProperty); }
            set { SetValue(SortByProperty, value); }
        }

        private static void SortByChanged(DependencyObject instance,
            DependencyPropertyChangedEventArgs args)
        {
            Torritix_ListView lv = instance as Torritix_ListView;

            if (lv != null)
            {
                // Sort sets SortBy itself while _syncing is true; reacting then would start the
                // same sort again from inside it.
                if (!lv._syncing)
                    lv.UpdateSort();
            }
        }

        /// <summary>
        /// Gets or sets the ListSortDirection of the current sort property.
        /// </summary>
        public ListSortDirection? SortDirection
        {
            get { return (ListSortDirection?)GetValue(SortDirectionProperty); }
            set { SetValue(SortDirectionProperty, value); }
        }

        private static void SortDirectionChanged(DependencyObject instance,
            DependencyPropertyChangedEventArgs args)
        {
            Torritix_ListView lv = instance as Torritix_ListView;
            if (lv != null)
            {
                // A direction change only re-sorts when a sort property is set; with SortBy empty
                // it changes nothing.
                if (!lv._syncing && lv.SortBy != null && !string.IsNullOrEmpty(lv.SortBy))
                    lv.UpdateSort();
            }
        }

        /// <summary>
        /// Matches SortBy only against each column's attached SortPropertyName, and the first match
        /// wins. A column that sorts through the header-text fallback can't be chosen this way, and
        /// if no column matches, the current sort stays as it is.
        /// </summary>
        private void UpdateSort()
        {
            if (!string.IsNullOrEmpty(this.SortBy))
            {
                GridView gridView = this.View as GridView;
                if (gridView != null && gridView.Columns != null && gridView.Columns.Count > 0)
                {
                    foreach (var column in gridView.Columns)
                    {
                        string sortPropertyName = Torritix_ListView.GetSortPropertyName(column);
                        if (this.SortBy == sortPropertyName)
                        {
                            this.Sort(column, this.SortDirection);
                            break;
                        }
                    }                    
                }
            }
            else
            {                
                // An empty SortBy clears the view's sort and every header marker.
                Sort(null);
            }

        }

        public static string GetSortPropertyName(GridViewColumn obj)
        {
            // A null column yields null instead of throwing.
            return (obj != null) ? (string)obj.GetValue(SortPropertyNameProperty) : null;
        }

        /// <summary>
        /// Together with GetSortPropertyName, this lets XAML set SortPropertyName on a column with
        /// attached-property syntax.
        /// </summary>
        public static void SetSortPropertyName(GridViewColumn obj, string value)
        {
            obj.SetValue(SortPropertyNameProperty, value);
        }

        private void GridViewColumnHeaderClickedHandler(object sender,
            RoutedEventArgs e)
        {
            GridViewColumnHeader headerClicked =
                e.OriginalSource as GridViewColumnHeader;

            if (headerClicked != null)
            {
                // Passes no direction, so a click sorts a new column ascending and toggles the
                // current one. A header whose Column is null reaches Sort(null), which clears the
                // sort.
                this.Sort(headerClicked.Column);
            }
        }

        /// <summary>
        /// The column's Header must be a GridViewColumnHeader object, because its Tag carries the
        /// arrow marker. An explicit newDirection always wins. For example, three clicks on the
        /// same column give Ascending, then Descending, then Ascending.
        /// </summary>
        private void Sort(GridViewColumn newSortByColumn, ListSortDirection? newDirection = null)
        {
            ICollectionView view = null;

            if (newSortByColumn == null || !(newSortByColumn.Header is GridViewColumnHeader))
            {
                // This is a special case: if null passed for column, or the column doesn't have a GridViewColumnHeader Header
                // that can carry the arrow marker, we clear all of our sort metadata and clear the sorting from the
                // ICollectionView via SortDescriptions.

                view = CollectionViewSource.GetDefaultView(this.ItemsSource);

                // With no ItemsSource there is no default view, so neither the sort nor the
                // metadata changes.
                if (view != null)
                {
                    view.SortDescriptions.Clear();
                    view.Refresh();

                    if (this._currentSortByColumn != null)
                    {
                        ((GridViewColumnHeader)this._currentSortByColumn.Header).Tag = null;
                        this._currentSortByColumn = null;
                    }

                    // Both setters fire change callbacks; _syncing makes them return without
                    // calling UpdateSort.
                    this._syncing = true;
                    SortDirection = null;
                    SortBy = null;
                    this._syncing = false;
                }

                return;
            }

            // Only a switch to a different column clears the old column's marker; re-sorting the
            // same column just overwrites its Tag below.
            if (newSortByColumn != this._currentSortByColumn &&
                this._currentSortByColumn != null)
            {
                // clear the sort arrow on the old column
                ((GridViewColumnHeader)this._currentSortByColumn.Header).Tag = null;
            }

            GridViewColumnHeader sortHeader =
                (GridViewColumnHeader)newSortByColumn.Header;

            if (newDirection != null)
            {
                if (newDirection == ListSortDirection.Descending)
                    sortHeader.Tag = "Descending";
                else
                    sortHeader.Tag = "Ascending";
            }
            else
            {
                // If this is a new column, sort ascending
                if (newSortByColumn != this._currentSortByColumn)
                {
                    sortHeader.Tag = "Ascending";
                    newDirection = ListSortDirection.Ascending;
                }

                // Otherwise toggle the direction
                else
                {
                    // A current direction of null or Descending flips to Ascending; only Ascending
                    // flips to Descending.
                    if (this.SortDirection == ListSortDirection.Ascending)
                    {
                        sortHeader.Tag = "Descending";
                        newDirection = ListSortDirection.Descending;
                    }
                    else
                    {
                        sortHeader.Tag = "Ascending";
                        newDirection = ListSortDirection.Ascending;
                    }
                }
            }

            string sortPropertyName = Torritix_ListView.GetSortPropertyName(newSortByColumn);

            // The fallback means SortBy can end up holding header text rather than an attached
            // property name.
            if (string.IsNullOrEmpty(sortPropertyName))
                sortPropertyName = sortHeader.Content as string;

            view = CollectionViewSource.GetDefaultView(this.ItemsSource);

            if (view != null)
            {
                view.SortDescriptions.Clear();
                // newDirection is never null at this point, because every branch above either
                // received a direction or assigned one.
                SortDescription sd = new SortDescription(sortPropertyName, newDirection.Value);
                view.SortDescriptions.Add(sd);
                view.Refresh();

                // The column is only remembered once a view exists to sort, and the next click on
                // it toggles the direction.
                this._currentSortByColumn = newSortByColumn;
                this._syncing = true;
                SortDirection = newDirection;
                SortBy = sortPropertyName;
                this._syncing = false;
            }
        }

        /// <summary>
        /// The dragged thumb is the gripper in a header template, so its TemplatedParent is the
        /// header whose column is being resized. After every drag step, a column narrower than a
        /// minimum is widened back. For example, with ColumnMinWidth 40, dragging to 25 sets Width
        /// to 40.
        /// </summary>
        private void ThumbDragDelta(object sender, DragDeltaEventArgs e)
        {
            var thumb = e.OriginalSource as Control;
            if (thumb != null)
            {
                try
                {
                    GridViewColumnHeader header = thumb.TemplatedParent as GridViewColumnHeader;
                    if (header != null)
                    {
                        if (header.Column.ActualWidth < this.ColumnMinWidth)
                        {
                            // force the issue for TruncatingTextBlock where grid header can get shrunk below desired with and then extra "..." is shown
                            header.Column.Width = this.ColumnMinWidth;
                        }

                        // The header's own MinWidth is applied as a second, separate floor after
                        // ColumnMinWidth.
                        if (header.Column.ActualWidth < header.MinWidth)
                        {
                            // The sortBy grid header only implements MinWidth, not MinColumnWidth (no idea why not).
                            header.Column.Width = header.MinWidth;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        public ICommand MouseDoubleClickCommand
        {
            get
            {
                return (ICommand)GetValue(MouseDoubleClickCommandProperty);
            }
            set
            {
                SetValue(MouseDoubleClickCommandProperty, value);
            }
        }

        public object MouseDoubleClickCommandParameter
        {
            get
            {
                return GetValue(MouseDoubleClickCommandParameterProperty);
            }
            set
            {
                SetValue(MouseDoubleClickCommandParameterProperty, value);
            }
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            // Fires for a double-click anywhere on the control, not only on an item. The command
            // receives the bound parameter for both CanExecute and Execute.
            if (MouseDoubleClickCommand != null && MouseDoubleClickCommand.CanExecute(MouseDoubleClickCommandParameter))
            {
                MouseDoubleClickCommand.Execute(MouseDoubleClickCommandParameter);
            }
        }
    }
}
