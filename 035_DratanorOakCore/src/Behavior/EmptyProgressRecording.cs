/*
 * Progress recording that drops every report and does nothing when disposed.
 */
namespace Dratanor.Oak.Core.Behavior;

public class EmptyProgressRecording : IProgressRecording
{
    public void Dispose()
    {
    }

    public void Report(ProgressState progress)
    {
    }
}
