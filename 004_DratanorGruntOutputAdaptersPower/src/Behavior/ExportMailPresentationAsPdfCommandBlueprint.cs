/*
 * Offers the "Presentation as PDF" ribbon entry with its own export icon. Each CreateHandler call
 * bakes a new SendPresentationAsPdfPresetCommand through args.Commands and returns the resulting
 * handler.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Commands;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class ExportMailPresentationAsPdfCommandBlueprint: IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider
    {
        public AbstractIcons Icon => AbstractIcons.ExportMailPresentationAsPdf;

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            return args.Commands.Bake(new SendPresentationAsPdfPresetCommand());
        }

        /// <summary>
        /// This is a get-only auto-property, so it is set once when the blueprint is constructed
        /// and cannot be changed afterwards.
        /// </summary>
        public string Name { get; } = "Presentation as PDF";
    }
}
