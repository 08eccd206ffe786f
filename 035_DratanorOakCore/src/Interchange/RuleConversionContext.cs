using System.Collections.Immutable;
using Grunt.Interchange.V1.ContentModel.Definitions;

namespace Dratanor.Oak.Core.Interchange;

/// <summary>
/// Context passed through the conversion stages for rule conversion.
/// </summary>
internal sealed class RuleConversionContext
{
    /// <summary>Maps row key to interchange row index.</summary>
    public required Dictionary<string, int> RowKeyToIndex { get; init; }

    /// <summary>Maps column key to interchange column index.</summary>
    public required Dictionary<string, int> ColKeyToIndex { get; init; }

    /// <summary>All data rows in order.</summary>
    public required ImmutableArray<Dratanor.Data.Infrastructure.DataDimensionDefinition> DataRows { get; init; }

    /// <summary>All data columns in order.</summary>
    public required ImmutableArray<Dratanor.Data.Infrastructure.DataDimensionDefinition> DataColumns { get; init; }

    /// <summary>Maps tag name to ChartStructure TagKey.</summary>
    public required Dictionary<string, Oak.Core.DocumentModel.TagKey> TagNameToKey { get; init; }

    /// <summary>Maps interchange rule index to Chart ModifierKey.</summary>
    public required Dictionary<int, Oak.Core.Modification.ModifierKey> RuleIndexToModifierKey { get; init; }

    /// <summary>Interchange color schemes on the canvas (for CellAddressModifier construction).</summary>
    public IReadOnlyList<ColorSchemeDefinition> CanvasColorSchemes { get; init; }

    /// <summary>Accumulated diagnostics.</summary>
    public List<ConversionDiagnostic> Diagnostics { get; init; }
}
