/*
 * Applies a plot-level selection process to one chart page object and returns a page selection
 * holding only that object's selection. Resolve takes the page's single object selection result.
 * When that result belongs to this key and holds a plot object selection, the wrapped Process
 * rewrites its plot selection. When no matching result exists, Construct builds a new selection
 * for the object and runs Process on an empty plot selection result.
 */
using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.SelectionSystem;
namespace Dratanor.Oak.Core.Processes.Selection;

public class PlotSelectionProcess : ISelectionProcess
{
    private readonly IResultInspector _resultInspector;

    public PlotSelectionProcess(
        PageObjectKey pageObjectKey,
        IResultInspector resultInspector,
        IProcess<PlotSelectionResult, PlotSelection> process)
    {
        PageObjectKey = pageObjectKey;
        _resultInspector = resultInspector;
        Process = process;
    }

    public PageObjectKey PageObjectKey { get; }
    public IProcess<PlotSelectionResult, PlotSelection> Process { get; }

    private IPageObjectSelection Construct(PageSelectionResult pageSelectionResult)
    {
        // A factory result that is not a plot object selection casts to null and, like a missing
        // page object result, falls back to a new chart object selection.
        var selection = _resultInspector
            .FindPageObjectResult(PageObjectKey)?
            .Pipe(x => PageObjectSelectionFactory.Create(x.PageObject) as IPlotObjectSelection)
            ?? ChartObjectSelection.Create(PageObjectKey);

        var plotSelection = Process.Resolve(PlotSelectionResult.Create(PlotDefinitionKey.Empty));
        return selection
            .WithPlotSelection(plotSelection)
            ;
    }

    private IPageObjectSelection ResolveInner(IPageObjectSelectionResult result)
    {
        if (result.PageObjectKey != PageObjectKey) {
            return result.PageObjectSelection;
        }

        // A result without a plot selection result is treated as an empty one keyed by
        // PlotDefinitionKey.Empty.
        var unwrapPlotSelectionResult = result.PlotSelectionResult
            ?? PlotSelectionResult.Create(PlotDefinitionKey.Empty);
        if (result.PageObjectSelection is not IPlotObjectSelection plotObjectSelection) {
            return result.PageObjectSelection;
        }

        return Process.Resolve(unwrapPlotSelectionResult)
            .Pipe(plotObjectSelection.WithPlotSelection)
            ;
    }

    /// <summary>
    /// Results for other page objects become null here, which sends Resolve on to Construct.
    /// </summary>
    private IPageObjectSelection? Resolve(IPageObjectSelectionResult? result) =>
        result?
            .Pipe(x => x.PageObjectKey == PageObjectKey ? x : null)
            ?.Pipe(ResolveInner);

    private IPageObjectSelection? UnwrapOrConstruct(
        PageSelectionResult input,
        IPageObjectSelection? changed) =>
        changed ?? Construct(input);

    public PageSelection Resolve(PageSelectionResult input)
    {
        var intermediate = input.PageObjectSelections
            .ExclusiveOrDefault()
            .Pipe(x => Resolve(x))
            .Pipe(x => UnwrapOrConstruct(input, x!))
            ;

        return intermediate
            .Pipe(x => PageSelection.Create(ImmutableList.Create(x)))
            ;
    }
}
