/*
 * Shared base for the export blueprints, of which ExportBakedCommandBlueprint and
 * ExportBakedCommandShortBlueprint supply only Name. It fixes the Export category and the
 * PowerPoint icon, and requires a license. CreateHandler checks the session and adapter, packs
 * them into an ExportBakedCommand, and bakes that command through the UI manager's stateful
 * handler container.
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
    /// Bake presentation command blueprint base
    /// </summary>
    public abstract class ExportBakedCommandBlueprintBase : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory
    {
        /// <inheritdoc />
        public abstract string Name { get; }

        /// <inheritdoc />
        public string Category => "Export";

        /// <inheritdoc />
        public bool EnabledWithoutLicense => false;

        /// <inheritdoc />
        public AbstractIcons Icon => AbstractIcons.icon_E0E2_PowerPoint;

        /// <inheritdoc />
        public IStatefulCommandHandler CreateHandler(IUIManager uiManager, Oak.Core.Session session, PowerPointAdapter outputAdapter, IDocumentWindow documentWindow)
        {
            // Both checks name the parameter that was null. The ExportBakedCommand constructor
            // would also reject either one.
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }

            if (outputAdapter == null)
            {
                throw new ArgumentNullException(nameof(outputAdapter));
            }

            var managerHub = session.ManagerHub;
            // The command's session is the session passed to CreateHandler, not one looked up from
            // the document window. documentWindow is not used here.
            var command = new ExportBakedCommand(outputAdapter, session);
            return uiManager.StatefulCommandHandlerContainer.Bake(command);
        }
    }
}
