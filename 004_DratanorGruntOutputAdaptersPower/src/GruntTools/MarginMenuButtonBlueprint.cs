/*
 * Supplies the label, icon, supertip and keytip "MA" for the "Shape Margins" ribbon button, and
 * creates its handler from a new MarginMenuCommand through args.Commands.Bake. Unlike the margin
 * preset blueprints, this class is not sealed.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public class MarginMenuButtonBlueprint :
        IPowerPointCommandHandlerBlueprint,
        IRibbonImageProvider,
        IRibbonKeytipProvider
    {
        public string Name
        {
            get { return "Shape Margins"; }
        }

        public AbstractIcons Icon
        {
            // The "Normal (default)" margin blueprint uses the same EditShapeModeNormal icon, so
            // both entries show the same image.
            get { return AbstractIcons.EditShapeModeNormal; }
        }

        public string Screentip
        {
            get { return Name; }
        }

        public string Supertip
        {
            get { return "Specify the text margins for selected shapes."; }
        }

        public string Keytip
        {
            get { return "MA"; }
        }

        public IStatefulCommandHandler CreateHandler(
            StatefulCommandHandlerFactoryArgs args)
        {
            return args.Commands.Bake(
                new MarginMenuCommand());
        }
    }
}
