/*
 * Converts modifier and tag data into content model DTOs. The fill-darkness and transparency
 * exports copy the modifier core's active domains and its include and exclude targets, then add
 * the one value that differs between them. Tag export uses the shared RuleExportContext both to
 * translate tag keys and to export each tag's filters.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Results;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Theming;
using Grunt.Chromatics;
using Grunt.Interchange.V1;
using Grunt.Interchange.V1.ContentModel;
using Grunt.Interchange.V1.ContentModel.Definitions;

namespace Dratanor.Oak.Core.Interchange;

/// <summary>
/// Exports a <see cref="ChartProcessResult"/> and its input ID-based collections
/// to content model DTOs.
/// </summary>
public sealed partial class ContentModelExporter
{
  private readonly Dictionary<string, ColorSchemeDefinition> _exportedColorSchemes = new();
  private readonly List<ConversionDiagnostic> _diagnostics = new();

  private readonly record struct PlotTypeExportProps(
    string? PlotType,
    string? Direction,
    double? size,
    string? size_kind,
    IconMargin margin,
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

  /// <summary>
  /// Strength is copied unchanged; the domain and target fields are built by the same helpers that
  /// the transparency export uses.
  /// </summary>
  private static FillDarknessRule ExportFillDarknessRule(FillDarknessModifier fillDark, RuleExportContext ctx)
  {
    var mc = fillDark.ModifierCore;
    return new FillDarknessRule
    {
      FilterDomains = ExportMode(mc.ActiveDomains),
      Include = ExportRuleTargets(mc.Include, ctx),
      Exclude = ExportRuleTargets(mc.Exclude, ctx),
      Strength = fillDark.Strength,
    };
  }

  /// <summary>
  /// Mirrors the fill-darkness export, except that it carries Transparency instead of Strength.
  /// </summary>
  private static TransparencyRule ExportTransparencyRule(TransparencyModifier transparency, RuleExportContext ctx)
  {
    var mc = transparency.ModifierCore;
    return new TransparencyRule
    {
      FilterDomains = ExportMode(mc.ActiveDomains),
      Include = ExportRuleTargets(mc.Include, ctx),
      Exclude = ExportRuleTargets(mc.Exclude, ctx),
      Transparency = transparency.Transparency,
    };
  }

  private static List<TagDefinition>? ExportTags(
    TagCollection tagCollection,
    RuleExportContext tagCtx)
  {
    var tags = tagCollection.Tags;
    // IsDefaultOrEmpty also catches an uninitialized ImmutableArray, which would otherwise throw
    // when Length is read below.
    if (tags.IsDefaultOrEmpty)
      return null;

    var result = new List<TagDefinition>(tags.Length);
    foreach (var tag in tags)
    {
      // A tag whose key has no entry in TagKeyMap is dropped silently. For example, three tags
      // with two mapped keys yield two definitions.
      if (!tagCtx.TagKeyMap.TryGetValue(tag.TagKey, out var exportedKey))
        continue;

      result.Add(new TagDefinition
      {
        Key = exportedKey,
        Name = tag.Name,
        Include = ExportRuleTargets(tag.IncludedFilters.ToImmutableArray(), tagCtx),
        Exclude = ExportRuleTargets(tag.ExcludedFilters.ToImmutableArray(), tagCtx),
      });
    }

    // An empty result becomes null, so callers get the same null as for an empty tag collection.
    return result.Count > 0 ? result : null;
  }
}
