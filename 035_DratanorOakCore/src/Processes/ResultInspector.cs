/*
 * Answers queries about the pipeline's project results by handing each query, together with a
 * ProjectResult, to the IResultInspection it wraps. The Find and Get methods read
 * Pipeline.LastResult once, when they are called, and pass it on with no null check. The Observe
 * methods instead map the same lookup over the pipeline with Rx Select, so the lookup runs again
 * for every result the pipeline emits. The inspector keeps no state of its own beyond the two
 * injected objects.
 */
using Dratanor.Elements.Results;
using System;
using System.Collections.Generic;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using System.Reactive.Linq;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Data.DataServices;

namespace Dratanor.Oak.Core.Processes;

public sealed class ResultInspector(IProjectPipeline pipeline, IResultInspection inspection) : IResultInspector
{
    /// <summary>
    /// Does the actual searching; this class only decides which ProjectResult it searches.
    /// </summary>
    public IResultInspection Inspection { get; } = inspection;
    /// <summary>
    /// Used in two ways: as the holder of the last result, and as the observable source of new
    /// results.
    /// </summary>
    public IProjectPipeline Pipeline { get; } = pipeline;

    /// <summary>
    /// Maps each ProjectResult the pipeline emits through func. Every subscription to the returned
    /// observable runs func on its own, and nothing is cached between subscribers.
    /// </summary>
    IObservable<T> ObservableFor<T>(Func<ProjectResult, T> func) => Pipeline.Select(func);

    /// <summary>
    /// Looks only at the result that was last stored in the pipeline, so a later result does not
    /// change what an earlier call returned.
    /// </summary>
    public IModifierAuxiliary? FindAuxiliary(ModifierAuxiliaryKey modifierAuxiliaryKey)
        => Inspection.FindAuxiliary(Pipeline.LastResult!, modifierAuxiliaryKey);

    public IAuxiliaryShape? FindAuxiliaryShape(AuxiliaryShapeKey auxiliaryShapeKey) 
        => Inspection.FindAuxiliaryShape(Pipeline.LastResult!, auxiliaryShapeKey);

    public IDataService? FindDataService(DataServiceKey dataServiceKey) 
        => Inspection.FindDataService(Pipeline.LastResult!, dataServiceKey);

    public DataServiceResult? FindDataServiceResult(DataServiceKey dataServiceKey) 
        => Inspection.FindDataServiceResult(Pipeline.LastResult!, dataServiceKey);

    public IFilter? FindFilter(FilterKey filterKey) =>
        Inspection.FindFilter(Pipeline.LastResult!, filterKey);

    public ModifierCollection? FindModifierCollection(PageObjectKey pageObjectKey)
        => Inspection.FindModifierCollection(Pipeline.LastResult!, pageObjectKey);

    public IModifier? FindModifier(ModifierKey modifierKey)
        => Inspection.FindModifier(Pipeline.LastResult!, modifierKey);

    public ISyntaxPackageResult? FindPackage(PageObjectKey pageObjectKey)
        => Inspection.FindPackage(Pipeline.LastResult!, pageObjectKey);

    /// <summary>
    /// The same package lookup, keyed by plot definition instead of page object. The key type picks
    /// the overload at compile time.
    /// </summary>
    public ISyntaxPackageResult? FindPackage(PlotDefinitionKey plotDefinitionKey)
        => Inspection.FindPackage(Pipeline.LastResult!, plotDefinitionKey);

    public IPageObjectResult? FindPageObjectResult(PageObjectKey pageObjectKey)
        => Inspection.FindPageObjectResult(Pipeline.LastResult!, pageObjectKey);

    /// <summary>
    /// The class constraint lets the nullable return type be a plain null reference.
    /// </summary>
    public T? FindPageObjectResult<T>(PageObjectKey pageObjectKey) where T : class, IPageObjectResult
        => Inspection.FindPageObjectResult<T>(Pipeline.LastResult!, pageObjectKey);

    public IEnumerable<T> FindPageObjectResults<T>() where T : class, IPageObjectResult 
        => Inspection.FindPageObjectResults<T>(Pipeline.LastResult!); 

    public Page? FindPage(PageKey pageKey) 
        => Inspection.FindPage(Pipeline.LastResult!, pageKey);

    public Page? FindPage(PageObjectKey pageObjectKey) 
        => Inspection.FindPage(Pipeline.LastResult!, pageObjectKey);

    public PageResult? FindPageResult(PageKey pageKey) 
        => Inspection.FindPageResult(Pipeline.LastResult!, pageKey);

    public IEnumerable<PageResult> FindPageResults() 
        => Inspection.FindPageResults(Pipeline.LastResult!);

    /// <summary>
    /// Returns the plot definition together with its page object key. ObservePlotDefinition below
    /// keeps only the definition.
    /// </summary>
    public PlotDefinitionFindResult? FindPlotDefinition(PlotDefinitionKey plotDefinitionKey) 
        => Inspection.FindPlotDefinition(Pipeline.LastResult!, plotDefinitionKey);

    public IPlotReferencePageObjectResult? FindPlotReferencePageObjectResult(PlotDefinitionKey plotDefinitionKey) 
        => Inspection.FindPlotReferencePageObjectResult(Pipeline.LastResult!, plotDefinitionKey);

    public RenderResult? FindRenderResult(PageObjectKey pageObjectKey)
        => Inspection.FindRenderResult(Pipeline.LastResult!, pageObjectKey);

    public Dratanor.Oak.Core.DocumentModel.Tag? FindTag(TagKey tagKey) 
        => Inspection.FindTag(Pipeline.LastResult!, tagKey);

    /// <summary>
    /// TElement is only passed on to the inspection, which decides what unwinding means.
    /// </summary>
    public RenderResult? FindUnwindedRenderResult<TElement>(PageObjectKey pageObjectKey) where TElement : Dratanor.Elements.Element
        => Inspection.FindUnwindedRenderResult<TElement>(Pipeline.LastResult!, pageObjectKey);

    public ValueAxisFindResult? FindValueAxisSettings(ValueAxisKey valueAxisKey) 
        => Inspection.FindValueAxisSettings(Pipeline.LastResult!, valueAxisKey);

    public IEnumerable<PlotVectorArrangePackage> FindVectorArrangeDataForPlot(PlotDefinitionKey plotDefinitionKey) 
        => Inspection.FindVectorArrangeDataForPlot(Pipeline.LastResult!, plotDefinitionKey);

    /// <summary>
    /// Takes the project out of the last result. Unlike the Find methods, its return type is not
    /// nullable.
    /// </summary>
    public Project GetProject() 
        => Inspection.GetProject(Pipeline.LastResult!);

    /// <summary>
    /// Goes through the same project lookup on the last result, so it agrees with GetProject as
    /// long as no new result arrives between the two calls.
    /// </summary>
    public ResourceCollection GetResources() 
        => Inspection.GetProject(Pipeline.LastResult!).Resources;

    /// <summary>
    /// Each Observe method builds a new observable on every call. Select does not filter repeats,
    /// so an unchanged or null lookup is emitted again for each new result.
    /// </summary>
    public IObservable<IModifierAuxiliary?> ObserveAuxiliary(ModifierAuxiliaryKey modifierAuxiliaryKey) 
        => ObservableFor(x => Inspection.FindAuxiliary(x, modifierAuxiliaryKey));

    public IObservable<IDataService?> ObserveDataService(DataServiceKey dataServiceKey) 
        => ObservableFor(x => Inspection.FindDataService(x, dataServiceKey));

    public IObservable<IFilter?> ObserveFilter(FilterKey filterKey) 
        => ObservableFor(x => Inspection.FindFilter(x, filterKey));

    public IObservable<ModifierCollection?> ObserveModifierCollection(PageObjectKey pageObjectKey) =>
        ObservableFor(x => Inspection.FindModifierCollection(x, pageObjectKey));

    public IObservable<IModifier?> ObserveModifier(ModifierKey modifierKey) =>
        ObservableFor(x => Inspection.FindModifier(x, modifierKey));

    /// <summary>
    /// A typed modifier lookup that this class offers only in observed form.
    /// </summary>
    public IObservable<T?> ObserveModifier<T>(ModifierKey modifierKey) where T : class, IModifier =>
        ObservableFor(x => Inspection.FindModifier<T>(x, modifierKey));

    public IObservable<ISyntaxPackageResult?> ObservePackage(PageObjectKey pageObjectKey) =>
        ObservableFor(x => Inspection.FindPackage(x, pageObjectKey));

    public IObservable<IPageObjectResult?> ObservePageObjectResult(PageObjectKey pageObjectKey) =>
        ObservableFor(x => Inspection.FindPageObjectResult(x, pageObjectKey));

    public IObservable<T?> ObservePageObjectResult<T>(PageObjectKey pageObjectKey) where T : class, IPageObjectResult =>
        ObservableFor(x => Inspection.FindPageObjectResult<T>(x, pageObjectKey));

    public IObservable<Page?> ObservePage(PageKey pageKey) =>
        ObservableFor(x => Inspection.FindPage(x, pageKey));

    public IObservable<Page?> ObservePage(PageObjectKey pageObjectKey) 
        => ObservableFor(x => Inspection.FindPage(x, pageObjectKey));

    public IObservable<PageResult?> ObservePageResult(PageKey pageKey) =>
        ObservableFor(x => Inspection.FindPageResult(x, pageKey));

    /// <summary>
    /// Keeps the FunctionalList type the inspection returns, whereas FindPageResults above exposes
    /// it only as IEnumerable.
    /// </summary>
    public IObservable<FunctionalList<PageResult>> ObservePageResults() =>
        ObservableFor(x => Inspection.FindPageResults(x));

    /// <summary>
    /// Drops the page object key from the find result. The ?. makes the observable emit null when
    /// no plot definition is returned.
    /// </summary>
    public IObservable<IPlotDefinition?> ObservePlotDefinition(PlotDefinitionKey plotDefinitionKey) =>
        ObservableFor(x => Inspection.FindPlotDefinition(x, plotDefinitionKey)?.PlotDefinition);

    public IObservable<RenderResult?> ObserveRenderResult(PageObjectKey pageObjectKey) =>
        ObservableFor(x => Inspection.FindRenderResult(x, pageObjectKey));
}
