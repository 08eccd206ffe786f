/*
 * Publishes item clicks to subscribers. ItemClicked packs the clicked item's selection and the UI
 * element involved into event arguments, then raises them through _changed with this service as
 * the sender. Subscribers attach through Changed.
 */
using System;
using System.Windows;
using Dratanor.Events;
using Dratanor.SelectionSystem;

namespace Dratanor.UI.WpfControls
{
    public class ManagedListBoxItemClickedService
    {
        #region Public Properties

        public IEvent<ManagedListBoxItemClickedService, ManagedListBoxItemClickedEventArgs> Changed => _changed.Get();

        #endregion

        #region Public Methods

        public void ItemClicked(ISelection itemInfo, UIElement uiElement)
        {
            _changed.Raise(this, new ManagedListBoxItemClickedEventArgs(itemInfo, uiElement));
        }

        #endregion

        #region Private Fields

        private EventSource<ManagedListBoxItemClickedService, ManagedListBoxItemClickedEventArgs> _changed;

        #endregion
    }

    public class ManagedListBoxItemClickedEventArgs : EventArgs
    {
        #region Public Constructors

        /// <summary>
        /// Both values are fixed at construction, and neither is checked for null.
        /// </summary>
        public ManagedListBoxItemClickedEventArgs(ISelection itemInfo, UIElement element)
        {
            ItemInfo = itemInfo;
            Element = element;
        }

        #endregion

        #region Public Properties

        public UIElement Element { get; }

        public ISelection ItemInfo { get; }

        #endregion
    }
}
