/*
 * An immutable snapshot of one plot's selection state, together with the plot definition result,
 * category results and category axis configuration that selection processes read. The constructor
 * is private, so instances come only from the Create overloads.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes.Results;
using Dratanor.Oak.Core.SelectionSystem;
using System.Collections.Immutable;
namespace Dratanor.Oak.Core.Processes.Selection;

public sealed class PlotSelectionResult
{
    public static PlotSelectionResult Create(
        PlotDefinitionKey plotDefinitionKey,
        PlotSelection plotSelection,
        ImmutableArray<ChartCategoryDefinitionResult> categories,
        PlotDefinitionResult? plotDefinitionResult,
        ICategoryAxisConfiguration? categoryAxisConfiguration) =>
        new(
            plotDefinitionKey,
            plotSelection,
            categories,
            plotDefinitionResult,
            categoryAxisConfiguration
        );

    /// <summary>
    /// Builds an empty result: a fresh selection for the key, no categories, and no definition
    /// result or axis configuration. As a result, Series is empty and SelectedAuxiliaries returns
    /// null.
    /// </summary>
    public static PlotSelectionResult Create(PlotDefinitionKey plotDefinitionKey) =>
        Create(
            plotDefinitionKey,
            PlotSelection.Create(plotDefinitionKey),
            ImmutableArray<ChartCategoryDefinitionResult>.Empty,
            null,
            null
        );

    PlotSelectionResult(
        PlotDefinitionKey plotDefinitionKey,
        PlotSelection plotSelection,
        ImmutableArray<ChartCategoryDefinitionResult> categories,
        PlotDefinitionResult? plotDefinitionResult,
        ICategoryAxisConfiguration? categoryAxisConfiguration)
    {
        PlotDefinitionResult = plotDefinitionResult;
        PlotDefinitionKey = plotDefinitionKey;
        PlotSelection = plotSelection;
        Categories = categories;
        CategoryAxisConfiguration = categoryAxisConfiguration;
    }

    public ImmutableArray<ChartCategoryDefinitionResult> Categories { get; }
    public ICategoryAxisConfiguration? CategoryAxisConfiguration { get; }
    public PlotDefinitionKey PlotDefinitionKey { get; }
    public PlotDefinitionResult? PlotDefinitionResult { get; }
    public PlotSelection PlotSelection { get; }
    /// <summary>
    /// Empty when there is no plot definition result.
    /// </summary>
    public ImmutableArray<ISeriesResult> Series => PlotDefinitionResult?.Series ?? [];

    /// <summary>
    /// Returns the auxiliary selection only when at least one key it resolves against the plot
    /// definition names an auxiliary that definition has. Otherwise, or when either the selection
    /// or the definition result is absent, it returns null.
    /// </summary>
    public IAuxiliarySelection? SelectedAuxiliaries()
    {
        if (PlotSelection.AuxiliarySelections is not null && PlotDefinitionResult is not null) {
            var keys = PlotSelection.AuxiliarySelections.ResolveAuxiliaryKeys(PlotDefinitionResult.PlotDefinition);
            if (PlotDefinitionResult.PlotDefinition.Auxiliaries.Any(o => keys.Contains(o.Key))) {
                return PlotSelection.AuxiliarySelections;
            }
        }

        return null;
    }
}
