/*
 * Defines the keytip-carrying variant of the "Identical" selection command. It has the same name,
 * icon and supertip as SelectIdenticalCommandBlueprint, and builds the same
 * SelectSimilarShapesCommand with ShapeSelectionTrait.All, but it also implements
 * IRibbonKeytipProvider with keytip "SI".
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public sealed class SelectIdenticalMainCommandBlueprint :
        IPowerPointCommandHandlerBlueprint,
        IRibbonImageProvider,
        IRibbonKeytipProvider
    {
        public string Name
        {
            // Name, and through Screentip the tooltip title, is the same as the other Identical
            // blueprint's, so these strings cannot tell the two apart.
            get { return "Identical"; }
        }

        public AbstractIcons Icon
        {
            get { return AbstractIcons.IdenticalMatch; }
        }

        public string Screentip
        {
            get { return Name; }
        }

        public string Supertip
        {
            get { return "Select all other objects that have the same shape, fill, outline and size as the reference object."; }
        }

        public string Keytip
        {
            get { return "SI"; }
        }

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            var command = new SelectSimilarShapesCommand(
                ShapeSelectionTrait.All);

            // Each call builds a new command, which Bake turns into the returned handler.
            return args.Commands.Bake(command);
        }
    }
}
