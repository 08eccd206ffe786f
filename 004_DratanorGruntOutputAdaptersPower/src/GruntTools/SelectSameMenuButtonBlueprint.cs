/*
 * Supplies the label, supertip and keytip "ST" for the "Select Similar" ribbon button, and builds
 * its handler from a new SameSizeMenuCommand through args.Commands.Bake.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    /// <summary>
    /// Does not implement IRibbonImageProvider and has no Icon property, so this button supplies no
    /// image of its own.
    /// </summary>
    public sealed class SelectSameMenuButtonBlueprint :
        IPowerPointCommandHandlerBlueprint,
        IRibbonKeytipProvider
    {
        public string Name
        {
            get { return "Select Similar"; }
        }

        public string Screentip
        {
            get { return Name; }
        }

        public string Supertip
        {
            get { return "Select all other objects that matches specific aspects of a reference object."; }
        }

        public string Keytip
        {
            get { return "ST"; }
        }

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            return args.Commands.Bake(
                new SameSizeMenuCommand());
        }
    }
}
