/*
 * Extension helpers over IProgressRecording: Jobs splits one recording into consecutive weighted
 * sub-ranges, Sub and WithTotal wrap a recording to remap reported values, and the Report and
 * ReportAsync overloads build a ProgressState from loose arguments. Every Jobs overload checks its
 * sizes, then calls SeperateJobs, which turns them into shares of their sum and makes one
 * sub-recording per share. Wrappers nest, so a report from a deep job passes through each mapping
 * in turn and reaches the root already scaled.
 */
using Dratanor.Library;
using System.Linq;
using System.Threading.Tasks;

namespace Dratanor.Oak.Core.Behavior;

public static class ProgressRecordingExtension
{
    /// <summary>
    /// Splits self into two consecutive ranges sized by weight, not absolute value: sizes 2 and 6
    /// give 0 to 0.25 and 0.25 to 1. Sizes are checked with AssertPositive before SeperateJobs
    /// divides by their sum.
    /// </summary>
    public static (IProgressRecording p1, IProgressRecording p2)
        Jobs(this IProgressRecording self, double size1, double size2)
    {
        size1.ValidateArgument(nameof(size1), Validation.DoubleValidation.AssertPositive);
        size2.ValidateArgument(nameof(size2), Validation.DoubleValidation.AssertPositive);

        var jobs
            = SeperateJobs(self, [size1, size2]);

        return (jobs[0], jobs[1]);
    }

    /// <summary>
    /// Three-way form of the same split; sizes 1, 1 and 2 give 0 to 0.25, 0.25 to 0.5 and 0.5 to 1.
    /// </summary>
    public static (
        IProgressRecording p1, IProgressRecording p2, IProgressRecording p3)
        Jobs(this IProgressRecording self, double size1, double size2, double size3)
    {
        size1.ValidateArgument(nameof(size1), Validation.DoubleValidation.AssertPositive);
        size2.ValidateArgument(nameof(size2), Validation.DoubleValidation.AssertPositive);
        size3.ValidateArgument(nameof(size3), Validation.DoubleValidation.AssertPositive);

        var jobs
            = SeperateJobs(self, [size1, size2, size3]);

        return (jobs[0], jobs[1], jobs[2]);
    }

    /// <summary>
    /// Four-way form; only relative sizes matter, so 1, 1, 1, 1 and 5, 5, 5, 5 both give quarters.
    /// </summary>
    public static (
        IProgressRecording p1,
        IProgressRecording p2,
        IProgressRecording p3,
        IProgressRecording p4) Jobs(
            this IProgressRecording self,
            double size1, double size2, double size3, double size4)
    {
        size1.ValidateArgument(nameof(size1), Validation.DoubleValidation.AssertPositive);
        size2.ValidateArgument(nameof(size2), Validation.DoubleValidation.AssertPositive);
        size3.ValidateArgument(nameof(size3), Validation.DoubleValidation.AssertPositive);
        size4.ValidateArgument(nameof(size4), Validation.DoubleValidation.AssertPositive);

        var jobs
            = SeperateJobs(self, [size1, size2, size3, size4]);

        return (jobs[0], jobs[1], jobs[2], jobs[3]);
    }

    public static (
        IProgressRecording p1, IProgressRecording p2, IProgressRecording p3,
        IProgressRecording p4, IProgressRecording p5) Jobs(
            this IProgressRecording self,
            double size1, double size2,
            double size3, double size4, double size5)
    {
        size1.ValidateArgument(nameof(size1), Validation.DoubleValidation.AssertPositive);
        size2.ValidateArgument(nameof(size2), Validation.DoubleValidation.AssertPositive);
        size3.ValidateArgument(nameof(size3), Validation.DoubleValidation.AssertPositive);
        size4.ValidateArgument(nameof(size4), Validation.DoubleValidation.AssertPositive);
        size5.ValidateArgument(nameof(size5), Validation.DoubleValidation.AssertPositive);

        var jobs
            = SeperateJobs(self, [size1, size2, size3, size4, size5]);

        return (jobs[0], jobs[1], jobs[2], jobs[3], jobs[4]);
    }

    /// <summary>
    /// Six-way form; the tuple keeps the order of the sizes, so p1 gets the range starting at 0.
    /// </summary>
    public static (IProgressRecording p1, IProgressRecording p2, IProgressRecording p3, IProgressRecording p4, IProgressRecording p5, IProgressRecording p6) Jobs(this IProgressRecording self, double size1, double size2, double size3, double size4, double size5, double size6)
    {
        size1.ValidateArgument(nameof(size1), Validation.DoubleValidation.AssertPositive);
        size2.ValidateArgument(nameof(size2), Validation.DoubleValidation.AssertPositive);
        size3.ValidateArgument(nameof(size3), Validation.DoubleValidation.AssertPositive);
        size4.ValidateArgument(nameof(size4), Validation.DoubleValidation.AssertPositive);
        size5.ValidateArgument(nameof(size5), Validation.DoubleValidation.AssertPositive);
        size6.ValidateArgument(nameof(size6), Validation.DoubleValidation.AssertPositive);

        var jobs
            = SeperateJobs(self, [size1, size2, size3, size4, size5, size6]);

        return (jobs[0], jobs[1], jobs[2], jobs[3], jobs[4], jobs[5]);
    }

    public static void Report(
        this IProgressRecording self,
        double progress)
    {
        // The value goes to ProgressState.Create unchanged, so it must be in self's scale; for a
        // recording from Sub, 0 to 1 covers its whole range.
        self.Report(ProgressState.Create(progress));
    }

    public static void Report(
        this IProgressRecording self,
        string statusText,
        double progress)
    {
        self.Report(ProgressState.Create(statusText, progress));
    }

    public static void Report(
        this IProgressRecording self,
        string statusText,
        double progress,
        int completed,
        int total)
    {
        self.Report(ProgressState.Create(statusText, progress, completed, total));
    }

    /// <summary>
    /// The async forms build the same states and defer to the ProgressState overload below.
    /// </summary>
    public static Task ReportAsync(
        this IProgressRecording self,
        double progress)
    {
        return self.ReportAsync(ProgressState.Create(progress));
    }

    public static Task ReportAsync(
        this IProgressRecording self,
        string statusText,
        double progress)
    {
        return self.ReportAsync(ProgressState.Create(statusText, progress));
    }

    public static Task ReportAsync(
        this IProgressRecording self,
        string statusText,
        double progress,
        int completed,
        int total)
    {
        return self.ReportAsync(ProgressState.Create(statusText, progress, completed, total));
    }

    /// <summary>
    ///     Report a progress value of this job to its parent job,
    ///     and await an empty task. This enables a non-blocking async UI refresh.
    /// </summary>
    public static Task ReportAsync(
        this IProgressRecording self,
        ProgressState state)
    {
        // The report goes out synchronously first; the returned task completes only after a timer
        // of about one millisecond, so an awaiting caller yields rather than continuing on the
        // same turn.
        self.Report(state);

        return Task.Delay(1);
    }

    /// <summary>
    ///     Splice into the specified range of this progress recording status text and progress.
    ///     This is used to create many smaller individual progress recording status ranges within
    ///     one singular progress recording bar.
    /// </summary>
    /// <param name="parent"> The parent progress recorder. </param>
    /// <param name="rangeStart">
    ///     The start range of progress of this status text input.
    /// </param>
    /// <param name="rangeEnd"> The end range of progress of this status text input. </param>
    public static IProgressRecording Sub(
        this IProgressRecording parent,
        double rangeStart,
        double rangeEnd)
    {
        // Child progress p reaches the parent as rangeStart + (rangeEnd - rangeStart) * p, and
        // disposing the child reports rangeEnd; over 0.25 to 1, a child report of 0.5 arrives as
        // 0.625.
        return new SubProgressRecording(parent, rangeStart, rangeEnd);
    }

    public static IProgressRecording WithTotal(
        this IProgressRecording parent, double total)
    {
        // Lets callers report in their own units: with total 200, reporting 50 forwards 0.25 to
        // parent, and disposing forwards 1.
        return new ScaledProgressRecording(parent, total);
    }

    private static IProgressRecording[] SeperateJobs(
        IProgressRecording parent, double[] sizes)
    {
        // Sum of the weights; each share below is a size divided by it.
        var total = sizes.Sum();

        return
            [
            ..sizes.Scan((0.0, 0.0), (a, v) => (a.Item2, a.Item2 + (v / total)))
                .Select(x => Sub(parent, x.Item1, x.Item2))
            ];
    }
}
