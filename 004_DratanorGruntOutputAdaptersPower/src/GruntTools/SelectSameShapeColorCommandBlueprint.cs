/*
 * Supplies the label, paint-brush icon and supertip for the "Same Fill" selection command.
 * CreateHandler creates a SelectSimilarShapesCommand with ShapeSelectionTrait.SameColor and
 * returns the result of args.Commands.Bake. No keytip is declared.
 */
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Behavior;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public sealed class SelectSameShapeColorCommandBlueprint :
        IPowerPointCommandHandlerBlueprint,
        IRibbonImageProvider
    {
        public string Name
        {
            get { return "Same Fill"; }
        }

        public AbstractIcons Icon
        {
            get { return AbstractIcons.PaintBrushConvert; }
        }

        public string Screentip
        {
            get { return Name; }
        }

        public string Supertip
        {
            get { return "Select all other objects that have the same fill as the reference object."; }
        }

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            // SameColor is the only argument; the same command type with ShapeSelectionTrait.All
            // backs both Identical blueprints.
            var command = new SelectSimilarShapesCommand(
                ShapeSelectionTrait.SameColor);

            return args.Commands.Bake(command);
        }
    }
}
