/*
 * Describes one row of the grid. It is a non-visual DependencyObject that holds per-row settings:
 * header content and style, display index, visibility and selection. It also holds the
 * DataDimensionKey for the row's data. Changes to the header, display index and visibility
 * properties call NotifyPropertyChanged with DataGridNotificationTarget flags that name the grid
 * parts affected. HeaderStyle is coerced through DataGridHelper, so the owning DataGrid's
 * RowHeaderStyle can stand in for it during a transfer. DisplayIndex coercion hands each new value
 * to the owning grid for validation.
 */
using Dratanor.Oak.UI.Controls.DataGridEditor;
using System.Windows;
using System.Windows.Controls;
using Dratanor.Data.Infrastructure;
namespace Dratanor.Oak.UI.Controls
{
	public sealed class DataGridRow : DependencyObject
	{
		/// <summary>
		/// While this is null, DisplayIndex is not validated and HeaderStyle has no parent value to
		/// take.
		/// </summary>
		private DataGrid _dataGridOwner;

		private DataDimensionKey _dimensionKey;

		public static readonly DependencyProperty DimensionTypeProperty = DependencyProperty.Register("DimensionType", typeof(DataGridDimensionType), typeof(DataGridRow), new PropertyMetadata(DataGridDimensionType.Embedded));

		public static readonly DependencyProperty DimensionVisibilityProperty = DependencyProperty.Register("DimensionVisibility", typeof(DataDimensionStructureVisibility), typeof(DataGridRow), new PropertyMetadata(DataDimensionStructureVisibility.Visible));

		/// <summary>
		/// Defaults to -1. Each change notifies the cells, the row headers, the rows collection and
		/// the grid.
		/// </summary>
		public static readonly DependencyProperty DisplayIndexProperty = DependencyProperty.Register("DisplayIndex", typeof(int), typeof(DataGridRow), new FrameworkPropertyMetadata(-1, DisplayIndexChanged, OnCoerceDisplayIndex));

		public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(object), typeof(DataGridRow), new FrameworkPropertyMetadata(null, OnNotifyRowHeaderPropertyChanged));

		public static readonly DependencyProperty HeaderStringFormatProperty = DependencyProperty.Register("HeaderStringFormat", typeof(string), typeof(DataGridRow), new FrameworkPropertyMetadata(null, OnNotifyRowHeaderPropertyChanged));

		/// <summary>
		/// Coerced by OnCoerceHeaderStyle, so it can resolve to the grid's RowHeaderStyle during
		/// DataGridHelper.TransferProperty.
		/// </summary>
		public static readonly DependencyProperty HeaderStyleProperty = DependencyProperty.Register("HeaderStyle", typeof(Style), typeof(DataGridRow), new FrameworkPropertyMetadata(null, OnNotifyRowHeaderPropertyChanged, OnCoerceHeaderStyle));

		public static readonly DependencyProperty HeaderTemplateProperty = DependencyProperty.Register("HeaderTemplate", typeof(DataTemplate), typeof(DataGridRow), new FrameworkPropertyMetadata(null, OnNotifyRowHeaderPropertyChanged));

		public static readonly DependencyProperty HeaderTemplateSelectorProperty = DependencyProperty.Register("HeaderTemplateSelector", typeof(DataTemplateSelector), typeof(DataGridRow), new FrameworkPropertyMetadata(null, OnNotifyRowHeaderPropertyChanged));

		public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool?), typeof(DataGridRow), new PropertyMetadata(false));

		public static readonly DependencyProperty VisibilityProperty = DependencyProperty.Register("Visibility", typeof(Visibility), typeof(DataGridRow), new FrameworkPropertyMetadata(Visibility.Visible, OnVisibilityPropertyChanged));

		internal DataGrid DataGridOwner
		{
			get
			{
				return _dataGridOwner;
			}
			set
			{
				_dataGridOwner = value;
			}
		}

		public DataDimensionKey DimensionKey
		{
			get
			{
				return _dimensionKey;
			}
			internal set
			{
				_dimensionKey = value;
			}
		}

		public DataGridDimensionType DimensionType
		{
			get
			{
				return (DataGridDimensionType)GetValue(DimensionTypeProperty);
			}
			set
			{
				SetValue(DimensionTypeProperty, value);
			}
		}

		public DataDimensionStructureVisibility DimensionVisibility
		{
			get
			{
				return (DataDimensionStructureVisibility)GetValue(DimensionVisibilityProperty);
			}
			set
			{
				SetValue(DimensionVisibilityProperty, value);
			}
		}

		public int DisplayIndex
		{
			get
			{
				return (int)GetValue(DisplayIndexProperty);
			}
			set
			{
				SetValue(DisplayIndexProperty, value);
			}
		}

		public object Header
		{
			get
			{
				return GetValue(HeaderProperty);
			}
			set
			{
				SetValue(HeaderProperty, value);
			}
		}

		public Style HeaderStyle
		{
			get
			{
				return (Style)GetValue(HeaderStyleProperty);
			}
			set
			{
				SetValue(HeaderStyleProperty, value);
			}
		}

		public DataTemplate HeaderTemplate
		{
			get
			{
				return (DataTemplate)GetValue(HeaderTemplateProperty);
			}
			set
			{
				SetValue(HeaderTemplateProperty, value);
			}
		}

		public DataTemplateSelector HeaderTemplateSelector
		{
			get
			{
				return (DataTemplateSelector)GetValue(HeaderTemplateSelectorProperty);
			}
			set
			{
				SetValue(HeaderTemplateSelectorProperty, value);
			}
		}

		public bool? IsSelected
		{
			get
			{
				return (bool?)GetValue(IsSelectedProperty);
			}
			set
			{
				SetValue(IsSelectedProperty, value);
			}
		}

		/// <summary>
		/// Only Visible counts as visible; Hidden and Collapsed both give false.
		/// </summary>
		internal bool IsVisible
		{
			get
			{
				return Visibility == Visibility.Visible;
			}
		}

		public Visibility Visibility
		{
			get
			{
				return (Visibility)GetValue(VisibilityProperty);
			}
			set
			{
				SetValue(VisibilityProperty, value);
			}
		}

		private static void DisplayIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((DataGridRow)d).NotifyPropertyChanged(d, e, DataGridNotificationTarget.Cells | DataGridNotificationTarget.CellsPresenter | DataGridNotificationTarget.DataGrid | DataGridNotificationTarget.RowHeaders | DataGridNotificationTarget.Rows | DataGridNotificationTarget.RowCollection | DataGridNotificationTarget.RowHeadersPresenter);
		}

		/// <summary>
		/// Returns the value unchanged. It only lets the owning grid check the new index for this
		/// row, and does nothing when the row has no owner.
		/// </summary>
		private static object OnCoerceDisplayIndex(DependencyObject d, object baseValue)
		{
			DataGridRow dataGridRow = (DataGridRow)d;
			if (dataGridRow.DataGridOwner != null)
			{
				dataGridRow.DataGridOwner.ValidateDisplayIndex(dataGridRow, (int)baseValue);
			}
			return baseValue;
		}

		/// <summary>
		/// Passes the owning grid as the parent to GetCoercedTransferPropertyValue. Example: during
		/// a transfer, the row's HeaderStyle is unset (Default) and the grid's RowHeaderStyle is
		/// set locally, so the grid's style is returned. Outside a transfer, or with no owner,
		/// baseValue passes through.
		/// </summary>
		private static object OnCoerceHeaderStyle(DependencyObject d, object baseValue)
		{
			DataGridRow dataGridRow;
			if ((dataGridRow = (d as DataGridRow)) != null)
			{
				return DataGridHelper.GetCoercedTransferPropertyValue(dataGridRow, baseValue, HeaderStyleProperty, dataGridRow.DataGridOwner, DataGrid.RowHeaderStyleProperty);
			}
			return baseValue;
		}

		private static void OnNotifyRowHeaderPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((DataGridRow)d).NotifyPropertyChanged(d, e, DataGridNotificationTarget.RowHeaders | DataGridNotificationTarget.Rows);
		}

		/// <summary>
		/// Notifies only when the row enters or leaves Visible. A change between Hidden and
		/// Collapsed sends no notification.
		/// </summary>
		private static void OnVisibilityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs eventArgs)
		{
			Visibility visibility = (Visibility)eventArgs.OldValue;
			Visibility visibility2 = (Visibility)eventArgs.NewValue;
			if (visibility == Visibility.Visible || visibility2 == Visibility.Visible)
			{
				((DataGridRow)d).NotifyPropertyChanged(d, eventArgs, DataGridNotificationTarget.CellsPresenter | DataGridNotificationTarget.DataGrid | DataGridNotificationTarget.RowHeaders | DataGridNotificationTarget.RowCollection | DataGridNotificationTarget.RowHeadersPresenter);
			}
		}

		/// <summary>
		/// Overload that passes an empty property name.
		/// </summary>
		internal void NotifyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e, DataGridNotificationTarget target)
		{
			NotifyPropertyChanged(d, string.Empty, e, target);
		}

		internal void NotifyPropertyChanged(DependencyObject d, string propertyName, DependencyPropertyChangedEventArgs e, DataGridNotificationTarget target)
		{
			DataGridHelper.ShouldNotifyRows(target);
			if (!DataGridHelper.ShouldNotifyCellsPresenter(target) && !DataGridHelper.ShouldNotifyCells(target))
			{
				DataGridHelper.ShouldRefreshCellContent(target);
			}
		}

		internal void SyncProperties()
		{
		}
	}
}
