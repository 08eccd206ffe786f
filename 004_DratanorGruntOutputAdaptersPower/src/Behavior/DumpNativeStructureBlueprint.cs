/*
 * Offers a ribbon entry labelled "Dump structure" that carries AbstractIcons.None instead of a
 * picture. Each CreateHandler call bakes a new DumpNativeStructureCommand through args.Commands
 * and returns the resulting handler.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    using Ribbon;
    using Library.Meta;
    using Dratanor.Oak.Core.Behavior;
    using Dratanor.Oak.Core.Behavior.Commands;

    public sealed class DumpNativeStructureBlueprint: IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider
    {
        public AbstractIcons Icon => AbstractIcons.None;

        public string Name => "Dump structure";
        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            return args.Commands.Bake(new DumpNativeStructureCommand());
        }
    }
}
