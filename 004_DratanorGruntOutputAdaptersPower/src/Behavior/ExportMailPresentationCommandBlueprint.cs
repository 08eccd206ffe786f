/*
 * Offers the "Presentation" ribbon entry with the mail-presentation icon. Each CreateHandler call
 * wraps a new SendAsPresentationPresetCommand through args.Commands.Bake and returns the resulting
 * handler.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Commands;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class ExportMailPresentationCommandBlueprint: IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider
    {
        public AbstractIcons Icon => AbstractIcons.ExportMailPresentation;

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            return args.Commands.Bake(new SendAsPresentationPresetCommand());
        }

        /// <summary>
        /// This is a get-only auto-property, so it is set at construction and stays fixed for the
        /// blueprint's lifetime.
        /// </summary>
        public string Name { get; } = "Presentation";
    }
}
