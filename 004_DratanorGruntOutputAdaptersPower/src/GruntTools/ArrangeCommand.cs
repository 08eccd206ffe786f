using Dratanor.Library.Commands;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    /// <summary>
    /// Moves the selected objects in the stacking order of their slide.
    /// </summary>
    public sealed class ArrangeCommand
    {
        public ArrangeCommand(ZOrderCmd zOrderCommand)
        {
            ZOrderCommand = zOrderCommand;
        }

        public ZOrderCmd ZOrderCommand { get; }
    }
}
