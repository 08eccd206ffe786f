/*
 * Supplies the ribbon texts, icon and keytip "NA" for the "Narrow" margin preset and builds a
 * SetMarginCommand around a MarginNarrowOption. The None, Normal and Wide blueprints follow the
 * same pattern and differ only in texts, icon, keytip and option type.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public sealed class MarginNarrowCommandBlueprint :
      IPowerPointCommandHandlerBlueprint,
      IRibbonImageProvider,
      IRibbonKeytipProvider
    {

        public string Name
        {
            get { return "Narrow"; }
        }

        public AbstractIcons Icon
        {
            get { return AbstractIcons.EditShapeModeNarrow; }
        }

        public string Screentip
        {
            get { return Name; }
        }

        public string Supertip
        {
            // These figures are plain tooltip text and are not read from s_marginOption, so a
            // changed option needs a matching text edit.
            get { return "Set all margins to 0.13 cm (0.05 in) for selected shapes."; }
        }


        public string Keytip
        {
            get { return "NA"; }
        }

        /// <summary>
        /// Because the field is static, one MarginNarrowOption is created for the type and handed
        /// to every SetMarginCommand this blueprint builds.
        /// </summary>
        private static IMarginOption s_marginOption
            = new MarginNarrowOption();

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            var command = new SetMarginCommand(
                s_marginOption);

            return args.Commands.Bake(command);
        }
    }
}
