/*
 * Edits the value of one grid cell outside the grid, in a multi-line text editor. The cell and its
 * data source arrive through dependency properties; whenever either changes, the editor rebuilds a
 * cell value from the two and uses it as its data context, and the text is bound to that value's
 * Value. The control stays disabled until a valid cell and a data source are both present. Content
 * changes from the data source are forwarded to the current cell value. Committing or cancelling
 * moves focus on to the next element, and IsEditing follows whether the inner editor has focus.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

using Dratanor.Events;
using Dratanor.Input;
using Dratanor.Library.Commands;
using Dratanor.UI.WpfControls.Shared;

namespace Dratanor.Oak.UI.Controls
{
    public class DataGridExternalCellEditor : Decorator
    {
        public static readonly DependencyProperty CellInfoProperty = DependencyProperty.Register(
            nameof(CellInfo),
            typeof(DataGridCellInfo),
            typeof(DataGridExternalCellEditor),
            new PropertyMetadata(OnCellInfoChanged));

        public static readonly DependencyProperty DataSourceProperty = DependencyProperty.Register(
            nameof(DataSource),
            typeof(IDataGridDataSource),
            typeof(DataGridExternalCellEditor),
            new PropertyMetadata(OnDataSourceChanged));

        public static readonly DependencyProperty IsEditingProperty = DependencyProperty.Register(
            nameof(IsEditing),
            typeof(bool),
            typeof(DataGridExternalCellEditor),
            new FrameworkPropertyMetadata(BooleanBoxes.FalseBox));

        private EventListener _listener;

        private TextContentEditor _textContentEditor;

        private BindingExpressionBase _valueBinding;

        public DataGridExternalCellEditor()
        {
            // Starts disabled; UpdateFromSource enables it once a valid cell and a data source are
            // present.
            this.IsEnabled = false;
            this._textContentEditor = new TextContentEditor
                                          {
                                              AcceptsReturn = AcceptsReturnBehaviour.AcceptsReturn,
                                              AcceptsTab = true,
                                          };
            this.Child = this._textContentEditor;
            this.Focusable = false;

            // The binding expression is kept so that cancelling can reload the shown text from the
            // cell value.
            this._valueBinding = BindingOperations.SetBinding(
                this._textContentEditor,
                TextContentEditor.ValueProperty,
                new Binding(nameof(DataGridCellValue.Value)));

            this.CommitEdit = new RelayCommand(this.DoCommitEdit);
            this.CancelEdit = new RelayCommand(this.DoCancelEdit);

            // Until a cell is shown, the data context is the default cell value.
            this.DataContext = default(DataGridCellValue);
            this._textContentEditor.GotFocus += this.EditorOnGotFocus;
            this._textContentEditor.LostFocus += this.EditorOnLostFocus;
        }

        public ICommand CancelEdit { get; }

        /// <summary>
        /// Gets or sets the position to display in the cell editor.
        /// </summary>
        public DataGridCellInfo CellInfo
        {
            get
            {
                return (DataGridCellInfo)this.GetValue(CellInfoProperty);
            }

            set
            {
                this.SetValue(CellInfoProperty, value);
            }
        }

        public ICommand CommitEdit { get; }

        public IDataGridDataSource DataSource
        {
            get
            {
                return (IDataGridDataSource)this.GetValue(DataSourceProperty);
            }

            set
            {
                this.SetValue(DataSourceProperty, value);
            }
        }

        public bool IsEditing
        {
            get
            {
                return (bool)this.GetValue(IsEditingProperty);
            }

            set
            {
                this.SetValue(IsEditingProperty, value);
            }
        }

        /// <summary>
        /// Passes the data source's notice to the cell value currently shown, so it can react when
        /// its own key is among the changed ones.
        /// </summary>
        private void DataSourceOnContentChanged(IDataGridDataSource sender, DataGridDataSourceContentEventArgs args)
        {
            if (this.DataContext is DataGridCellValue v)
            {
                v.OnContentChanged(args);
            }
        }

        private void DoCancelEdit()
        {
            // Reading the source back into the editor drops any typed text before focus moves
            // away.
            this._valueBinding.UpdateTarget();
            this._textContentEditor.MoveFocusNext();
        }

        /// <summary>
        /// Committing only moves focus on from the editor; it does not read or write the value
        /// itself.
        /// </summary>
        private void DoCommitEdit()
        {
            this._textContentEditor.MoveFocusNext();
        }

        /// <summary>
        /// IsEditing is true exactly while the inner editor has focus, so bindings on IsEditing
        /// follow focus rather than keystrokes.
        /// </summary>
        private void EditorOnGotFocus(object sender, RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            this.IsEditing = true;
        }

        private void EditorOnLostFocus(object sender, RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            this.IsEditing = false;
        }

        [SuppressMessage("ReSharper", "UseNameofExpression")]
        private static void OnCellInfoChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is DataGridExternalCellEditor editor))
            {
                return;
            }

            // New values that are not a DataGridCellInfo are ignored, so the current data context
            // stays as it was.
            if (!(e.NewValue is DataGridCellInfo cellInfo))
            {
                return;
            }

            editor.UpdateFromSource(cellInfo);
        }

        [SuppressMessage("ReSharper", "UseNameofExpression")]
        private static void OnDataSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is DataGridExternalCellEditor editor))
            {
                return;
            }

            // The handler moves from the old source to the new one, so content notices come only
            // from the current source and the editor does not handle them twice.
            if (e.OldValue is IDataGridDataSource oldValue)
            {
                editor._listener.Unsubscribe(
                    oldValue.ContentChanged,
                    editor.DataSourceOnContentChanged);
            }

            if (e.NewValue is IDataGridDataSource newValue)
            {
                editor._listener.SubscribeStrong(
                    newValue.ContentChanged,
                    editor.DataSourceOnContentChanged);
            }

            // Rebuilds the data context for the current cell, because the old cell value still
            // refers to the previous source.
            editor.UpdateFromSource(editor.CellInfo);
        }

        private void UpdateFromSource(DataGridCellInfo cellInfo)
        {
            // An invalid cell leaves everything as it was, including a cell value that was built
            // earlier.
            if (!cellInfo.IsValid)
            {
                return;
            }

            if (this.DataSource == null)
            {
                this.DataContext = default(DataGridCellValue);
                this.IsEnabled = false;
            }
            else
            {
                this.IsEnabled = true;
                this.DataContext = new DataGridCellValue(cellInfo, this.DataSource);
            }
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Modifier keys are read at the time of the key press; Return with Ctrl, or with Ctrl
            // and Shift, commits, while plain Return reaches the editor, which accepts returns.
            var modifierKey = ModifierKey.GetCurrent();

            if (e.Key == Key.Return && modifierKey == ModifierKey.Ctrl)
            {
                this.DoCommitEdit();
                e.Handled = true;
            }

            if (e.Key == Key.Return && modifierKey == (ModifierKey.Ctrl + ModifierKey.Shift))
            {
                this.DoCommitEdit();
                e.Handled = true;
            }

            // Escape cancels whatever modifiers are held.
            if (e.Key == Key.Escape)
            {
                this.DoCancelEdit();
                e.Handled = true;
            }

            // Keys handled here are not passed to the base handler.
            if (e.Handled)
            {
                return;
            }

            base.OnKeyDown(e);
        }
    }
}
