/*
 * Computes the next plot selection when a dumbbell connector is clicked, from the plot's current
 * selection and the selection mode. Resolve first checks whether the current selection belongs to
 * this plot; if not, it starts over, otherwise it hands off to one mode-specific generator. Each
 * generator returns a single connector, a composite of several, the all-connectors selection, or
 * null. A null result becomes a plot selection holding no connector selection.
 */
using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Processes.Selection;

public class SelectDumbbellConnectorProcess(
    PlotDefinitionKey plotDefinitionKey,
    ChartDirection direction,
    ISyntaxNodePath path,
    StructureDimensionKey? categoryKey,
    SelectionMode mode
) : IProcess<PlotSelectionResult, PlotSelection>
{
    public ChartDirection Direction => direction;

    /// <summary>
    /// With a category, any current single, composite or all selection collapses to the clicked
    /// connector. With no category, or with a current selection of another kind, the switch falls
    /// to all connectors; a null current selection matches none of the type patterns, so it also
    /// lands on all.
    /// </summary>
    private IDumbbellConnectorSelection? GenerateSelectionCycle(
        IDumbbellConnectorSelection dumbbellConnectorSelection
    ) =>
        dumbbellConnectorSelection switch
        {
            DumbbellConnectorSelection when categoryKey.HasValue => new DumbbellConnectorSelection(
                plotDefinitionKey,
                categoryKey.Value
            ),
            AllDumbbellConnectorSelection when categoryKey.HasValue => new DumbbellConnectorSelection(
                plotDefinitionKey,
                categoryKey.Value
            ),
            CompositeDumbbellConnectorSelection when categoryKey.HasValue =>
            new DumbbellConnectorSelection(plotDefinitionKey, categoryKey.Value),
            _ => new AllDumbbellConnectorSelection(plotDefinitionKey),
        };

    private IDumbbellConnectorSelection? GenerateSelectionDirect(
        IDumbbellConnectorSelection dumbbellConnectorSelection
    )
    {
        // Clicking the connector that is already the single selection keeps it; a single
        // connector selected elsewhere moves to the clicked one; any other click selects all
        // connectors of the plot.
        if (
            dumbbellConnectorSelection
                is DumbbellConnectorSelection dumbbellConnectorSelectionFallback
            && categoryKey is not null
            && categoryKey.Value == dumbbellConnectorSelectionFallback.CategoryKey
        )
        {
            // Returns the existing instance rather than building an equal one.
            return dumbbellConnectorSelectionFallback;
        }
        return dumbbellConnectorSelection is DumbbellConnectorSelection && categoryKey.HasValue
            ? new DumbbellConnectorSelection(plotDefinitionKey, categoryKey.Value)
            : new AllDumbbellConnectorSelection(plotDefinitionKey);
    }

    /// <summary>
    /// Selects the span of categories between the current single connector (the anchor) and the
    /// clicked one, both ends included. Dropping leading keys until either end is met, reversing,
    /// and dropping again trims both sides, so the span comes out in reverse category order.
    /// Example: categories A to E, anchor B, click D: A is skipped, reversal gives E, D, C, B, then
    /// E is skipped, leaving D, C, B.
    /// </summary>
    private IDumbbellConnectorSelection? GenerateSelectionRange(PlotSelectionResult input)
    {
        if (
            input.PlotSelection.DumbbellConnectorSelection
            is DumbbellConnectorSelection dumbbellConnectorSelectionFallback
        )
        {
            var selection = input
                .Categories.Select(x => x.StructureKey)
                .SkipWhile(x =>
                    x != categoryKey && x != dumbbellConnectorSelectionFallback.CategoryKey
                )
                .Reverse()
                .SkipWhile(x =>
                    x != categoryKey && x != dumbbellConnectorSelectionFallback.CategoryKey
                )
                .Memoize();

            // A span covering every category, such as anchor A and click E of A to E, becomes the
            // all selection instead of a composite of five.
            if (selection.Count() == input.Categories.Length)
                return new AllDumbbellConnectorSelection(plotDefinitionKey);
            return CompositeDumbbellConnectorSelection.Create(
                selection.Select(x => new DumbbellConnectorSelection(plotDefinitionKey, x))
            );
        }
        // Range only extends from a single connector; any other current selection yields null,
        // which Resolve turns into a plot selection without connectors.
        return null;
    }

    /// <summary>
    /// Toggles the clicked connector into or out of the current selection.
    /// </summary>
    private IDumbbellConnectorSelection? GenerateUnionSelection(PlotSelectionResult input)
    {
        if (input.PlotSelection.DumbbellConnectorSelection == null)
            return new AllDumbbellConnectorSelection(plotDefinitionKey);
        switch (input.PlotSelection.DumbbellConnectorSelection)
        {
            // Clicking one connector while all are selected removes just that one, leaving a
            // composite of every other category.
            case AllDumbbellConnectorSelection when categoryKey.HasValue:
                return CompositeDumbbellConnectorSelection.Create(
                    input
                        .Categories.Select(x => x.StructureKey)
                        .Where(x => x != categoryKey.Value)
                        .Select(x => new DumbbellConnectorSelection(plotDefinitionKey, x))
                );
            case AllDumbbellConnectorSelection:
                return null;
            case CompositeDumbbellConnectorSelection compositeDumbbellConnectorSelectionFallback
                when categoryKey.HasValue:
            {
                // A connector already in the composite is removed. With nothing left the result is
                // null, and if ExclusiveOrDefault yields an element, that single selection is
                // returned instead of a composite.
                if (
                    compositeDumbbellConnectorSelectionFallback.Selections.Select(x =>
                        x.CategoryKey
                    ).Contains(categoryKey.Value)
                )
                {
                    var selection = compositeDumbbellConnectorSelectionFallback
                        .Selections.Where(x => x.CategoryKey != categoryKey.Value)
                        .Memoize();
                    return !selection.Any()
                        ? null
                        : (IDumbbellConnectorSelection)selection.ExclusiveOrDefault()
                            ?? CompositeDumbbellConnectorSelection.Create(selection);
                }
                // Otherwise the connector is appended, and once the composite reaches the number
                // of categories it becomes the all selection. Example: categories A, B, C with A
                // and B selected; clicking C gives three of three, so all.
                var composite = compositeDumbbellConnectorSelectionFallback
                    .Selections.Append(
                        new DumbbellConnectorSelection(plotDefinitionKey, categoryKey.Value)
                    );
                return composite.Count() == input.Categories.Length
                    ? new AllDumbbellConnectorSelection(plotDefinitionKey)
                    : CompositeDumbbellConnectorSelection.Create(composite);
            }
            case CompositeDumbbellConnectorSelection when categoryKey.HasValue:
                return null;
            // Clicking the only selected connector clears the connector selection.
            case DumbbellConnectorSelection compositeDumbbellConnectorSelectionFallback5
                when categoryKey.HasValue
                    && compositeDumbbellConnectorSelectionFallback5.CategoryKey
                        == categoryKey.Value:
                return null;
            // Clicking a connector other than the single selected one makes a composite of both.
            case DumbbellConnectorSelection compositeDumbbellConnectorSelectionFallback4
                when categoryKey.HasValue
                    && compositeDumbbellConnectorSelectionFallback4.CategoryKey
                        != categoryKey.Value:
                return CompositeDumbbellConnectorSelection.Create(
                    ImmutableArray.Create(
                        compositeDumbbellConnectorSelectionFallback4,
                        new DumbbellConnectorSelection(plotDefinitionKey, categoryKey.Value)
                    )
                );
            // Single or composite selections without a category, and any other selection type, end
            // here with null.
            default:
                return null;
        }
    }

    /// <summary>
    /// The mode picks the generator; an unrecognized mode falls back to all connectors.
    /// </summary>
    private IDumbbellConnectorSelection? ResolveDumbbellSelection(PlotSelectionResult input) =>
        mode switch
        {
            SelectionMode.Cycle => GenerateSelectionCycle(
                input.PlotSelection.DumbbellConnectorSelection
            ),
            SelectionMode.Direct => GenerateSelectionDirect(
                input.PlotSelection.DumbbellConnectorSelection
            ),
            SelectionMode.Range => GenerateSelectionRange(input),
            SelectionMode.Union => GenerateUnionSelection(input),
            _ => new AllDumbbellConnectorSelection(plotDefinitionKey),
        };

    public PlotSelection Resolve(PlotSelectionResult input)
    {
        // A current selection from another plot is replaced outright: Union with a category starts
        // with just that connector, and every other case starts with all connectors of this plot.
        if (input.PlotSelection.PlotDefinitionKey != plotDefinitionKey)
            return mode == SelectionMode.Union && categoryKey.HasValue
                ? PlotSelection.Create(
                    plotDefinitionKey,
                    new DumbbellConnectorSelection(plotDefinitionKey, categoryKey.Value)
                )
                : PlotSelection.Create(
                    plotDefinitionKey,
                    new AllDumbbellConnectorSelection(plotDefinitionKey)
                );
        var dumbbellSelection = ResolveDumbbellSelection(input);
        return dumbbellSelection is not null
            ? PlotSelection.Create(plotDefinitionKey, dumbbellSelection)
            : PlotSelection.Create(plotDefinitionKey);
    }
}
