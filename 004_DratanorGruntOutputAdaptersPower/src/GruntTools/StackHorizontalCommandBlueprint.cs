/*
 * Offers the "Stack Horizontal" ribbon entry with keytip "HS" and the horizontal-spacing icon, and
 * its screentip repeats Name. Each CreateHandler call bakes a StackCommand built for horizontal
 * orientation.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    using Library.Meta;
    using Behavior;
    using Ribbon;

    public sealed class StackHorizontalCommandBlueprint: IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider, IRibbonScreentipProvider, IRibbonSupertipProvider, IRibbonKeytipProvider
    {
        public AbstractIcons Icon => AbstractIcons.SizeSameSpacingHorizontal;

        public string Keytip => "HS";
        public string Name => "Stack Horizontal";
        public string Screentip => Name;

        public string Supertip => "Stack objects horizontally, using reference object as anchor. Click any selected object to set as new reference object.";

        public Oak.Core.Behavior.IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            // Orientation.Horizontal is the only thing that separates this blueprint from the
            // vertical one, apart from its label, icon and keytip.
            var command = new StackCommand(Orientation.Horizontal);
            return args.Commands.Bake(command);
        }
    }
}
