/*
 * Offers the "Same Shape" ribbon entry with the shapes icon and a supertip. Each CreateHandler
 * call bakes a SelectSimilarShapesCommand set to the SameType trait.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    using Behavior;
    using Library.Meta;
    using Ribbon;

    public sealed class SelectSameShapeTypeCommandBlueprint: IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider, IRibbonScreentipProvider, IRibbonSupertipProvider
    {
        public AbstractIcons Icon => AbstractIcons.Shapes;

        public string Name => "Same Shape";
        public string Screentip => Name;

        public string Supertip => "Select all other objects that have the same shape as the reference object.";

        public Oak.Core.Behavior.IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            // The label says "Shape", but the trait passed is SameType.
            var command = new SelectSimilarShapesCommand(ShapeSelectionTrait.SameType);
            return args.Commands.Bake(command);
        }
    }
}
