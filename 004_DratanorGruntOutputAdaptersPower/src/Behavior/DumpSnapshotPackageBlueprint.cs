/*
 * Offers a ribbon entry labelled "Dump snapshot (integration tests)" with the pinned-insert icon.
 * Each CreateHandler call bakes a new DumpSnapshotPackageCommand through args.Commands and returns
 * the resulting handler.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    using Ribbon;
    using Library.Meta;
    using Dratanor.Oak.Core.Behavior;
    using Dratanor.Oak.Core.Behavior.Commands;

    public sealed class DumpSnapshotPackageBlueprint: IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider
    {
        public AbstractIcons Icon => AbstractIcons.InsertPinned;

        public string Name => "Dump snapshot (integration tests)";
        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            return args.Commands.Bake(new DumpSnapshotPackageCommand());
        }
    }
}
