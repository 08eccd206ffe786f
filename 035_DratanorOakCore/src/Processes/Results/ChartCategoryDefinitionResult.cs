using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Tabular;
using Dratanor.Oak.Core.Tables;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes.Results;

/// <summary>Dataklass för en enskild kategori i ett diagram med information om strukturnyckel, datanyckel och synlighet.</summary>
/// <param name="StructureKey">Strukturnyckeln som identifierar kategorins plats i diagrammets struktur.</param>
/// <param name="DataKey">Datanyckeln som identifierar kategorins data i tabellen.</param>
/// <param name="IsVisible">Boolsk flagga som anger om kategorin visas i diagrammet.</param>
public sealed record ChartCategoryDefinitionResult(
    StructureDimensionKey StructureKey,
    DataDimensionKey DataKey,
    bool IsVisible) : ITabularDataDimension
{
    /// <summary>Hämtar strukturnyckeln för denna kategori.</summary>
    public StructureDimensionKey StructureKey { get; init; } = StructureKey;
    
    /// <summary>Hämtar datanyckeln för denna kategori.</summary>
    public DataDimensionKey DataKey { get; init; } = DataKey;
    
    /// <summary>Hämtar synlighetsflaggan för denna kategori.</summary>
    public bool IsVisible { get; init; } = IsVisible;
    
    /// <summary>Hämtar tabularnyckeln (samma som datanyckeln) för datatilldelning.</summary>
    public DataDimensionKey TabularKey => DataKey;
    
    /// <summary>Hämtar synlighetsflaggan för denna kategori som tabulär dimension.</summary>
    bool ITabularDataDimension.IsVisible => IsVisible;
    
    /// <summary>
    /// Avgör om denna dimension är lika med en annan dimension när det gäller data.
    /// </summary>
    /// <param name="other">Den andra dimensionen att jämföra med.</param>
    /// <returns>True om dimensionerna har samma data (samma typ med samma nycklar och synlighet), annars false.</returns>
    public bool IsDataEqual(ITabularDataDimension other) => 
        other as ChartCategoryDefinitionResult is { } d && 
        Equals(d);
    
    /// <summary>Omvandlar ChartCategoryDefinitionResult till ChartCategoryDefinition-dokumentmodellen.</summary>
    public DocumentModel.ChartCategoryDefinition Bake()
        => new(
            StructureKey,
            DataKey,
            IsVisible);
}
