/*
 * Supplies the ribbon label, icon, tooltip text and keytip "VD" for the "Distribute Vertically"
 * command. CreateHandler builds a DistributeCommand set to Orientation.Vertical and passes it to
 * args.Commands.Bake. Apart from its orientation, texts, icon and keytip, it matches the
 * horizontal distribute blueprint.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Behavior;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public sealed class DistributeVerticalCommandBlueprint :
        IPowerPointCommandHandlerBlueprint,
        IRibbonImageProvider,
        IRibbonKeytipProvider
    {
        public string Name
        {
            get { return "Distribute Vertically"; }
        }

        public AbstractIcons Icon
        {
            get { return AbstractIcons.ShapesDistributeVertically; }
        }

        public string Screentip
        {
            get { return Name; }
        }

        public string Supertip
        {
            // The doubled NewLine puts a blank line between the main description and the CTRL
            // hint.
            get { return "Distribute objects between topmost and bottommost objects." + PowerPointEnvironment.NewLine +
                         PowerPointEnvironment.NewLine + "Press CTRL to distribute to slide and create vertical symmetry."; }
        }

        public string Keytip
        {
            get { return "VD"; }
        }

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            // Orientation.Vertical is the only thing that separates the command built here from
            // the horizontal blueprint's.
            DistributeCommand command = new DistributeCommand(Orientation.Vertical);
            return args.Commands.Bake(command);
        }
    }
}
