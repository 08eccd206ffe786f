/*
 * A clickable WPF row header that mirrors its DataGridRow. Its read-only DimensionType,
 * DimensionVisibility and DisplayIndex, along with its content, template, string format, style and
 * height, are produced by coerce callbacks that read the bound Row or the owning grid. The grid
 * attaches a row with PrepareRowHeader, which sets Row before coercing, and detaches it with
 * ClearHeader. A left mouse press anywhere on the header passes row selection to the grid. The
 * context menu is rebuilt on each opening, and the gripper thumbs in the template are wired to the
 * resize handlers whenever a template is applied.
 */
namespace Dratanor.Oak.UI.Controls {
    using Dratanor.Oak.UI.Controls.DataGridEditor;
    using Dratanor.Library;
    using Dratanor.Library.Commands;
    using Dratanor.Library.Meta;
    using Dratanor.UI.WpfControls;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;

    [TemplatePart(Name="PART_TopHeaderGripper", Type=typeof(Thumb))]
    [TemplatePart(Name="PART_BottomHeaderGripper", Type=typeof(Thumb))]
    public partial class DataGridRowHeader : ButtonBase, IDataGridDimensionHeader
    {
        private const string c_leftHeaderGripperTemplateName = "PART_LeftHeaderGripper";
        private static readonly DependencyPropertyKey DimensionTypePropertyKey;
        public static readonly DependencyProperty DimensionTypeProperty;
        private static readonly DependencyPropertyKey DimensionVisibilityPropertyKey;
        public static readonly DependencyProperty DimensionVisibilityProperty;
        private static readonly DependencyPropertyKey DisplayIndexPropertyKey;
        public static readonly DependencyProperty DisplayIndexProperty;
        private const string c_rightHeaderGripperTemplateName = "PART_RightHeaderGripper";
        /// <summary>
        /// Thumbs from the template that is currently applied, kept so their handlers can be
        /// removed when the template changes; null when the template has no part of that name.
        /// </summary>
        private Thumb _leftGripper;
        private Thumb _rightGripper;
        public static readonly DependencyProperty RowProperty;

        static DataGridRowHeader()
        {
            // The three read-only properties ignore any base value because their coerce callbacks
            // read from Row, so these defaults (Embedded, Visible, -1) match what the callbacks
            // return when no row is attached.
            DimensionTypePropertyKey = DependencyProperty.RegisterReadOnly("DimensionType", typeof(DataGridDimensionType), typeof(DataGridRowHeader), new FrameworkPropertyMetadata(DataGridDimensionType.Embedded, null, new CoerceValueCallback(DataGridRowHeader.OnCoerceDimensionType)));
            DimensionVisibilityPropertyKey = DependencyProperty.RegisterReadOnly("DimensionVisibility", typeof(Dratanor.Oak.UI.Controls.DataDimensionStructureVisibility), typeof(DataGridRowHeader), new FrameworkPropertyMetadata(Dratanor.Oak.UI.Controls.DataDimensionStructureVisibility.Visible, null, new CoerceValueCallback(DataGridRowHeader.OnCoerceDimensionVisibility)));
            DisplayIndexPropertyKey = DependencyProperty.RegisterReadOnly("DisplayIndex", typeof(int), typeof(DataGridRowHeader), new FrameworkPropertyMetadata(-1, new PropertyChangedCallback(DataGridRowHeader.OnDisplayIndexChanged), new CoerceValueCallback(DataGridRowHeader.OnCoerceDisplayIndex)));
            // Row has plain metadata with no change callback, so assigning it does not by itself
            // refresh the values coerced from it; PrepareRowHeader transfers and coerces them
            // after setting it.
            RowProperty = DependencyProperty.Register("Row", typeof(DataGridRow), typeof(DataGridRowHeader), new PropertyMetadata(null));
            DisplayIndexProperty = DisplayIndexPropertyKey.DependencyProperty;
            DimensionTypeProperty = DimensionTypePropertyKey.DependencyProperty;
            DimensionVisibilityProperty = DimensionVisibilityPropertyKey.DependencyProperty;
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DataGridRowHeader), new FrameworkPropertyMetadata(typeof(DataGridRowHeader)));
            // Each overridden header property gets a coerce callback that sources it from the row
            // or grid, plus a change callback that forwards to NotifyPropertyChanged.
            ContentControl.ContentProperty.OverrideMetadata(typeof(DataGridRowHeader), new FrameworkPropertyMetadata(new PropertyChangedCallback(DataGridRowHeader.OnNotifyPropertyChanged), new CoerceValueCallback(DataGridRowHeader.OnCoerceContent)));
            ContentControl.ContentTemplateProperty.OverrideMetadata(typeof(DataGridRowHeader), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(DataGridRowHeader.OnNotifyPropertyChanged), new CoerceValueCallback(DataGridRowHeader.OnCoerceContentTemplate)));
            ContentControl.ContentTemplateSelectorProperty.OverrideMetadata(typeof(DataGridRowHeader), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(DataGridRowHeader.OnNotifyPropertyChanged), new CoerceValueCallback(DataGridRowHeader.OnCoerceContentTemplateSelector)));
            ContentControl.ContentStringFormatProperty.OverrideMetadata(typeof(DataGridRowHeader), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(DataGridRowHeader.OnNotifyPropertyChanged), new CoerceValueCallback(DataGridRowHeader.OnCoerceStringFormat)));
            FrameworkElement.StyleProperty.OverrideMetadata(typeof(DataGridRowHeader), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(DataGridRowHeader.OnNotifyPropertyChanged), new CoerceValueCallback(DataGridRowHeader.OnCoerceStyle)));
            FrameworkElement.HeightProperty.OverrideMetadata(typeof(DataGridRowHeader), new FrameworkPropertyMetadata(new PropertyChangedCallback(DataGridRowHeader.OnNotifyPropertyChanged), new CoerceValueCallback(DataGridRowHeader.OnCoerceHeight)));
            // Both class handlers pass true for handledEventsToo, so they still run when a child
            // element such as a gripper or the content has already marked the event handled.
            EventManager.RegisterClassHandler(typeof(DataGridRowHeader), FrameworkElement.ContextMenuOpeningEvent, new ContextMenuEventHandler(DataGridRowHeader.OnRowHeaderContextMenuOpening), true);
            EventManager.RegisterClassHandler(typeof(DataGridRowHeader), UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(DataGridRowHeader.OnAnyMouseLeftButtonDownThunk), true);
            // Overriding Focusable to false keeps the header from taking keyboard focus.
            UIElement.FocusableProperty.OverrideMetadata(typeof(DataGridRowHeader), new FrameworkPropertyMetadata(false));
        }

        private void HookupGripperEvents()
        {
            // Unhooking first detaches the thumbs of any previous template, so reapplying a
            // template does not leave handlers on old thumbs or subscribe the same thumb twice.
            this.UnhookGripperEvents();
            this._leftGripper = base.GetTemplateChild("PART_LeftHeaderGripper") as Thumb;
            this._rightGripper = base.GetTemplateChild("PART_RightHeaderGripper") as Thumb;
            // Both grippers share the same handlers; OnRowHeaderResize tells them apart by sender
            // through HeaderToResize.
            if (this._leftGripper != null)
            {
                this._leftGripper.DragStarted += new DragStartedEventHandler(this.OnRowHeaderGripperDragStarted);
                this._leftGripper.DragDelta += new DragDeltaEventHandler(this.OnRowHeaderResize);
                this._leftGripper.DragCompleted += new DragCompletedEventHandler(this.OnRowHeaderGripperDragCompleted);
                this._leftGripper.MouseDoubleClick += new MouseButtonEventHandler(this.OnGripperDoubleClicked);
                this.SetLeftGripperVisibility();
            }
            if (this._rightGripper != null)
            {
                this._rightGripper.DragStarted += new DragStartedEventHandler(this.OnRowHeaderGripperDragStarted);
                this._rightGripper.DragDelta += new DragDeltaEventHandler(this.OnRowHeaderResize);
                this._rightGripper.DragCompleted += new DragCompletedEventHandler(this.OnRowHeaderGripperDragCompleted);
                this._rightGripper.MouseDoubleClick += new MouseButtonEventHandler(this.OnGripperDoubleClicked);
                this.SetRightGripperVisibility();
            }
        }

        private void OnAnyMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            DataGridRow row = this.Row;
            DataGrid dataGridOwner = row?.DataGridOwner;
            if ((row != null) && (dataGridOwner != null))
            {
                // The grid performs the selection for the whole row; the second argument is true
                // only while no element holds mouse capture.
                dataGridOwner.HandleSelectionForRowInput(row, Mouse.Captured == null, true, true, DataGrid.SelectionSource.MouseDown);
                // The event is marked handled only when a row and owner exist, so presses on a
                // detached header keep routing.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Static entry point for the class handler; the cast holds because the handler is
        /// registered for DataGridRowHeader.
        /// </summary>
        private static void OnAnyMouseLeftButtonDownThunk(object sender, MouseButtonEventArgs e)
        {
            ((DataGridRowHeader) sender).OnAnyMouseLeftButtonDown(e);
        }

        private void OnCanUserResizeChanged()
        {
        }

        private void OnCanUserResizeRowsChanged()
        {
            // Row is read without a null check, so this needs an attached row; the gripper
            // visibility setters run only when that row belongs to a grid.
            if (this.Row.DataGridOwner != null)
            {
                this.SetLeftGripperVisibility();
                this.SetRightGripperVisibility();
            }
        }

        /// <summary>
        /// Content is sourced from the row's HeaderProperty through the shared transfer helper; the
        /// template, selector and string format callbacks below follow the same pattern with the
        /// matching Header property of Row, which may be null.
        /// </summary>
        private static object OnCoerceContent(DependencyObject d, object baseValue)
        {
            DataGridRowHeader header = d as DataGridRowHeader;
            return DataGridHelper.GetCoercedTransferPropertyValue(header, baseValue, ContentProperty, header.Row, DataGridRow.HeaderProperty);
        }

        private static object OnCoerceContentTemplate(DependencyObject d, object baseValue)
        {
            DataGridRowHeader header = d as DataGridRowHeader;
            return DataGridHelper.GetCoercedTransferPropertyValue(header, baseValue, ContentTemplateProperty, header.Row, DataGridRow.HeaderTemplateProperty);
        }

        private static object OnCoerceContentTemplateSelector(DependencyObject d, object baseValue)
        {
            DataGridRowHeader header = d as DataGridRowHeader;
            return DataGridHelper.GetCoercedTransferPropertyValue(header, baseValue, ContentTemplateSelectorProperty, header.Row, DataGridRow.HeaderTemplateSelectorProperty);
        }

        /// <summary>
        /// Returns the row's DimensionType whatever baseValue is, and Embedded when no row is
        /// attached; the visibility and display-index callbacks follow the same rule with Visible
        /// and -1.
        /// </summary>
        private static object OnCoerceDimensionType(DependencyObject d, object baseValue)
        {
            DataGridRow row = ((DataGridRowHeader) d).Row;
            if (row == null)
            {
                return DataGridDimensionType.Embedded;
            }
            return row.DimensionType;
        }

        private static object OnCoerceDimensionVisibility(DependencyObject d, object baseValue)
        {
            DataGridRow row = ((DataGridRowHeader) d).Row;
            if (row == null)
            {
                return Dratanor.Oak.UI.Controls.DataDimensionStructureVisibility.Visible;
            }
            return row.DimensionVisibility;
        }

        private static object OnCoerceDisplayIndex(DependencyObject d, object baseValue)
        {
            DataGridRow row = ((DataGridRowHeader) d).Row;
            if (row == null)
            {
                return -1;
            }
            return row.DisplayIndex;
        }

        private static object OnCoerceHeight(DependencyObject d, object baseValue)
        {
            // The source grid is the row's DataGridOwner or, with no row, the ParentDataGrid of
            // the DataGridRowHeadersPresenter that templates this header; if neither is found, a
            // null grid goes to the helper.
            DataGridRowHeader header = (DataGridRowHeader) d;
            DataGridRow row = header.Row;
            DataGrid dataGrid = null;
            if (row == null)
            {
                DataGridRowHeadersPresenter templatedParent = header.TemplatedParent as DataGridRowHeadersPresenter;
                if (templatedParent != null)
                {
                    dataGrid = templatedParent.ParentDataGrid;
                }
            }
            else
            {
                dataGrid = row.DataGridOwner;
            }
            // The grid's RowHeaderWidthProperty is the transfer source for this value.
            return DataGridHelper.GetCoercedTransferPropertyValue(header, baseValue, WidthProperty, dataGrid, DataGrid.RowHeaderWidthProperty);
        }

        private static object OnCoerceStringFormat(DependencyObject d, object baseValue)
        {
            DataGridRowHeader header = d as DataGridRowHeader;
            return DataGridHelper.GetCoercedTransferPropertyValue(header, baseValue, ContentStringFormatProperty, header.Row, DataGridRow.HeaderStringFormatProperty);
        }

        private static object OnCoerceStyle(DependencyObject d, object baseValue)
        {
            // Finds the grid the same way as OnCoerceHeight, then gives the helper two sources:
            // the row's HeaderStyle and the grid's RowHeaderStyle.
            DataGridRowHeader header = (DataGridRowHeader) d;
            DataGridRow row = header.Row;
            DataGrid dataGrid = null;
            if (row == null)
            {
                DataGridRowHeadersPresenter templatedParent = header.TemplatedParent as DataGridRowHeadersPresenter;
                if (templatedParent != null)
                {
                    dataGrid = templatedParent.ParentDataGrid;
                }
            }
            else
            {
                dataGrid = row.DataGridOwner;
            }
            return DataGridHelper.GetCoercedTransferPropertyValue(header, baseValue, StyleProperty, row, DataGridRow.HeaderStyleProperty, dataGrid, DataGrid.RowHeaderStyleProperty);
        }

        private static void OnDisplayIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        private void OnGripperDoubleClicked(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Passes the header itself as d, so NotifyPropertyChanged sees a sender that is not a row
        /// and lets the change through its row filter.
        /// </summary>
        private static void OnNotifyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DataGridRowHeader) d).NotifyPropertyChanged(d, e);
        }

        private static void OnRowHeaderContextMenuOpening(object target, ContextMenuEventArgs args)
        {
            ((DataGridRowHeader) target).OnRowHeaderContextMenuOpening(args);
        }

        private void OnRowHeaderContextMenuOpening(ContextMenuEventArgs args)
        {
            // Items are cleared at every opening so entries do not pile up; the menu is rebuilt
            // below from the row's current state.
            this.ContextMenu.Items.Clear();
            DataGridRow row = this.Row;
            DataGrid owner = row?.DataGridOwner;
            // Setting Handled on ContextMenuOpening stops WPF from showing the menu, so a header
            // with no row or grid, or with a row that is not embedded, shows no menu.
            if ((row == null) || (owner == null))
            {
                args.Handled = true;
            }
            else if (row.DimensionType == DataGridDimensionType.Embedded)
            {
                // The command captures the row and owner found at this opening and removes the row
                // by its DimensionKey when invoked.
                ExtendedContextMenuItem newItem = new ExtendedContextMenuItem {
                    Header = "Delete row",
                    Command = new RelayCommand(() => owner.RemoveRow(row.DimensionKey)),
                    Icon = AbstractIcons.Trash
                };
                this.ContextMenu.Items.Add(newItem);
            }
            else
            {
                args.Handled = true;
            }
        }

        private void OnRowHeaderGripperDragCompleted(object sender, DragCompletedEventArgs e)
        {
        }

        private void OnRowHeaderGripperDragStarted(object sender, DragStartedEventArgs e)
        {
        }

        private void OnRowHeaderResize(object sender, DragDeltaEventArgs e)
        {
            // A drag arrives here from either gripper; the horizontal change goes to the header
            // that HeaderToResize picks, and the event is handled only when one is found.
            DataGridRowHeader header = this.HeaderToResize(sender);
            if (header != null)
            {
                RecomputeRowWidthsOnRowResize(header, e.HorizontalChange);
                e.Handled = true;
            }
        }

        /// <summary>
        /// The header whose row a dragged gripper resizes: this one for its far gripper, the header
        /// before it in the panel for its near one (none before the first).
        /// </summary>
        private DataGridRowHeader HeaderToResize(object gripper)
        {
            // Any sender other than the right gripper takes the previous-sibling path.
            if (gripper == this._rightGripper)
            {
                return this;
            }
            // Siblings are the children of the visual parent; if that parent is not a Panel, the
            // index becomes -1 and no header is returned. Example: this header at child index 3
            // gives child 2, and at index 0 gives null.
            UIElementCollection headers = (System.Windows.Media.VisualTreeHelper.GetParent(this) as Panel)?.Children;
            int index = headers?.IndexOf(this) ?? -1;
            return index > 0 ? headers[index - 1] as DataGridRowHeader : null;
        }

        private void OnRowVisibilityChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        private static void RecomputeRowWidthsOnRowResize(DataGridRowHeader header, double horizontalChange)
        {
        }

        private void SetLeftGripperVisibility()
        {
        }

        private void SetLeftGripperVisibility(bool canPreviousRowResize)
        {
        }

        private void SetNextHeaderLeftGripperVisibility(bool canUserResize)
        {
        }

        private void SetRightGripperVisibility()
        {
        }

        private void UnhookGripperEvents()
        {
            // Delegate removal matches by target and method, so these new delegates remove the
            // ones added in HookupGripperEvents; nulling the fields makes repeat calls do nothing.
            if (this._leftGripper != null)
            {
                this._leftGripper.DragStarted -= new DragStartedEventHandler(this.OnRowHeaderGripperDragStarted);
                this._leftGripper.DragDelta -= new DragDeltaEventHandler(this.OnRowHeaderResize);
                this._leftGripper.DragCompleted -= new DragCompletedEventHandler(this.OnRowHeaderGripperDragCompleted);
                this._leftGripper.MouseDoubleClick -= new MouseButtonEventHandler(this.OnGripperDoubleClicked);
                this._leftGripper = null;
            }
            if (this._rightGripper != null)
            {
                this._rightGripper.DragStarted -= new DragStartedEventHandler(this.OnRowHeaderGripperDragStarted);
                this._rightGripper.DragDelta -= new DragDeltaEventHandler(this.OnRowHeaderResize);
                this._rightGripper.DragCompleted -= new DragCompletedEventHandler(this.OnRowHeaderGripperDragCompleted);
                this._rightGripper.MouseDoubleClick -= new MouseButtonEventHandler(this.OnGripperDoubleClicked);
                this._rightGripper = null;
            }
        }

        /// <summary>
        /// Only Row is cleared; values coerced from it earlier stay until something coerces them
        /// again.
        /// </summary>
        internal void ClearHeader()
        {
            this.Row = null;
        }

        /// <summary>
        /// Changes are accepted from the current Row or from any sender that is not a row, such as
        /// the header itself; other rows are ignored. Only a change of
        /// DataGridRow.DimensionTypeProperty triggers work, by re-coercing DimensionType from the
        /// row.
        /// </summary>
        internal void NotifyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DataGridRow row = d as DataGridRow;
            if ((row == null) || ReferenceEquals(row, this.Row))
            {
                if (ReferenceEquals(e.Property, DataGridRow.DimensionTypeProperty))
                {
                    this.CoerceValue(DimensionTypeProperty);
                }
            }
        }

        public override void OnApplyTemplate()
        {
            // Grippers belong to the template, so they are looked up and hooked only after base
            // has applied it.
            base.OnApplyTemplate();
            this.HookupGripperEvents();
        }

        internal void PrepareRowHeader(object item, DataGridRow row)
        {
            // Row is set first because the content transfer and the coercions below read it; row
            // must not be null, since its DisplayIndex is read. TabIndex mirrors that index, and
            // each preparation gets a new context menu that OnRowHeaderContextMenuOpening fills
            // when it opens.
            this.Row = row;
            this.TabIndex = row.DisplayIndex;
            DataGridHelper.TransferProperty(this, ContentProperty);
            this.CoerceValue(DimensionTypeProperty);
            this.CoerceValue(DimensionVisibilityProperty);
            this.ContextMenu = new ExtendedContextMenu();
        }

        /// <summary>
        /// Read-only; the value comes from OnCoerceDimensionType, so it follows Row.
        /// </summary>
        public DataGridDimensionType DimensionType
        {
            get
            {
                return (DataGridDimensionType) this.GetValue(DimensionTypeProperty);
            }
        }

        public DataDimensionStructureVisibility DimensionVisibility
        {
            get
            {
                return (DataDimensionStructureVisibility) this.GetValue(DimensionVisibilityProperty);
            }
        }

        /// <summary>
        /// -1 when no row is attached.
        /// </summary>
        public int DisplayIndex
        {
            get
            {
                return (int) this.GetValue(DisplayIndexProperty);
            }
        }

        public DataGridRow Row
        {
            get
            {
                return (DataGridRow) this.GetValue(RowProperty);
            }
            set
            {
                this.SetValue(RowProperty, value);
            }
        }
    }
}
