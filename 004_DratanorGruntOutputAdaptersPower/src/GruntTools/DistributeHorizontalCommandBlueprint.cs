/*
 * Supplies the ribbon label, icon, tooltip text and keytip "HD" for the "Distribute Horizontally"
 * command. CreateHandler builds a DistributeCommand fixed to Orientation.Horizontal and returns
 * what args.Commands.Bake makes of it. The vertical blueprint follows the same shape with
 * Orientation.Vertical.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Behavior;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public sealed class DistributeHorizontalCommandBlueprint :
        IPowerPointCommandHandlerBlueprint,
        IRibbonImageProvider,
        IRibbonKeytipProvider
    {
        public string Name
        {
            get { return "Distribute Horizontally"; }
        }

        public AbstractIcons Icon
        {
            get { return AbstractIcons.ShapesDistributeHorizontally; }
        }

        public string Screentip
        {
            get { return Name; }
        }

        public string Supertip
        {
            // Two PowerPointEnvironment.NewLine values in a row leave an empty line between the
            // description and the CTRL hint in the tooltip.
            get { return "Distribute objects between leftmost and righmost objects." + PowerPointEnvironment.NewLine +
                         PowerPointEnvironment.NewLine + "Press CTRL to distribute to slide and create horizontal symmetry."; }
        }

        public string Keytip
        {
            get { return "HD"; }
        }

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            // The orientation is the only argument, set at construction; a new command is created
            // for every handler.
            DistributeCommand command = new DistributeCommand(Orientation.Horizontal);
            return args.Commands.Bake(command);
        }
    }
}
