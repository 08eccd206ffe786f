/*
 * Offers the "Swap" ribbon entry with keytip "SW", the single-arrow icon and a supertip. The
 * screentip repeats Name, and each CreateHandler call bakes a new SwapCommand through
 * args.Commands.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    using Library.Meta;
    using Behavior;
    using Ribbon;

    public sealed class SwapCommandBlueprint: IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider, IRibbonScreentipProvider, IRibbonSupertipProvider, IRibbonKeytipProvider
    {
        public AbstractIcons Icon => AbstractIcons.SingleArrow;
        public string Keytip => "SW";

        public string Name => "Swap";
        public string Screentip => Name;

        public string Supertip => "Swap the positions of two selected objects, anchored by the object center.";

        public Oak.Core.Behavior.IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            // SwapCommand is built with no arguments, unlike the stack and same-size commands,
            // which take an orientation or flag.
            return args.Commands.Bake(new SwapCommand());
        }
    }
}
