/*
 * Answers key-based lookups against a computed project result by walking its pages, page objects,
 * flattened modifiers, plot definitions, tags and render trees, and returning the first match or
 * null. Two trees are searched: the result's Document of page results with render output, and the
 * source Project model used for pages, data services and resources. Plot-related searches look at
 * a chart's own plot definition and at plot definitions supplied by modifiers implementing
 * IPlotDefinitionProvider. Render lookups first find the page holding an object, then its render
 * child tagged with the object's key. No state is kept between calls; every method re-enumerates
 * the result it is given.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Elements.Results;
using Dratanor.Data.DataServices;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Elements;
using Dratanor.Oak.Core.PlotRendering.Plots;

namespace Dratanor.Oak.Core.Processes;

/// <summary>
/// Holds no fields, so one instance can serve any number of project results.
/// </summary>
public sealed class ResultInspection : IResultInspection
{
    /// <inheritdoc />
    public IModifierAuxiliary? FindAuxiliary(ProjectResult projectResult, ModifierAuxiliaryKey modifierAuxiliaryKey)
    {
        // Chart plot definitions are searched before table modifiers, so a key found in a chart
        // wins; FirstOrDefault resolves duplicate keys to the earliest page and object.
        var modifierAuxiliary = projectResult.Document.Pages
                                             .SelectMany(x => x.Objects)
                                             .OfType<ChartObjectResult>()
                                             .SelectMany(x => x.Structure.PlotDefinition.Auxiliaries)
                                             .FirstOrDefault(x => x.Key == modifierAuxiliaryKey);

        if (modifierAuxiliary != null) return modifierAuxiliary;

        // This second pass covers only table object results, not every modifiable page object.
        var tableObjectResults = projectResult.Document.Pages.SelectMany(x => x.Objects)
                                              .OfType<TableObjectResult>();

        // Each table's modifier collection is flattened, and only modifiers that supply a plot
        // definition are kept.
        var modifiers = tableObjectResults.SelectMany(x => x.Modifiers.Flatten());

        var plotDefinitionProviders = modifiers.OfType<IPlotDefinitionProvider>();

        modifierAuxiliary = plotDefinitionProviders.SelectMany(x => x.PlotDefinition.Auxiliaries)
                                                   .FirstOrDefault(x => x.Key == modifierAuxiliaryKey);
        // Null when neither the chart pass nor the table pass finds the key.
        return modifierAuxiliary;
    }

    /// <inheritdoc />
    public IAuxiliaryShape? FindAuxiliaryShape(ProjectResult projectResult, AuxiliaryShapeKey auxiliaryShapeKey)
    {
        // Same two-pass order as FindAuxiliary, but over AuxiliaryShapes instead of Auxiliaries.
        var auxiliaryShape = projectResult.Document.Pages
                                          .SelectMany(x => x.Objects)
                                          .OfType<ChartObjectResult>()
                                          .SelectMany(x => x.Structure.PlotDefinition.AuxiliaryShapes)
                                          .FirstOrDefault(x => x.Key == auxiliaryShapeKey);
        if (auxiliaryShape != null) return auxiliaryShape;

        var tableObjectResults = projectResult.Document.Pages.SelectMany(x => x.Objects)
                                              .OfType<TableObjectResult>();

        var modifiers = tableObjectResults.SelectMany(x => x.Modifiers.Flatten());

        var plotDefinitionProviders = modifiers.OfType<IPlotDefinitionProvider>();

        auxiliaryShape = plotDefinitionProviders.SelectMany(x => x.PlotDefinition.AuxiliaryShapes)
                                                .FirstOrDefault(x => x.Key == auxiliaryShapeKey);
        return auxiliaryShape;
    }

    /// <inheritdoc />
    public IDataService? FindDataService(ProjectResult projectResult, DataServiceKey dataServiceKey)
    {
        // Searches the project's declared data services in the source model, not the computed
        // results that FindDataServiceResult reads.
        foreach (var dataService in projectResult.Project.DataServices)
        {
            if (dataService.Key == dataServiceKey) return dataService;
        }

        return null;
    }

    /// <inheritdoc />
    public DataServiceResult? FindDataServiceResult(ProjectResult projectResult, DataServiceKey dataServiceKey)
    {
        // Returns whatever the result collection's TryGetResult yields for the key.
        return projectResult.DataServices.TryGetResult(dataServiceKey);
    }

    /// <inheritdoc />
    public IFilter? FindFilter(ProjectResult projectResult, FilterKey filterKey)
    {
        // Covers every modifiable page object, charts and tables alike.
        var pageObjectResults = projectResult.Document.Pages.SelectMany(x => x.Objects)
                                             .OfType<IModifiablePageObjectResult>();

        var modifiers = pageObjectResults.Select(x => x.Modifiers.Flatten())
                                         .SelectMany(x => x);

        // Within each modifier the include list is checked before the exclude list, and earlier
        // modifiers win over later ones.
        foreach (var modifier in modifiers)
        {
            var includeFilter = modifier.ModifierCore.Include.FirstOrDefault(x => x.FilterCore.Key == filterKey);
            if (includeFilter != null) return includeFilter;

            var excludeFilter = modifier.ModifierCore.Exclude.FirstOrDefault(x => x.FilterCore.Key == filterKey);
            if (excludeFilter != null) return excludeFilter;
        }

        // Tag filters are only reached when no modifier on any object holds the key; the lazy
        // query above is enumerated a second time here.
        var tags = pageObjectResults.SelectMany(x => x.ModifiablePageObject.TagCollection.Tags);
        foreach (var tag in tags)
        {
            var includeFilters = tag.IncludedFilters.FirstOrDefault(x => x.FilterCore.Key == filterKey);
            if (includeFilters != null) return includeFilters;

            var excludeFilters = tag.ExcludedFilters.FirstOrDefault(x => x.FilterCore.Key == filterKey);
            if (excludeFilters != null) return excludeFilters;
        }

        return null;
    }

    /// <inheritdoc />
    public T? FindFirstDataOfType<T>(ProjectResult projectResult, PageObjectKey pageObjectKey)
        where T : class
    {
        // Null when the object has no render result; otherwise its render subtree is searched
        // depth-first.
        var renderResult = FindRenderResult(projectResult, pageObjectKey);
        if (renderResult == null) return null;

        var data = FindDataCore<T>(renderResult);
        return data;
    }

    private T? FindDataCore<T>(RenderResult renderResult)
        where T : class
    {
        // Pre-order search: a node's own arrange data is tested before its children, children in
        // order, and the first T found ends the search. If the root's data is not T and both its
        // first and second child subtrees hold a T, the first child's subtree supplies the result.
        if (renderResult.ArrangeResult.Data is T data) return data;

        var childResults = renderResult.ChildResults;
        foreach (var childResult in childResults)
        {
            data = FindDataCore<T>(childResult);
            if (data != null) return data;
        }

        return null;
    }

    /// <inheritdoc />
    public ModifierCollection? FindModifierCollection(ProjectResult projectResult, PageObjectKey pageObjectKey)
    {
        // Null both when the key is absent and when the object is not modifiable, because the
        // generic overload casts with as.
        var result = FindPageObjectResult<IModifiablePageObjectResult>(projectResult, pageObjectKey);
        return result?.Modifiers;
    }

    /// <inheritdoc />
    public IModifier? FindModifier(ProjectResult projectResult, ModifierKey modifierKey)
    {
        // Nested modifiers are included through Flatten; the first key match in page, object and
        // modifier order is returned.
        return projectResult.Document.Pages.SelectMany(x => x.Objects)
                            .OfType<IModifiablePageObjectResult>()
                            .Select(x => x.Modifiers.Flatten())
                            .SelectMany(x => x)
                            .FirstOrDefault(x => x.ModifierCore.Key == modifierKey);
    }

    /// <inheritdoc />
    public T? FindModifier<T>(ProjectResult projectResult, ModifierKey modifierKey)
        where T : class, IModifier
    {
        var modifier = FindModifier(projectResult, modifierKey);
        // Returns null both for a missing key and for a modifier of another type, so callers
        // cannot tell those cases apart.
        return modifier as T;
    }

    /// <inheritdoc />
    public ISyntaxPackageResult? FindPackage(ProjectResult projectResult, PageObjectKey pageObjectKey)
    {
        // Null when the object is missing or not modifiable.
        var result = FindPageObjectResult<IModifiablePageObjectResult>(projectResult, pageObjectKey);
        return result?.Package;
    }

    /// <inheritdoc />
    public ISyntaxPackageResult? FindPackage(ProjectResult projectResult, PlotDefinitionKey plotDefinitionKey)
    {
        // First finds the modifiable page object that owns the plot definition, then returns that
        // object's package.
        var result = FindPageObjectResult(projectResult, plotDefinitionKey);
        return result?.Package;
    }
    
    /// <inheritdoc />
    public IPageObjectResult? FindPageObjectResult(ProjectResult projectResult, PageObjectKey pageObjectKey)
    {
        // Pages are tried in order, and the first one whose TryGetPageObject succeeds supplies the
        // result.
        foreach (var page in projectResult.Document.Pages)
        {
            if (page.TryGetPageObject(pageObjectKey, out var pageObject))
                return pageObject;
        }

        return null;
    }

    /// <inheritdoc />
    public T? FindPageObjectResult<T>(ProjectResult projectResult, PageObjectKey pageObjectKey)
        where T : class, IPageObjectResult
    {
        // The as cast turns a found object of the wrong type into null.
        return FindPageObjectResult(projectResult, pageObjectKey) as T;
    }

    /// <inheritdoc />
    public IEnumerable<T> FindPageObjectResults<T>(ProjectResult projectResult)
        where T : class, IPageObjectResult
    {
        // Lazy: pages are walked each time the returned sequence is enumerated.
        return projectResult.Document.Pages.SelectMany(x => x.Objects)
                            .OfType<T>();
    }

    /// <inheritdoc />
    public Page? FindPage(ProjectResult projectResult, PageKey pageKey)
    {
        // Searches the source document's pages and returns the model Page, not a PageResult.
        foreach (var page in projectResult.Project.Document.Pages)
        {
            if (page.Key == pageKey) return page;
        }

        return null;
    }

    /// <inheritdoc />
    public Page? FindPage(ProjectResult projectResult, PageObjectKey pageObjectKey)
    {
        foreach (var page in projectResult.Project.Document.Pages)
        {
            // Checks the source page's objects, so a page is found even if no computed result
            // exists for it.
            if (page.Objects.Any(x => x.Key == pageObjectKey)) return page;
        }

        return null;
    }

    /// <inheritdoc />
    public PageResult? FindPageResult(ProjectResult projectResult, PageKey pageKey)
    {
        // Maps a failed TryGetPage to null rather than exposing the out value.
        var found = projectResult.Document.TryGetPage(pageKey, out var pageResult);
        return found ? pageResult : null;
    }

    /// <inheritdoc />
    public FunctionalList<PageResult> FindPageResults(ProjectResult projectResult)
    {
        // Returns the result's own page list.
        var pages = projectResult.Document.Pages;
        return pages;
    }

    /// <inheritdoc />
    public PlotDefinitionFindResult? FindPlotDefinition(ProjectResult projectResult,
                                                        PlotDefinitionKey plotDefinitionKey)
    {
        // Each modifiable object is tested with the private FindPlotDefinition; Where drops
        // non-matches, so the null-forgiving operator rests on that filter, and the first owning
        // object is reported with its key.
        return projectResult.Document.Pages.SelectMany(x => x.Objects)
                            .OfType<IModifiablePageObjectResult>()
                            .Select(x => (PageObjectResult: x, PageObjectKey: x.PageObject.Key,
                                          PlotDefinition: FindPlotDefinition(x, plotDefinitionKey)))
                            .Where(x => x.PlotDefinition != null)
                            .Select(x => new PlotDefinitionFindResult(x.PageObjectKey, x.PlotDefinition!))
                            .FirstOrDefault();
    }

    /// <summary>
    /// Runs the same per-object test as the public FindPlotDefinition, but returns the owning
    /// object itself.
    /// </summary>
    private static IModifiablePageObjectResult? FindPageObjectResult(ProjectResult projectResult,
                                                                     PlotDefinitionKey plotDefinitionKey)
    {
        return projectResult.Document.Pages.SelectMany(x => x.Objects)
                            .OfType<IModifiablePageObjectResult>()
                            .FirstOrDefault(x => FindPlotDefinition(x, plotDefinitionKey) != null);
    }

    private static IPlotDefinition? FindPlotDefinition(IModifiablePageObjectResult modifiablePageObjectResult,
                                                       PlotDefinitionKey plotDefinitionKey)
    {
        // A chart's own definition is tried first; if its key differs, the chart's modifiers are
        // still searched below.
        if (modifiablePageObjectResult is ChartObjectResult chartObjectResult)
        {
            var chartPlotDefinition = chartObjectResult.Structure.PlotDefinition;
            if (chartPlotDefinition.Key == plotDefinitionKey) return chartPlotDefinition;
        }

        // Covers plot definitions supplied by the object's modifiers, whatever object type it is.
        var tablePlotDefinitionProvider = FindPlotDefinitionProvider(modifiablePageObjectResult, plotDefinitionKey);

        return tablePlotDefinitionProvider?.PlotDefinition;
    }

    /// <inheritdoc />
    public IPlotReferencePageObjectResult? FindPlotReferencePageObjectResult(ProjectResult projectResult,
                                                                             PlotDefinitionKey plotDefinitionKey)
    {
        // Matches objects that reference the plot by PlotDefinitionReferenceKey rather than the
        // object that owns it; the first in page order wins.
        return FindPageObjectResults<IPlotReferencePageObjectResult>(projectResult).FirstOrDefault(x => x.PlotDefinitionReferenceKey == plotDefinitionKey);
    }

    /// <inheritdoc />
    public RenderResult? FindRenderResult(ProjectResult projectResult, PageObjectKey pageObjectKey)
    {
        // The first page containing the object is chosen; only that page's render output is
        // searched.
        var pageResult = projectResult.Document.Pages.FirstOrDefault(x => x.TryGetPageObject(pageObjectKey, out _));
        if (pageResult == null) return null;

        // Only direct children of the page's render result are checked, and a child matches only
        // if its element is a PageObjectElement with the same key; null if the page holds the
        // object but no such child exists.
        var result = pageResult.RenderResult.ChildResults.FirstOrDefault(x =>
                                                                             x.Element is PageObjectElement
                                                                             {
                                                                                 PageObjectKey: var
                                                                                     elementPageObjectKey
                                                                             } &&
                                                                             elementPageObjectKey == pageObjectKey);

        return result;
    }

    /// <inheritdoc />
    public Tag? FindTag(ProjectResult projectResult, TagKey tagKey)
    {
        return projectResult.Document.Pages.SelectMany(x => x.Objects)
                            .OfType<IModifiablePageObjectResult>()
                            .SelectMany(x => x.ModifiablePageObject.TagCollection.Tags)
                            .FirstOrDefault(x => x.TagKey == tagKey);
    }

    /// <inheritdoc />
    public RenderResult? FindUnwindedRenderResult<TElement>(ProjectResult projectResult,
                                                            PageObjectKey pageObjectKey)
        where TElement : Element
    {
        var renderResult = FindRenderResult(projectResult, pageObjectKey);
        if (renderResult == null) return null;

        // Expects exactly PageObjectElement, then one AutoScaleRoot child, then one TElement
        // child; any other shape or child count returns null instead of searching deeper.
        if (renderResult.Element is not PageObjectElement) return null;
        if (renderResult.ChildResults.Length != 1) return null;

        var childResult = renderResult.ChildResults[0];
        if (childResult.Element is not AutoScaleRoot) return null;
        if (childResult.ChildResults.Length != 1) return null;

        var tableRenderResult = childResult.ChildResults[0];
        if (tableRenderResult.Element is not TElement) return null;

        return tableRenderResult;
    }

    /// <inheritdoc />
    public ValueAxisFindResult? FindValueAxisSettings(ProjectResult projectResult, ValueAxisKey valueAxisKey)
    {
        // For each modifiable object, every plot definition (the chart's own, or those from its
        // modifiers) is filtered for the value axis key, and a hit is packed with the object key
        // and plot definition key; the first in page, object and definition order wins.
        var result = projectResult.Document.Pages.SelectMany(x => x.Objects)
                                  .OfType<IModifiablePageObjectResult>()
                                  .SelectMany(x => FindPlotDefinitions(x).SelectMany(p => p.ValueAxisSettings.Where(v => v.Key == valueAxisKey).Select(v => new ValueAxisFindResult(x.PageObject.Key, p.Key, v))))
                                  .FirstOrDefault();
        return result;
    }

    private static IPlotDefinitionProvider? FindPlotDefinitionProvider(IModifiablePageObjectResult modifiablePageObjectResult,
                                                                       PlotDefinitionKey plotDefinitionKey)
    {
        var plotDefinitionProviders = FindPlotDefinitionProviders(modifiablePageObjectResult);
        // Null only if the provider sequence is null; otherwise the first provider whose
        // definition key matches.
        return plotDefinitionProviders?.FirstOrDefault(x => x.PlotDefinition.Key == plotDefinitionKey);
    }

    private static IEnumerable<IPlotDefinitionProvider>? FindPlotDefinitionProviders(IModifiablePageObjectResult
                                                                                         modifiablePageObjectResult)
    {
        // All flattened modifiers of the object that supply a plot definition, in flattened order.
        return modifiablePageObjectResult.Modifiers.Flatten().OfType<IPlotDefinitionProvider>();
    }

    private static IEnumerable<IPlotDefinition> FindPlotDefinitions(IModifiablePageObjectResult
                                                                modifiablePageObjectResult)
    {
        if (modifiablePageObjectResult is ChartObjectResult chartObjectResult)
        {
            // For a chart only its own plot definition is returned; plot definitions from the
            // chart's modifiers are not included here.
            return Enumerable.Repeat(chartObjectResult.Structure.PlotDefinition, 1);
        }

        var tablePlotDefinitionProviders = FindPlotDefinitionProviders(modifiablePageObjectResult);
        // The empty collection covers a null provider sequence.
        return tablePlotDefinitionProviders?.Select(x => x.PlotDefinition)?? [];
    }

    /// <inheritdoc />
    public IEnumerable<PlotVectorArrangePackage> FindVectorArrangeDataForPlot(ProjectResult projectResult,
                                                                              PlotDefinitionKey plotDefinitionKey)
    {
        // Reads a fixed depth: page render, page object child, its child, then that child's
        // children, which is the level where FindUnwindedRenderResult finds the table element;
        // only arrange results whose data is TableElement.ArrangeData are kept.
        var arrangeResults = projectResult.Document.Pages.SelectMany(x => x.RenderResult.ChildResults)
                                          .SelectMany(x => x.ChildResults)
                                          .SelectMany(x => x.ChildResults)
                                          .Select(x => x.ArrangeResult)
                                          .Where(x => x.Data is TableElement.ArrangeData);

        foreach (var arrangeResult in arrangeResults)
        {
            var arrangeData = arrangeResult.Data as TableElement.ArrangeData;
            if (arrangeData != null)
            {
                // An element that is not an IPlotContainingElement yields an empty plot list, so
                // no plot control is matched.
                var plotContainingElement = arrangeResult.Element as IPlotContainingElement;
                var plotControl =
                    (plotContainingElement?.Plots
                     ?? [])
                   .FirstOrDefault(x => x.Plot.PlotDefinitionKey == plotDefinitionKey);
                if (plotControl != null)
                {
                    // The plot control is the key into the table's per-control arrange data; a
                    // null result skips this table.
                    var plotControlArrangeData =
                        arrangeData.PlotData.GetPlotControlData<PlotControlArrangeData>(plotControl);
                    if (plotControlArrangeData != null)
                    {
                        // Yields lazily, and packages from every matching table are returned, not
                        // just the first table's.
                        foreach (var vectorArrangePackage in plotControlArrangeData.VectorPackages)
                        {
                            yield return vectorArrangePackage;
                        }
                    }
                }
            }
        }
    }
    
    /// <inheritdoc />
    public Dratanor.Oak.Core.DocumentModel.Project GetProject(ProjectResult projectResult)
    {
        // The source project model held by the result.
        return projectResult.Project;
    }

    /// <inheritdoc />
    public ResourceCollection GetResources(ProjectResult projectResult)
    {
        // Resources come from the source project, reached through GetProject.
        var resources = GetProject(projectResult).Resources;
        return resources;
    }
}
