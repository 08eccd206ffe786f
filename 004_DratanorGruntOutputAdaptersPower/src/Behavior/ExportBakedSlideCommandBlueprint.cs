/*
 * Builds the licensed "Export slide" action in the Export category. CreateHandler rejects a null
 * session or adapter, wraps the adapter in an ExportBakedSlideCommand and bakes it through the UI
 * manager's stateful handler container. Unlike the presentation export, the command carries only
 * the adapter and no session, and documentWindow is not used.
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
    /// Bake slide command blueprint
    /// </summary>
    public sealed class ExportBakedSlideCommandBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory
    {
        /// <inheritdoc />
        public string Category => "Export";

        /// <inheritdoc />
        public bool EnabledWithoutLicense => false;

        /// <inheritdoc />
        public AbstractIcons Icon => AbstractIcons.icon_E0E2_PowerPoint;

        /// <inheritdoc />
        public string Name => "Export slide";

        /// <inheritdoc />
        public IStatefulCommandHandler CreateHandler(IUIManager uiManager, Oak.Core.Session session, PowerPointAdapter outputAdapter, IDocumentWindow documentWindow)
        {
            // Both null checks run before anything is built. A null outputAdapter would otherwise
            // reach the ExportBakedSlideCommand constructor.
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }

            if (outputAdapter == null)
            {
                throw new ArgumentNullException(nameof(outputAdapter));
            }

            var managerHub = session.ManagerHub;
            var command = new ExportBakedSlideCommand(outputAdapter);
            // The container turns the bare command into the stateful handler this factory returns.
            return uiManager.StatefulCommandHandlerContainer.Bake(command);
        }
    }
}
