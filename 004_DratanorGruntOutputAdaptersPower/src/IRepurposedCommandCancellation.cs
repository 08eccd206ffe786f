/*
 * A flag marking that the next repurposed command is to be cancelled; Reset clears it.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    public interface IRepurposedCommandCancellation
    {
        bool CancelNext { get; }
        void Reset();
        void SetCancelNext();
    }
}
