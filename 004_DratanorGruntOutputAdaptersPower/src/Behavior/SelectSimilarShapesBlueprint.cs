/*
 * Builds the "Select similar" Powertools action, which works without a license. CreateHandler
 * checks the session, creates a SelectSimilarShapesCommand from the document window and UI
 * manager, and bakes it through the UI manager's stateful handler container.
 * SelectSimilarShapesCommandHandler then uses that command to widen the current selection.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    using Dratanor.Library.Meta;
    using Dratanor.Oak.Core;
    using Dratanor.Oak.Core.Behavior;
    using Dratanor.PowerPoint.Augmentation;
    using System;

    /// <summary>
    /// Selects the shapes similar to the selected shape
    /// </summary>
    public class SelectSimilarShapesBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory
    {
        /// <inheritdoc />
        public string Category => "Powertools";

        /// <inheritdoc />
        public bool EnabledWithoutLicense => true;

        /// <inheritdoc />
        public AbstractIcons Icon => AbstractIcons.icon_E9EA_E9D9_SelectSimilarWiggle;

        /// <inheritdoc />
        public string Name => "Select similar";

        /// <inheritdoc />
        public IStatefulCommandHandler CreateHandler(IUIManager uiManager, Oak.Core.Session session, PowerPointAdapter outputAdapter, IDocumentWindow documentWindow)
        {
            // Only the session is checked, and it is not passed to the command.
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }

            var managerHub = session.ManagerHub;
            // The document window comes first here, unlike the open-tool command, which takes the
            // UI manager first.
            var command = new SelectSimilarShapesCommand(documentWindow, uiManager);
            return uiManager.StatefulCommandHandlerContainer.Bake(command);
        }
    }
}
