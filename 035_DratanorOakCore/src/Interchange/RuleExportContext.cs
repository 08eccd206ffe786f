using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Interchange;

/// <summary>
/// Context passed through the conversion stages for export rule conversion (Chart → Interchange).
/// </summary>
internal sealed class RuleExportContext
{
    /// <summary>The structure being exported.</summary>
    public required Dratanor.Oak.Core.Tables.Structure.Snapshot Structure { get; init; }

    /// <summary>Maps category row structure key to interchange row key string.</summary>
    public required Dictionary<StructureDimensionKey, string> RowKeyMap { get; init; }

    /// <summary>Maps category col structure key to interchange col key string.</summary>
    public required Dictionary<StructureDimensionKey, string> ColKeyMap { get; init; }

    /// <summary>Maps TagKey to tag name string.</summary>
    public required Dictionary<TagKey, string> TagKeyMap { get; init; }

    /// <summary>Maps ModifierKey to rule index in the interchange cell modifier rules.</summary>
    public required Dictionary<ModifierKey, int> ModifierKeyToIndex { get; init; }

    /// <summary>Map of data row dimension key → interchange row key string</summary>
    public required Dictionary<Dratanor.Data.Infrastructure.DataDimensionKey, string> RowDataKeyMap { get; init; }

    /// <summary>Map of data column dimension key → interchange col key string</summary>
    public required Dictionary<Dratanor.Data.Infrastructure.DataDimensionKey, string> ColDataKeyMap { get; init; }
}
