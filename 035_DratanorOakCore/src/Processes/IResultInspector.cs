/*
 * Lookup and observation counterpart of IResultInspection. Its Find methods share names with that
 * interface but take no ProjectResult, so the caller does not choose which result they read.
 * Observe methods return IObservable sequences for many of the same keys. It also exposes the
 * inspection object and the project pipeline directly.
 */
using System.Collections.Generic;
using Dratanor.Data.DataServices;
using Dratanor.Elements;
using Dratanor.Elements.Results;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Processes;

public interface IResultInspector
{
    /// <summary>
    /// The result-taking lookup contract, for callers that need to query a ProjectResult of their
    /// own.
    /// </summary>
    IResultInspection Inspection { get; }
    /// <summary>
    /// The project pipeline, which is both a Project source and an observable ProjectResult target.
    /// </summary>
    IProjectPipeline Pipeline { get; }
    IModifierAuxiliary FindAuxiliary(ModifierAuxiliaryKey modifierAuxiliaryKey);
    IAuxiliaryShape FindAuxiliaryShape(AuxiliaryShapeKey auxiliaryShapeKey);
    IDataService FindDataService(DataServiceKey dataServiceKey);
    DataServiceResult FindDataServiceResult(DataServiceKey dataServiceKey);
    IFilter FindFilter(FilterKey filterKey);
    ModifierCollection FindModifierCollection(PageObjectKey pageObjectKey);
    IModifier FindModifier(ModifierKey modifierKey);
    ISyntaxPackageResult FindPackage(PageObjectKey pageObjectKey);
    ISyntaxPackageResult FindPackage(PlotDefinitionKey plotDefinitionKey);
    IPageObjectResult FindPageObjectResult(PageObjectKey pageObjectKey);
    IEnumerable<T> FindPageObjectResults<T>() where T : class, IPageObjectResult;
    T FindPageObjectResult<T>(PageObjectKey pageObjectKey) where T : class, IPageObjectResult;
    Page FindPage(PageKey pageKey);
    Page FindPage(PageObjectKey key);
    PageResult FindPageResult(PageKey pageKey);
    /// <summary>
    /// Returns IEnumerable here, while ObservePageResults yields FunctionalList values.
    /// </summary>
    IEnumerable<PageResult> FindPageResults();
    PlotDefinitionFindResult FindPlotDefinition(PlotDefinitionKey plotDefinitionKey);
    IPlotReferencePageObjectResult FindPlotReferencePageObjectResult(PlotDefinitionKey plotDefinitionKey);
    RenderResult FindRenderResult(PageObjectKey pageObjectKey);
    Tag FindTag(TagKey tagKey);
    RenderResult FindUnwindedRenderResult<TElement>(PageObjectKey pageObjectKey) where TElement : Element;
    ValueAxisFindResult FindValueAxisSettings(ValueAxisKey valueAxisKey);
    IEnumerable<PlotVectorArrangePackage> FindVectorArrangeDataForPlot(PlotDefinitionKey plotDefinitionKey);
    Project GetProject();
    ResourceCollection GetResources();
    /// <summary>
    /// Observe methods cover only part of the Find methods; there is no observable form for tags,
    /// auxiliary shapes, data service results or value axis settings.
    /// </summary>
    IObservable<IModifierAuxiliary> ObserveAuxiliary(ModifierAuxiliaryKey modifierAuxiliaryKey);
    IObservable<IDataService> ObserveDataService(DataServiceKey dataServiceKey);
    IObservable<IFilter> ObserveFilter(FilterKey filterKey);
    IObservable<ModifierCollection> ObserveModifierCollection(PageObjectKey pageObjectKey);
    IObservable<IModifier> ObserveModifier(ModifierKey modifierKey);
    /// <summary>
    /// Typed overload; T must be a class that implements IModifier.
    /// </summary>
    IObservable<T> ObserveModifier<T>(ModifierKey modifierKey) where T : class, IModifier;
    /// <summary>
    /// Only the page object key form of the package lookup has an observable version.
    /// </summary>
    IObservable<ISyntaxPackageResult> ObservePackage(PageObjectKey pageObjectKey);
    IObservable<Page> ObservePage(PageKey pageKey);
    IObservable<Page> ObservePage(PageObjectKey pageObjectKey);
    IObservable<IPageObjectResult> ObservePageObjectResult(PageObjectKey pageObjectKey);
    IObservable<T> ObservePageObjectResult<T>(PageObjectKey pageObjectKey) where T : class, IPageObjectResult;
    IObservable<PageResult> ObservePageResult(PageKey pageKey);
    IObservable<FunctionalList<PageResult>> ObservePageResults();
    /// <summary>
    /// Emits IPlotDefinition values, whereas FindPlotDefinition returns a PlotDefinitionFindResult.
    /// </summary>
    IObservable<IPlotDefinition> ObservePlotDefinition(PlotDefinitionKey plotDefinitionKey);
    IObservable<RenderResult> ObserveRenderResult(PageObjectKey pageObjectKey);
}
