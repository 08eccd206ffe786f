/*
 * Two row layout preferences for discrete brushes; SingleRow is the zero default.
 */
namespace Dratanor.Oak.UI.Controls
{
    public enum DiscreteBrushRowPreference
    {
        SingleRow,
        MultiRow
    }
}
