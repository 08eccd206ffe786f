/*
 * Immutable carrier of the stack direction from the ribbon factories to StackCommandHandler.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public sealed class StackCommand
    {
        internal StackCommand(Orientation orientation)
        {
            Orientation = orientation;
        }

        public Orientation Orientation
        {
            get;
        }
    }
}
