/*
 * Supplies the ribbon text, eraser icon and keytip "CT" for the "Clear Text" command, and builds
 * its handler on request. The display properties return constants, while CreateHandler wraps a new
 * ClearTextCommand with args.Commands.Bake and returns the result.
 */
using System.Linq;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public sealed class ClearTextCommandBlueprint :
        IPowerPointCommandHandlerBlueprint,
        IRibbonImageProvider,
        IRibbonKeytipProvider
    {
        public string Name
        {
            get { return "Clear Text"; }
        }

        public AbstractIcons Icon
        {
            get { return AbstractIcons.Eraser; }
        }

        public string Screentip
        {
            // The screentip reuses Name, so renaming the command also changes its tooltip title.
            get { return Name; }
        }

        public string Supertip
        {
            get { return "Clears the text from the selected shapes."; }
        }

        public string Keytip
        {
            get { return "CT"; }
        }

        /// <summary>
        /// Each call passes a newly created ClearTextCommand to Bake, and the blueprint itself
        /// keeps no state between calls.
        /// </summary>
        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            return args.Commands.Bake(
                new ClearTextCommand());
        }
    }
}
