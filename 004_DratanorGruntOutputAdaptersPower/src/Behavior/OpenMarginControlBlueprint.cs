/*
 * Builds the "Margin Control" Powertools action, which works without a license. CreateHandler
 * checks only the session and creates an OpenMarginControlCommand from the UI manager and document
 * window. The UI manager's stateful handler container then bakes the command into the returned
 * handler. Neither the session nor the adapter goes into the command.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    using Dratanor.Library.Meta;
    using Dratanor.Oak.Core;
    using Dratanor.Oak.Core.Behavior;
    using Dratanor.PowerPoint.Augmentation;
    using System;

    /// <summary>
    /// Opens margin control
    /// </summary>
    public class OpenMarginControlBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory
    {
        /// <inheritdoc />
        public string Category => "Powertools";

        /// <inheritdoc />
        public bool EnabledWithoutLicense => true;

        /// <inheritdoc />
        public AbstractIcons Icon => AbstractIcons.icon_E9D9_Margin;

        /// <inheritdoc />
        public string Name => "Margin Control";

        /// <inheritdoc />
        public IStatefulCommandHandler CreateHandler(IUIManager uiManager, Oak.Core.Session session, PowerPointAdapter outputAdapter, IDocumentWindow documentWindow)
        {
            // The session is checked even though the command below does not take it.
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }

            var managerHub = session.ManagerHub;
            // Only the UI manager and the document window are passed on.
            var command = new OpenMarginControlCommand(uiManager, documentWindow);
            return uiManager.StatefulCommandHandlerContainer.Bake(command);
        }
    }
}
