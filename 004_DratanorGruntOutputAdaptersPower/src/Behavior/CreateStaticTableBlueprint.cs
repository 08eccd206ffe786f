/*
 * Offers a ribbon entry labelled "Static" that shares the create-table icon with the "Random"
 * entry. Each CreateHandler call wraps a new CreateStaticTableObjectCommand through
 * args.Commands.Bake and returns the result.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    using Ribbon;
    using Library.Meta;
    using Dratanor.Oak.Core.Behavior;
    using Dratanor.Oak.Core.Behavior.Commands;
    using Dratanor.Oak.Core.Commands;

    public sealed class CreateStaticTableBlueprint: IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider
    {
        public AbstractIcons Icon => AbstractIcons.CreateTable;

        public string Name => "Static";
        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            return args.Commands.Bake(new CreateStaticTableObjectCommand());
        }
    }
}
