namespace Dratanor.Data.TextRendering.DateTime;

/// <summary>
/// Describes a single month or minute segment in a date/time format.
/// </summary>
public sealed record MonthOrMinuteResult(MonthSegmentKind MonthKind, MinuteSegmentKind MinuteKind);
