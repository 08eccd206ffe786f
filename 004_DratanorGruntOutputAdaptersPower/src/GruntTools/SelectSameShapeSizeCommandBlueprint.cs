/*
 * Offers a "Same Size" selection entry with the scale-shrink icon. It uses the same label as the
 * resizing blueprints but selects objects instead of resizing them.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    using Behavior;
    using Library.Meta;
    using Ribbon;

    public sealed class SelectSameShapeSizeCommandBlueprint: IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider, IRibbonScreentipProvider, IRibbonSupertipProvider
    {
        public AbstractIcons Icon => AbstractIcons.ScaleShrink;

        public string Name => "Same Size";
        public string Screentip => Name;

        public string Supertip => "Select all other objects that have the same size as the reference object.";

        public Oak.Core.Behavior.IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            // The SameSize trait picks the matching rule; the outline and shape variants differ
            // only in this argument.
            var command = new SelectSimilarShapesCommand(ShapeSelectionTrait.SameSize);
            return args.Commands.Bake(command);
        }
    }
}
