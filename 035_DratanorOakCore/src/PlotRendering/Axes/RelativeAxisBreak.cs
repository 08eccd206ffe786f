namespace Dratanor.Oak.Core.PlotRendering.Axes;

/// <summary>
/// A break of a value axis at BreakValue, over the interval from Minimum to Maximum that holds no
/// data.
/// </summary>
public sealed record RelativeAxisBreak(double BreakValue, double Minimum, double Maximum);
