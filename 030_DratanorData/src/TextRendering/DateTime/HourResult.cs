/*
 * Pairs an hour segment kind with a flag telling whether AM/PM applies.
 */
namespace Dratanor.Data.TextRendering.DateTime
{
    public sealed record HourResult (HourSegmentKind Kind, bool IsAmPm);
}
