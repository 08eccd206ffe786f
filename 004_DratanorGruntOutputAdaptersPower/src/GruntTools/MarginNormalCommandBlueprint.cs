/*
 * Supplies the ribbon texts, icon and keytip "NM" for the "Normal (default)" margin preset, and
 * builds a SetMarginCommand from a shared MarginNormalOption through args.Commands.Bake. Of the
 * four preset supertips, only this one gives different values for top/bottom and left/right.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public sealed class MarginNormalCommandBlueprint :
      IPowerPointCommandHandlerBlueprint,
      IRibbonImageProvider,
      IRibbonKeytipProvider
    {

        public string Name
        {
            get { return "Normal (default)"; }
        }

        public AbstractIcons Icon
        {
            get { return AbstractIcons.EditShapeModeNormal; }
        }

        public string Screentip
        {
            get { return Name; }
        }

        public string Supertip
        {
            // The figures here are literal text and are not taken from MarginNormalOption.
            get { return "Set top & bottom margins to 0.13 cm (0.05 in) and left & right margins to 0.25 cm (0.1 in) for selected shapes."; }
        }


        public string Keytip
        {
            get { return "NM"; }
        }

        /// <summary>
        /// One static MarginNormalOption instance is shared by all commands this type creates.
        /// </summary>
        private static IMarginOption s_marginOption
            = new MarginNormalOption();

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            var command = new SetMarginCommand(
                s_marginOption);

            return args.Commands.Bake(command);
        }
    }
}
