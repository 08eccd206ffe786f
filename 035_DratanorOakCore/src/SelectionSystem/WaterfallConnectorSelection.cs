using System.Collections.Immutable;
using Dratanor.Oak.Core.Chart;

namespace Dratanor.Oak.Core.SelectionSystem;

/// <summary>
/// Records compare ImmutableArray by the array reference, not by content, so two selections with
/// equal definitions may not be equal.
/// </summary>
public sealed record WaterfallConnectorSelection(
    ImmutableArray<WaterfallConnectorDefinition> Definitions
) : IWaterfallConnectorSelection
{
    /// <summary>
    /// Creates a new WaterfallConnectorSelection
    /// </summary>
    /// <param name="definition">The single waterfall connector definition to use</param>
    /// <returns>A new WaterfallConnectorSelection</returns>
    public static WaterfallConnectorSelection Create(WaterfallConnectorDefinition definition) =>
        new(ImmutableArray.Create(definition));

    /// <summary>
    /// Creates a new WaterfallConnectorSelection from a collection of definitions
    /// </summary>
    /// <param name="definitions">The waterfall connector definitions to use</param>
    /// <returns>A new WaterfallConnectorSelection</returns>
    public static WaterfallConnectorSelection Create(params ImmutableArray<WaterfallConnectorDefinition> definitions) =>
        new(definitions);

    /// <summary>
    /// Extends this selection with an additional waterfall connector definition
    /// </summary>
    /// <param name="definition">The waterfall connector definition to add</param>
    /// <returns>A new WaterfallConnectorSelection with the added definition</returns>
    public WaterfallConnectorSelection ExtendWith(WaterfallConnectorDefinition definition)
    {
        // Adding a definition that is already present returns this same instance, so callers can
        // compare by reference to see nothing changed.
        if (Definitions.Contains(definition))
        {
            return this;
        }

        // New definitions go at the end, keeping earlier ones in order.
        return new WaterfallConnectorSelection(Definitions.Add(definition));
    }

    /// <summary>
    /// Gets whether this selection is empty (contains no definitions)
    /// </summary>
    public bool IsEmpty => Definitions.Length == 0;

    /// <summary>
    /// Gets whether this selection contains exactly one definition
    /// </summary>
    public bool IsSingle => Definitions.Length == 1;

    /// <summary>
    /// Gets whether this selection contains multiple definitions
    /// </summary>
    public bool IsMultiple => Definitions.Length > 1;
}

/// <summary>
/// A waterfall connector selection for all waterfall connectors
/// </summary>
public sealed record AllWaterfallConnectorsSelection : IWaterfallConnectorSelection;
