/*
 * Offers the "Stack Vertical" ribbon entry with keytip "VS" and the vertical-spacing icon, and its
 * screentip repeats Name. Each CreateHandler call bakes a StackCommand built for vertical
 * orientation.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    using Library.Meta;
    using Behavior;
    using Ribbon;

    public sealed class StackVerticalCommandBlueprint: IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider, IRibbonSupertipProvider, IRibbonScreentipProvider, IRibbonKeytipProvider
    {
        public AbstractIcons Icon => AbstractIcons.SizeSameSpacingVertical;

        public string Keytip => "VS";
        public string Name => "Stack Vertical";
        public string Screentip => Name;

        public string Supertip => "Stack objects vertically, using reference object as anchor. Click any selected object to set as new reference object.";        

        public Oak.Core.Behavior.IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            // Orientation.Vertical is passed here, mirroring the horizontal blueprint's
            // Orientation.Horizontal.
            var command = new StackCommand(Orientation.Vertical);
            return args.Commands.Bake(command);
        }
    }
}
