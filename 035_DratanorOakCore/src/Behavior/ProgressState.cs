namespace Dratanor.Oak.Core.Behavior;

/// <summary>
/// How far a job has come: a fraction from 0 to 1, an optional status text and, for jobs made of
/// counted steps, the steps done of the total.
/// </summary>
public sealed record ProgressState(string StatusText, double Progress, int Completed, int Total)
{
    public static ProgressState Create(double progress) => new(null, progress, 0, 0);

    public static ProgressState Create(string statusText, double progress) => new(statusText, progress, 0, 0);

    public static ProgressState Create(string statusText, double progress, int completed, int total) =>
        new(statusText, progress, completed, total);
}
