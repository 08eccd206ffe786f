using Dratanor.Oak.Core.Tables;
using System.Collections.Immutable;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.Core.Processes.Results;

/// <summary>Dataklass för diagramkategoristruktur som innehåller en lista med alla kategorier i ett diagram.</summary>
/// <param name="Categories">Lista med alla kategorier i diagrammet.</param>
public sealed record ChartCategoryStructureResult(
    ImmutableList<ChartCategoryDefinitionResult> Categories)
{
    /// <summary>Hämtar listan med alla kategorier i diagrammet.</summary>
    public ImmutableList<ChartCategoryDefinitionResult> Categories { get; init; } = Categories;
    
    /// <summary>Returnerar en tom diagramkategoristruktur.</summary>
    public static ChartCategoryStructureResult Empty => new(ImmutableList<ChartCategoryDefinitionResult>.Empty);
    
    /// <summary>Skapar en diagramkategoristruktur med angivna kategorier.</summary>
    /// <param name="categories">Kategorierna att innehålla i strukturen.</param>
    public static ChartCategoryStructureResult Create(params ImmutableList<ChartCategoryDefinitionResult> categories) => new(categories);
    
    /// <summary>Hämtar en kategori baserad på dess strukturnyckel.</summary>
    /// <param name="key">Strukturnyckeln att söka efter.</param>
    /// <returns>Kategorin med angiven strukturnyckel.</returns>
    public ChartCategoryDefinitionResult GetByStructureKey(StructureDimensionKey key) => 
        Categories.Single(x => x.StructureKey == key);
    
    /// <summary>Returnerar indexet för den visuella positionen för en kategori.</summary>
    /// <param name="key">Strukturnyckeln för kategorin att söka efter.</param>
    /// <returns>Indexet för kategorins synliga position eller -1 om kategorin inte är synlig.</returns>
    public int VisibleIndexOf(StructureDimensionKey key)
    {
        // Counts only visible categories that come before the key, so with visibility [true,
        // false, true] the third category gets visible index 1.
        var index = 0;
        
        for (var i = 0; i < Categories.Count; i++)
        {
            // The first match wins, so if a structure key appears twice, the later entry is never
            // reached.
            if (Categories[i].StructureKey == key)
            {
                // A hidden category has no visual position and gives -1, the same as a key that is
                // not in the list.
                return Categories[i].IsVisible ? index : -1;
            }
            
            if (Categories[i].IsVisible)
            {
                index++;
            }
        }
        
        // Reached on an empty list or when no category has the key.
        return -1;
    }
    
    /// <summary>Returnerar en sekvens med alla synliga kategorier i diagrammet.</summary>
    public IEnumerable<ChartCategoryDefinitionResult> VisibleCategories() => 
        Categories.Where(x => x.IsVisible);
    
    /// <summary>Avgör om diagramkategoristrukturen är tom (inga kategorier).</summary>
    public bool IsEmpty() => Categories.IsEmpty;
}
