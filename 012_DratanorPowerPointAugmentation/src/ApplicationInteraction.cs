/*
 * Holds the before-command and after-command events published through IInteraction. The internal
 * Raise methods let code in the assembly fire them with this object as sender, passing the
 * arguments on unchanged.
 */
using Dratanor.Events;
using Dratanor.Office.Augmentation;

namespace Dratanor.PowerPoint.Augmentation
{
    internal sealed class ApplicationInteraction : IInteraction
    {
        #region Fields

        /// <summary>
        /// Exposed only as IEvent through the properties, so outside code can subscribe while
        /// raising stays inside this class.
        /// </summary>
        private EventSource<ApplicationInteraction, OfficeCommandEventArgs> _officeCommandAfterAction;
        private EventSource<ApplicationInteraction, OfficeCommandEventArgs> _officeCommandBeforeAction;

        #endregion

        #region Properties

        public IEvent<IInteraction, OfficeCommandEventArgs> OfficeCommandAfterAction =>
            _officeCommandAfterAction.Get();

        public IEvent<IInteraction, OfficeCommandEventArgs> OfficeCommandBeforeAction =>
            _officeCommandBeforeAction.Get();

        #endregion

        #region Methods

        private void OnAfterCommandEvent(OfficeCommandEventArgs eventArgs)
        {
            _officeCommandAfterAction.Raise(this, eventArgs);
        }

        private void OnBeforeCommandEvent(OfficeCommandEventArgs eventArgs)
        {
            _officeCommandBeforeAction.Raise(this, eventArgs);
        }

        internal void RaiseAfterCommandEvent(OfficeCommandEventArgs eventArgs)
        {
            OnAfterCommandEvent(eventArgs);
        }

        internal void RaiseBeforeCommandEvent(OfficeCommandEventArgs eventArgs)
        {
            OnBeforeCommandEvent(eventArgs);
        }
        #endregion
    }
}
