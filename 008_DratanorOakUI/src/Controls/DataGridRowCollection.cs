/*
 * Keeps the observable list of rows for one DataGrid, built from an attached data source.
 * SetDataSource drops any earlier source and its rows, then adds one row per source entry, copying
 * header, key, type and visibility. Property-change notices reach every row when the target
 * includes rows. Display-index checks throw on indexes outside the list.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace Dratanor.Oak.UI.Controls
{
	internal sealed class DataGridRowCollection : ObservableCollection<DataGridRow>
	{
		private readonly DataGrid _owner;

		private IDataGridDataSource _dataSource;

		internal DataGridRowCollection(DataGrid owner)
		{
			_owner = owner ?? throw new ArgumentNullException("owner");
		}

		/// <summary>
		/// An index of -1 passes only while the row's DisplayIndex is still unset. Adding also
		/// allows Count, to append: with 3 rows, adding accepts 0 to 3, but moving accepts only 0
		/// to 2.
		/// </summary>
		private bool IsDisplayIndexValid(DataGridRow row, int displayIndex, bool isAdding)
		{
			if (displayIndex == -1 && DataGridHelper.IsDefaultValue(row, DataGridRow.DisplayIndexProperty))
			{
				return true;
			}
			if (displayIndex >= 0)
			{
				if (!isAdding)
				{
					return displayIndex < Count;
				}
				return displayIndex <= Count;
			}
			return false;
		}

		internal void ClearDataSource()
		{
			// Rows are cleared only when a source was attached, so rows added without one survive.
			if (_dataSource != null)
			{
				_dataSource = null;
				Clear();
			}
		}

		internal int GetFirstVisibleDisplayIndex()
		{
			return 0;
		}

		internal int GetLastVisibleDisplayIndex()
		{
			return Count - 1;
		}

		internal void NotifyPropertyChanged(DependencyObject d, string propertyName, DependencyPropertyChangedEventArgs e, DataGridNotificationTarget target)
		{
			DataGridHelper.ShouldNotifyRowCollection(target);
			if (!DataGridHelper.ShouldNotifyRows(target))
			{
				return;
			}
			int count = Count;
			for (int i = 0; i < count; i++)
			{
				base[i].NotifyPropertyChanged(d, e, DataGridNotificationTarget.Rows);
			}
		}

		internal void SetDataSource(IDataGridDataSource newSource)
		{
			if (newSource == null)
			{
				throw new ArgumentNullException("newSource");
			}
			ClearDataSource();
			_dataSource = newSource;
			// Rows are added in the source's order, which sets their display order.
			foreach (DataGridRowInfo row in newSource.Rows)
			{
				DataGridRow item = new DataGridRow
				{
					Header = row.Header,
					DimensionKey = row.Key,
					DimensionType = row.DimensionType,
					DimensionVisibility = row.Visibility
				};
				Add(item);
			}
		}

		internal void ValidateDisplayIndex(DataGridRow row, int displayIndex)
		{
			ValidateDisplayIndex(row, displayIndex, false);
		}

		internal void ValidateDisplayIndex(DataGridRow row, int displayIndex, bool isAdding)
		{
			if (!IsDisplayIndexValid(row, displayIndex, isAdding))
			{
				throw new ArgumentOutOfRangeException("displayIndex");
			}
		}
	}
}
