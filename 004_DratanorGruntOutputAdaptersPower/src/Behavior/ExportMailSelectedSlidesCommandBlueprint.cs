/*
 * Offers the "Selected slides" ribbon entry with its own mail icon. Each CreateHandler call bakes
 * a new SendSelectedSlidesPresetCommand, so no command instance is reused across calls.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Commands;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class ExportMailSelectedSlidesCommandBlueprint: IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider
    {
        public AbstractIcons Icon => AbstractIcons.ExportMailSelectedSlides;

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            return args.Commands.Bake(new SendSelectedSlidesPresetCommand());
        }

        /// <summary>
        /// This is a get-only auto-property, so it is set at construction and has no setter to
        /// change it later.
        /// </summary>
        public string Name { get; } = "Selected slides";
    }
}
