/*
 * Offers a "Sanitize project" ribbon entry with the hammer-and-screwdriver icon. Each
 * CreateHandler call creates a new SanitizeProjectCommand and returns what args.Commands.Bake
 * builds from it.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    using Ribbon;
    using Library.Meta;
    using Dratanor.Oak.Core.Behavior;
    using Dratanor.Oak.Core.Commands;

    public sealed class SanitizeProjectBlueprint: IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider
    {
        public AbstractIcons Icon => AbstractIcons.ElementDevelopmentHammerScrewdriver;

        public string Name => "Sanitize project";
        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            return args.Commands.Bake(new SanitizeProjectCommand());
        }
    }
}
