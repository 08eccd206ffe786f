/*
 * Shared base for the licensed email-sending blueprints in the Export category.
 * SendSlidesInEmailBlueprint and SendSlidesInEmailShortBlueprint each add only a Name.
 * CreateHandler rejects a null session or adapter, wraps the adapter in a SendSlidesAsEmailCommand
 * and bakes it through the UI manager's stateful handler container. The session is checked but not
 * passed on.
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
    /// Sends the currently active slides in an email
    /// </summary>
    public abstract class SendSlidesInEmailBlueprintBase : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory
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
            // Both checks run before the command is built, so a null argument is reported with its
            // parameter name.
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }

            if (outputAdapter == null)
            {
                throw new ArgumentNullException(nameof(outputAdapter));
            }

            // The command gets only the adapter. The document window and session do not go into
            // it.
            var command = new SendSlidesAsEmailCommand(outputAdapter);
            return uiManager.StatefulCommandHandlerContainer.Bake(command);
        }
    }
}
