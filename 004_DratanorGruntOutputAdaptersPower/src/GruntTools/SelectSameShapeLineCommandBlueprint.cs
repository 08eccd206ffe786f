/*
 * Offers the "Same Outline" ribbon entry with the grid-outline icon and a supertip. Each
 * CreateHandler call bakes a SelectSimilarShapesCommand set to the SameOutline trait.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    using Behavior;
    using Library.Meta;
    using Ribbon;

    public sealed class SelectSameShapeLineCommandBlueprint: IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider, IRibbonScreentipProvider, IRibbonSupertipProvider
    {
        public AbstractIcons Icon => AbstractIcons.GridOutline;

        public string Name => "Same Outline";
        public string Screentip => Name;

        public string Supertip => "Select all other objects that have the same outline as the reference object.";

        public Oak.Core.Behavior.IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            // The trait is the only thing that separates this blueprint from the same-size and
            // same-shape selection blueprints, which use SameSize and SameType.
            var command = new SelectSimilarShapesCommand(ShapeSelectionTrait.SameOutline);
            return args.Commands.Bake(command);
        }
    }
}
