/*
 * Supplies the ribbon texts, icon and keytip "WD" for the "Wide" margin preset. CreateHandler
 * wraps the shared MarginWideOption in a new SetMarginCommand before passing it to
 * args.Commands.Bake.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public sealed class MarginWideCommandBlueprint :
      IPowerPointCommandHandlerBlueprint,
      IRibbonImageProvider,
      IRibbonKeytipProvider
    {

        public string Name
        {
            get { return "Wide"; }
        }

        public AbstractIcons Icon
        {
            get { return AbstractIcons.EditShapeModeWide; }
        }

        public string Screentip
        {
            get { return Name; }
        }

        public string Supertip
        {
            // The 0.38 cm / 0.15 in values are literal tooltip text and are not derived from
            // MarginWideOption.
            get { return "Set all margins to 0.38 cm (0.15 in) for selected shapes."; }
        }


        public string Keytip
        {
            get { return "WD"; }
        }

        /// <summary>
        /// Created once for the type and reused, so each SetMarginCommand from this blueprint
        /// receives the same option object.
        /// </summary>
        private static IMarginOption s_marginOption
            = new MarginWideOption();

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            var command = new SetMarginCommand(
                s_marginOption);

            return args.Commands.Bake(command);
        }
    }
}
