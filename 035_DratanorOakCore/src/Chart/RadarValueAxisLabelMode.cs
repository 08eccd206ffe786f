namespace Dratanor.Oak.Core.Chart;

/// <summary>
/// How radar tick labels are produced.
/// </summary>
public enum RadarValueAxisLabelMode
{
    /// <summary>Tick labels are hidden; no configured labels → no placements → no renderable labels.</summary>
    Hidden = 0,

    /// <summary>One radial ruler (polyline) and one tick set; configured labels only on that spoke.</summary>
    OneSpoke = 1,

    /// <summary>One ruler per spoke; configured labels replicated on every spoke.</summary>
    All = 2
}
