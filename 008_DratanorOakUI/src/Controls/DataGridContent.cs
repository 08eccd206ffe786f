/*
 * Base class for the content of a grid column: derived types create the display and editing
 * elements for a cell, and this class supplies the shared binding, the choice of style and a way
 * back to the owning grid. The binding always targets the "Value" path of the cell's data context.
 * Setting either style property calls back into the owning grid with a refresh-cell-content
 * notification, so cells pick up the new style. Owner is set from inside the assembly; until it is
 * set, edit requests and change notifications do nothing.
 */
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;

using JetBrains.Annotations;

namespace Dratanor.Oak.UI.Controls
{
    public abstract class DataGridContent : DependencyObject
    {
        [NotNull]
        private readonly Binding _binding;

        [CanBeNull]
        private DataGrid _owner;

        public DataGridContent()
        {
            // One binding is created per content instance and then shared by every element that
            // ApplyBinding targets.
            this._binding = new Binding("Value");
        }

        [CanBeNull]
        public BindingBase Binding => this._binding;

        public Style EditingElementStyle
        {
            get { return (Style)this.GetValue(EditingElementStyleProperty); }
            set { this.SetValue(EditingElementStyleProperty, value); }
        }

        /// <summary>
        /// Style that will be applied for <em>generated</em> elements.
        /// </summary>
        public Style ElementStyle
        {
            get { return (Style)this.GetValue(ElementStyleProperty); }
            set { this.SetValue(ElementStyleProperty, value); }
        }

        /// <summary>
        /// The setter is internal, so only code in this assembly can attach content to a grid,
        /// while derived types can still read it.
        /// </summary>
        protected internal DataGrid Owner
        {
            get
            {
                return this._owner;
            }

            internal set
            {
                this._owner = value;
            }
        }

        public abstract FrameworkElement GenerateEditingElement([NotNull] DataGridCell cell, IDataGridDataSource dataSource);

        public abstract FrameworkElement GenerateElement([NotNull] DataGridCell cell, IDataGridDataSource dataSource);

        public abstract void OnCellInput(InputEventArgs e);

        public abstract void PrepareCellForEdit([NotNull] FrameworkElement editingElement, RoutedEventArgs editingEventArgs);

        /// <summary>
        /// Shared callback for both style properties; it forwards the changed property's name to
        /// the owner.
        /// </summary>
        private static void NotifyPropertyChangeForRefreshContent(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DataGridContent)d).NotifyPropertyChanged(e.Property.Name);
        }

        /// <summary>
        /// In editing mode, a missing EditingElementStyle falls back to ElementStyle only when
        /// defaultToElementStyle is true. For example, editing with no editing style and the flag
        /// set gives ElementStyle; with the flag cleared it gives null.
        /// </summary>
        private Style PickStyle(bool isEditing, bool defaultToElementStyle)
        {
            Style result = isEditing ? this.EditingElementStyle : this.ElementStyle;
            if (isEditing && defaultToElementStyle && result == null)
            {
                result = this.ElementStyle;
            }

            return result;
        }

        /// <summary>
        /// With a binding, the target property is bound; otherwise any existing binding on that
        /// property is removed, so the element is not left bound to an earlier source.
        /// </summary>
        internal void ApplyBinding([NotNull] DependencyObject target, DependencyProperty property)
        {
            BindingBase b = this.Binding;
            if (b != null)
            {
                BindingOperations.SetBinding(target, property, b);
            }
            else
            {
                BindingOperations.ClearBinding(target, property);
            }
        }

        internal void ApplyStyle(bool isEditing, bool defaultToElementStyle, [NotNull] FrameworkElement element)
        {
            Style style = this.PickStyle(isEditing, defaultToElementStyle);
            // A null choice leaves the element's current style untouched instead of clearing it.
            if (style != null)
            {
                element.Style = style;
            }
        }

        /// <summary>
        /// The event is marked handled only when an owner exists and accepts the edit. The OR
        /// assignment can set Handled but never clears a flag that another handler has already set.
        /// </summary>
        protected void BeginEdit(InputEventArgs e, bool handled)
        {
            if (this._owner?.BeginEdit(e) ?? false)
            {
                e.Handled |= handled;
            }
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            DataGrid o = this.Owner;
            // Without an owner this is a no-op. Default event args are passed, so receivers only
            // get the property name and the sender.
            o?.NotifyPropertyChanged(this, propertyName, default(DependencyPropertyChangedEventArgs), DataGridNotificationTarget.RefreshCellContent);
        }

        public static readonly DependencyProperty EditingElementStyleProperty = DependencyProperty.Register(
            nameof(EditingElementStyle),
            typeof(Style),
            typeof(DataGridContent),
            new FrameworkPropertyMetadata(default(Style), NotifyPropertyChangeForRefreshContent));

        public static readonly DependencyProperty ElementStyleProperty = DependencyProperty.Register(
            nameof(ElementStyle),
            typeof(Style),
            typeof(DataGridContent),
            new FrameworkPropertyMetadata(default(Style), NotifyPropertyChangeForRefreshContent));
    }
}
