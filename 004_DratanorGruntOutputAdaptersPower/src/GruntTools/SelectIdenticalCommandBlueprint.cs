/*
 * Supplies the label, icon and supertip for the "Identical" selection command and builds its
 * handler from a SelectSimilarShapesCommand configured with ShapeSelectionTrait.All.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    /// <summary>
    /// There is no Keytip here; SelectIdenticalMainCommandBlueprint builds the same command with
    /// the same texts and icon but adds keytip "SI".
    /// </summary>
    public sealed class SelectIdenticalCommandBlueprint :
        IPowerPointCommandHandlerBlueprint,
        IRibbonImageProvider
    {
        public string Name
        {
            get { return "Identical"; }
        }

        public AbstractIcons Icon
        {
            get { return AbstractIcons.IdenticalMatch; }
        }

        public string Screentip
        {
            get { return Name; }
        }

        public string Supertip
        {
            get { return "Select all other objects that have the same shape, fill, outline and size as the reference object."; }
        }

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            // The Same Fill blueprint builds the same command type with
            // ShapeSelectionTrait.SameColor, so the trait argument is what separates the two.
            var command = new SelectSimilarShapesCommand(
                ShapeSelectionTrait.All);

            return args.Commands.Bake(command);
        }
    }
}
