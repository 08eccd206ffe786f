using Grunt.Interchange.V1.ContentModel.Definitions;

namespace Dratanor.Oak.Core.Interchange;

/// <summary>
/// What each plot type contributes to an exported chart rule. Every plot exporter fills all of
/// them, with null for what its plot type does not have.
/// </summary>
internal sealed record PlotTypeExportProps(
    string PlotType,
    string Direction,
    double? size,
    string? size_kind,
    IconMargin? margin,
    double? spacing,
    string? label,
    string? total_label,
    double? thickness,
    string? marker,
    double? marker_size,
    bool? smooth_lines,
    double? donut_hole_size,
    string? waterfall_direction,
    double? fixed_width,
    string? fixed_width_mode);
