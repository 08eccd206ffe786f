/*
 * Two progress states, Idle (0) and Running (1), reported through IProgressReporter.Status.
 */
namespace Dratanor.Oak.Core.Behavior
{
    public enum ProgressStatus
    {
        Idle,
        Running
    }
}
