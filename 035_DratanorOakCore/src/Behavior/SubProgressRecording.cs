namespace Dratanor.Oak.Core.Behavior;

/// <summary>
///     Represents a progress recorder for any subsequence element
///     produced by <see cref="ProgressRecordingExtension.Sub" />.
/// </summary>
public class SubProgressRecording : IProgressRecording
{
    /// <summary>
    ///     Create an instance of this type.
    /// </summary>
    public SubProgressRecording(
        IProgressRecording parent,
        double rangeStart,
        double rangeEnd)
    {
        Parent = parent;
        RangeStart = rangeStart;
        RangeEnd = rangeEnd;
    }

    public IProgressRecording Parent { get; }

    /// <summary>
    ///     The end range of progress.
    /// </summary>
    public double RangeEnd { get; }

    /// <summary>
    ///     The start range of progress.
    /// </summary>
    public double RangeStart { get; }

    /// <summary>
    ///     Completes the sub job.
    /// </summary>
    public void Dispose()
    {
        // Disposal sets the parent to the end of this range, so a part finishing early still
        // leaves the bar where the next part starts.
        Parent.Report(ProgressState.Create(RangeEnd));
    }

    /// <summary>
    ///     Report a progress value of this status text
    ///     to its parent status text (the place from which it was created).
    /// </summary>
    public void Report(ProgressState progress)
    {
        // Maps 0 to 1 onto the range; in range 0.25 to 0.75, a report of 0.5 becomes 0.5. Values
        // outside 0 to 1 fall outside the range.
        Parent.Report(progress with { Progress = RangeStart + ((RangeEnd - RangeStart) * progress.Progress) });
    }
}
