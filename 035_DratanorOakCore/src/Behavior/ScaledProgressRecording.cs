/*
 * Divides each reported Progress by Total and forwards the rest of the state unchanged to the
 * inner recording; disposal reports 1. Total 4 turns a report of 3 into 0.75.
 */
namespace Dratanor.Oak.Core.Behavior;

public class ScaledProgressRecording : IProgressRecording
{
    private readonly IProgressRecording _inner;

    public ScaledProgressRecording(
        IProgressRecording inner,
        double total)
    {
        _inner = inner;
        Total = total;
    }

    public double Total { get; }

    public void Dispose()
    {
        _inner.Report(ProgressState.Create(1d));
    }

    public void Report(ProgressState progress)
    {
        _inner.Report(progress with { Progress = progress.Progress / Total });
    }
}
