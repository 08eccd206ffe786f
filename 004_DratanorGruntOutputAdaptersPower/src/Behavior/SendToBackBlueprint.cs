/*
 * Builds the "Send to back" Powertools action, which works without a license. CreateHandler finds
 * the window binder that the adapter's session binder manager holds for the document window. It
 * builds a BringToZPositionCommand set to msoSendToBack from that binder, the UI manager, its
 * window and the document window. The UI manager's stateful handler container then bakes the
 * command into the handler.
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
    /// Send the selected shape to the back
    /// </summary>
    public class SendToBackBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory
    {
        /// <inheritdoc />
        public string Category => "Powertools";

        /// <inheritdoc />
        public bool EnabledWithoutLicense => true;

        /// <inheritdoc />
        public AbstractIcons Icon => AbstractIcons.icon_13_Send_To_Back;

        /// <inheritdoc />
        public string Name => "Send to back";

        /// <inheritdoc />
        public IStatefulCommandHandler CreateHandler(IUIManager uiManager, Oak.Core.Session session, PowerPointAdapter outputAdapter, IDocumentWindow documentWindow)
        {
            // Only session is checked. The adapter and UI manager are used directly below.
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }

            var managerHub = session.ManagerHub;
            var window = uiManager.Window;

            // If the binder manager has no binder for this document window, creation throws
            // InvalidOperationException and returns no handler.
            if (!outputAdapter.SessionBinderManager.TryFindWindow(documentWindow, out var windowBinder))
            {
                throw new InvalidOperationException($"Could not find a window binder for the document window");
            }

            // msoSendToBack moves the shape below all others on the slide. The other z-order
            // blueprints build this same command with a different ZOrderCmd.
            var commandHandler = new BringToZPositionCommand(uiManager, windowBinder, window, documentWindow, ZOrderCmd.msoSendToBack);
            return uiManager.StatefulCommandHandlerContainer.Bake(commandHandler);
        }
    }
}
