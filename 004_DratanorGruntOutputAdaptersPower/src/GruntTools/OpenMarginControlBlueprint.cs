/*
 * Supplies the label, icon and supertip for the "Custom Margins" ribbon entry, and creates its
 * handler from a new OpenMarginControlCommand through args.Commands.Bake.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    /// <summary>
    /// Implements IRibbonImageProvider but not IRibbonKeytipProvider, so unlike the four margin
    /// preset blueprints it declares no Keytip.
    /// </summary>
    public sealed class OpenMarginControlBlueprint :
        IPowerPointCommandHandlerBlueprint,
        IRibbonImageProvider
    {
        public string Name
        {
            get { return "Custom Margins"; }
        }

        public AbstractIcons Icon
        {
            get { return AbstractIcons.EditShapeModeCustom; }
        }

        public string Screentip
        {
            get { return Name; }
        }

        public string Supertip
        {
            get { return "Specify custom margins for selected shapes."; }
        }

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            return args.Commands.Bake(
                new OpenMarginControlCommand());
        }
    }
}
