/*
 * Keeps the synchronization service suspended while an Office command runs and brings the active
 * presentation's history up to date after Undo or Redo. Before each command it takes a suspension
 * token from Application.SuspendSyncer; after the command it releases the token and calls
 * SyncHistory on the active window's presentation.
 */
using System;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Office.Augmentation;

namespace Dratanor.PowerPoint.Augmentation
{
    internal sealed class ApplicationCommandHandler
    {
        #region Fields

        private readonly Application _application;
        private readonly IOfficeCommandHub _officeCommandHub;
        private EventListener _listener;
        /// <summary>
        /// Non-null only between a BeforeAction and its matching AfterAction.
        /// </summary>
        private IDisposable _suspendSyncerToken;

        #endregion

        #region Constructors

        internal ApplicationCommandHandler(Application augmentedApplication, IOfficeCommandHub officeCommandHub)
        {
            _application = augmentedApplication;
            _officeCommandHub = officeCommandHub;
            _listener.SubscribeWeak<IOfficeCommandHub, OfficeCommandEventArgs>(
                       _officeCommandHub.BeforeAction,
                       OfficeCommandHubOnBeforeAction);
            _listener.SubscribeWeak<IOfficeCommandHub, OfficeCommandEventArgs>(
                       _officeCommandHub.AfterAction,
                       OfficeCommandHubOnAfterAction);
        }

        #endregion

        #region Methods

        /// <summary>
        /// The token is released before any check, so the syncer resumes even when no presentation
        /// is active; any command other than Undo or Redo throws InvalidOperationException.
        /// </summary>
        private void OfficeCommandHubOnAfterAction(IOfficeCommandHub sender, OfficeCommandEventArgs args)
        {
            if (_suspendSyncerToken != null) {
                _suspendSyncerToken.Dispose();
                _suspendSyncerToken = null;
            }

            var eActivePresentation = _application.ActiveWindow?.DocumentWindow?.Presentation;
            if (eActivePresentation == null)
                return;
            switch (args.Command) {
                case UndoOfficeCommand _:
                case RedoOfficeCommand _:
                    eActivePresentation.SyncHistory();
                    break;
                default:
                    throw new InvalidOperationException("Unknown command");
            }
        }

        /// <summary>
        /// The new token is taken before the old one is disposed, so a second BeforeAction without
        /// an AfterAction never leaves the syncer running in between.
        /// </summary>
        private void OfficeCommandHubOnBeforeAction(IOfficeCommandHub sender, OfficeCommandEventArgs args)
        {
            var token = _suspendSyncerToken;
            _suspendSyncerToken = _application.SuspendSyncer();
            token?.Dispose();
        }
        #endregion
    }
}
