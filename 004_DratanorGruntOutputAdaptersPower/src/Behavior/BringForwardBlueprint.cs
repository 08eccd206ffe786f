/*
 * Builds the handler for the "Bring forward" Powertools action, which works without a license.
 * CreateHandler finds the window binder that the adapter's session binder manager keeps for the
 * given document window. It passes that binder, the UI manager, its window and the document window
 * to a BringToZPositionCommand set to msoBringForward. The UI manager's stateful handler container
 * then bakes that command into the returned handler.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Commands;
    using Dratanor.Library.Meta;
    using Dratanor.Oak.Core;
    using Dratanor.Oak.Core.Behavior;
    using Dratanor.PowerPoint.Augmentation;
    using System;

    /// <summary>
    /// Bring the selected shape forward
    /// </summary>
    public class BringForwardBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory
    {
        /// <inheritdoc />
        public string Category => "Powertools";

        /// <inheritdoc />
        public bool EnabledWithoutLicense => true;

        /// <inheritdoc />
        public AbstractIcons Icon => AbstractIcons.icon_0F_BringForwards;

        /// <inheritdoc />
        public string Name => "Bring forward";

        /// <inheritdoc />
        public IStatefulCommandHandler CreateHandler(IUIManager uiManager, Oak.Core.Session session, PowerPointAdapter outputAdapter, IDocumentWindow documentWindow)
        {
            // Only session is checked here. uiManager and outputAdapter are dereferenced below
            // without checks.
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }

            var managerHub = session.ManagerHub;
            var window = uiManager.Window;

            // If the session binder manager has no binder for this document window, creation stops
            // with InvalidOperationException and no handler is returned.
            if (!outputAdapter.SessionBinderManager.TryFindWindow(documentWindow, out var windowBinder))
            {
                throw new InvalidOperationException($"Could not find a window binder for the document window");
            }

            // msoBringForward raises the shape one step in the z-order. BringToFrontBlueprint,
            // SendBackwardBlueprint and SendToBackBlueprint build the same command and differ only
            // in this ZOrderCmd value, icon and name.
            var commandHandler = new BringToZPositionCommand(uiManager, windowBinder, window, documentWindow, ZOrderCmd.msoBringForward);
            return uiManager.StatefulCommandHandlerContainer.Bake(commandHandler);
        }
    }
}
