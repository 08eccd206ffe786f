/*
 * Supplies the ribbon texts, icon and keytip "NN" for the "None" margin preset. CreateHandler
 * wraps a SetMarginCommand built from a MarginNoneOption and returns what args.Commands.Bake gives
 * back.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public sealed class MarginNoneCommandBlueprint :
       IPowerPointCommandHandlerBlueprint,
       IRibbonImageProvider,
       IRibbonKeytipProvider
    {
        public string Name
        {
            get { return "None"; }
        }

        public AbstractIcons Icon
        {
            get { return AbstractIcons.EditShapeModeNone; }
        }

        public string Screentip
        {
            get { return Name; }
        }

        public string Supertip
        {
            get { return "Remove all margins for selected shapes."; }
        }

        public string Keytip
        {
            get { return "NN"; }
        }

        /// <summary>
        /// Static, so a single MarginNoneOption instance is shared by every handler from this type;
        /// any state it holds is seen by all of them.
        /// </summary>
        private static IMarginOption s_marginOption
            = new MarginNoneOption();

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            // A new command is created on each call, but the option passed in is always the same
            // object.
            var command = new SetMarginCommand(
                s_marginOption);

            return args.Commands.Bake(command);
        }
    }
}
