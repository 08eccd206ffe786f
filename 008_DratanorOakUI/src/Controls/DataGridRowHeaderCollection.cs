/*
 * Exposes an ObservableCollection of DataGridRow objects as a change-notifying sequence of their
 * Header values. The constructor subscribes to the rows' CollectionChanged, and each change is
 * re-raised with rows replaced by headers at the same indexes until Dispose unsubscribes.
 * NotifyHeaderPropertyChanged lets a caller report a change of one row's header value as a
 * Replace. Enumeration uses a nested enumerator that reads headers live from the rows and fails
 * once the rows change.
 */
namespace Dratanor.Oak.UI.Controls {
    using System;
    using System.Collections;
    using System.Collections.Specialized;
    using System.Windows;

    internal sealed class DataGridRowHeaderCollection : IEnumerable, INotifyCollectionChanged, IDisposable
    {
        public event NotifyCollectionChangedEventHandler CollectionChanged;
        /// <summary>
        /// The source rows; may be null, in which case no change events arrive.
        /// </summary>
        private readonly System.Collections.ObjectModel.ObservableCollection<DataGridRow> _rows;

        public DataGridRowHeaderCollection(System.Collections.ObjectModel.ObservableCollection<DataGridRow> rows)
        {
            this._rows = rows;
            if (this._rows != null)
            {
                this._rows.CollectionChanged += new NotifyCollectionChangedEventHandler(this.OnRowsChanged);
            }
        }

        private void FireCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            this.CollectionChanged?.Invoke(this, args);
        }

        /// <summary>
        /// Maps the changed items position by position so the indexes in the forwarded event still
        /// line up; items that are not a DataGridRow become null entries. Example: [r1, x] with
        /// r1.Header "A" gives ["A", null].
        /// </summary>
        private static object[] HeadersFromRows(IList rows)
        {
            object[] objArray = new object[rows.Count];
            for (int i = 0; i < rows.Count; i++)
            {
                DataGridRow row = rows[i] as DataGridRow;
                if (row != null)
                {
                    objArray[i] = row.Header;
                    continue;
                }
                objArray[i] = null;
            }
            return objArray;
        }

        private void OnRowsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Each action is re-raised with the same action and indexes; Move passes the moved
            // headers with the new index before the old, as that event-args constructor expects,
            // and Reset carries no items.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    this.FireCollectionChanged(new NotifyCollectionChangedEventArgs(e.Action, HeadersFromRows(e.NewItems), e.NewStartingIndex));
                    break;

                case NotifyCollectionChangedAction.Remove:
                    this.FireCollectionChanged(new NotifyCollectionChangedEventArgs(e.Action, HeadersFromRows(e.OldItems), e.OldStartingIndex));
                    break;

                case NotifyCollectionChangedAction.Replace:
                    this.FireCollectionChanged(new NotifyCollectionChangedEventArgs(e.Action, HeadersFromRows(e.NewItems), HeadersFromRows(e.OldItems), e.OldStartingIndex));
                    break;

                case NotifyCollectionChangedAction.Move:
                    this.FireCollectionChanged(new NotifyCollectionChangedEventArgs(e.Action, HeadersFromRows(e.OldItems), e.NewStartingIndex, e.OldStartingIndex));
                    break;

                case NotifyCollectionChangedAction.Reset:
                    this.FireCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                    break;
            }
        }

        /// <summary>
        /// Unsubscribing stops the rows collection from holding and notifying this object after
        /// use.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
            if (this._rows != null)
            {
                this._rows.CollectionChanged -= new NotifyCollectionChangedEventHandler(this.OnRowsChanged);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return new RowHeaderCollectionEnumerator(this._rows);
        }

        internal void NotifyHeaderPropertyChanged(DataGridRow row, DependencyPropertyChangedEventArgs e)
        {
            // Raises a Replace of the old header by the new one at the row's position; a row not
            // in the collection gives IndexOf -1.
            this.FireCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, e.NewValue, e.OldValue, this._rows.IndexOf(row)));
        }

        public DataGridRow RowFromIndex(int index)
        {
            // Out-of-range indexes, including negative ones, return null rather than throwing.
            if ((index >= 0) && (index < this._rows.Count))
            {
                return this._rows[index];
            }
            return null;
        }

        /// <summary>
        /// Walks the rows by position and returns each row's Header, or null for a null row. Any
        /// change to the rows after creation sets a flag that is never cleared, so MoveNext, Reset
        /// and Current throw from then on.
        /// </summary>
        private sealed class RowHeaderCollectionEnumerator : IDisposable, IEnumerator
        {
            private int _current;
            private readonly System.Collections.ObjectModel.ObservableCollection<DataGridRow> _rows;
            private bool _rowsChanged;

            public RowHeaderCollectionEnumerator(System.Collections.ObjectModel.ObservableCollection<DataGridRow> rows)
            {
                if (rows != null)
                {
                    this._rows = rows;
                    // The enumerator keeps a subscription on the rows; foreach disposes it, which
                    // removes the handler.
                    this._rows.CollectionChanged += new NotifyCollectionChangedEventHandler(this.OnRowsChanged);
                }
                this._current = -1;
            }

            private void OnRowsChanged(object sender, NotifyCollectionChangedEventArgs e)
            {
                this._rowsChanged = true;
            }

            public void Dispose()
            {
                GC.SuppressFinalize(this);
                if (this._rows != null)
                {
                    this._rows.CollectionChanged -= new NotifyCollectionChangedEventHandler(this.OnRowsChanged);
                }
            }

            public bool MoveNext()
            {
                if (this.HasChanged)
                {
                    throw new InvalidOperationException();
                }
                // With null rows the sequence is empty.
                if ((this._rows != null) && (this._current < (this._rows.Count - 1)))
                {
                    this._current++;
                    return true;
                }
                return false;
            }

            public void Reset()
            {
                if (this.HasChanged)
                {
                    throw new InvalidOperationException();
                }
                this._current = -1;
            }

            public object Current
            {
                get
                {
                    if (!this.IsValid)
                    {
                        throw new InvalidOperationException();
                    }
                    DataGridRow row = this._rows[this._current];
                    if (row == null)
                    {
                        return null;
                    }
                    return row.Header;
                }
            }

            private bool HasChanged
            {
                get
                {
                    return this._rowsChanged;
                }
            }

            private bool IsValid
            {
                get
                {
                    return ((((this._rows != null) && (this._current >= 0)) && (this._current < this._rows.Count)) && !this.HasChanged);
                }
            }
        }
    }
}
