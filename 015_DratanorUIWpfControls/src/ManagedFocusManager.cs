/*
 * Tracks which list box item last took focus, plus a fallback control, so focus can go back to one
 * of them. ManagedItemsControl registers itself through DefaultTo when its FocusManager property
 * changes. It records items through SetFocused as ListItemFocus events bubble up.
 * GetFocusedOrDefault then returns that item, or the fallback when no item is recorded.
 */
using System.Windows;

namespace Dratanor.UI.WpfControls
{
    public class ManagedFocusManager
    {
        #region Public Properties

        /// <summary>
        /// One shared instance, used as the FocusManager default by every ManagedItemsControl that
        /// sets no other manager.
        /// </summary>
        public static ManagedFocusManager Default { get; } = new ManagedFocusManager();

        public ManagedListBoxItem FocusedListBoxItem { get; private set; }

        public string Id => GetHashCode().ToString();

        #endregion

        #region Public Methods

        /// <summary>
        /// The first non-null control wins and later calls are ignored; a null argument leaves the
        /// slot open for a later call.
        /// </summary>
        public void DefaultTo(ManagedItemsControl defaultControl)
        {
            if (_defaultControl == null)
            {
                _defaultControl = defaultControl;
            }
        }

        /// <summary>
        /// Returns null when no item is recorded (or SetFocused was given null) and no default
        /// control was registered.
        /// </summary>
        public FrameworkElement GetFocusedOrDefault()
        {
            var element = (FrameworkElement) FocusedListBoxItem;

            if (element == null)
            {
                element = _defaultControl;
            }

            return element;
        }

        public void SetFocused(ManagedListBoxItem item)
        {
            FocusedListBoxItem = item;
        }

        #endregion Public Methods

        #region Private Fields

        private ManagedItemsControl _defaultControl;

        #endregion
    }
}
