/*
 * Lookups over a ProjectResult, where every method takes the project result explicitly and finds
 * one part of it, mostly by key: auxiliaries, auxiliary shapes, data services, filters, modifiers,
 * syntax packages, page object results, pages, plot definitions, render results, tags, value axis
 * settings and vector arrange data. Because the project result is passed into each call, the
 * caller decides which result is queried. Generic overloads narrow what they find to a reference
 * type.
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

public interface IResultInspection
{
    IModifierAuxiliary FindAuxiliary(ProjectResult projectResult, ModifierAuxiliaryKey modifierAuxiliaryKey);
    IAuxiliaryShape FindAuxiliaryShape(ProjectResult projectResult, AuxiliaryShapeKey auxiliaryShapeKey);
    IDataService FindDataService(ProjectResult projectResult, DataServiceKey dataServiceKey);
    DataServiceResult FindDataServiceResult(ProjectResult projectResult, DataServiceKey dataServiceKey);
    IFilter FindFilter(ProjectResult projectResult, FilterKey filterKey);
    /// <summary>
    /// T must be a reference type; the lookup is scoped to one page object.
    /// </summary>
    T FindFirstDataOfType<T>(ProjectResult projectResult, PageObjectKey pageObjectKey) where T : class;
    ModifierCollection FindModifierCollection(ProjectResult projectResult, PageObjectKey pageObjectKey);
    IModifier FindModifier(ProjectResult projectResult, ModifierKey modifierKey);
    /// <summary>
    /// Typed overload of FindModifier; T must be a class that implements IModifier.
    /// </summary>
    T FindModifier<T>(ProjectResult projectResult, ModifierKey modifierKey) where T : class, IModifier;
    ISyntaxPackageResult FindPackage(ProjectResult projectResult, PageObjectKey pageObjectKey);
    /// <summary>
    /// Overload that finds a syntax package by plot definition key instead of page object key.
    /// </summary>
    ISyntaxPackageResult FindPackage(ProjectResult projectResult, PlotDefinitionKey plotDefinitionKey);
    IPageObjectResult FindPageObjectResult(ProjectResult projectResult, PageObjectKey pageObjectKey);
    /// <summary>
    /// Returns a sequence of every page object result of type T rather than a single keyed one.
    /// </summary>
    IEnumerable<T> FindPageObjectResults<T>(ProjectResult projectResult) where T: class, IPageObjectResult;
    T FindPageObjectResult<T>(ProjectResult projectResult, PageObjectKey pageObjectKey) where T : class, IPageObjectResult;
    Page FindPage(ProjectResult projectResult, PageKey pageKey);
    /// <summary>
    /// Overload that finds a page from a page object key instead of a page key.
    /// </summary>
    Page FindPage(ProjectResult projectResult, PageObjectKey pageObjectKey);
    PageResult FindPageResult(ProjectResult projectResult, PageKey pageKey);
    /// <summary>
    /// Returns a FunctionalList, whereas the inspector's parameterless form returns IEnumerable.
    /// </summary>
    FunctionalList<PageResult> FindPageResults(ProjectResult projectResult);
    PlotDefinitionFindResult FindPlotDefinition(ProjectResult projectResult, PlotDefinitionKey plotDefinitionKey);
    IPlotReferencePageObjectResult FindPlotReferencePageObjectResult(ProjectResult projectResult, PlotDefinitionKey plotDefinitionKey);
    RenderResult FindRenderResult(ProjectResult projectResult, PageObjectKey pageObjectKey);
    Tag FindTag(ProjectResult projectResult, TagKey tagKey);
    /// <summary>
    /// Render result lookup with an extra type parameter restricted to Element subtypes.
    /// </summary>
    RenderResult FindUnwindedRenderResult<TElement>(ProjectResult projectResult, PageObjectKey pageObjectKey) where TElement : Element;
    ValueAxisFindResult FindValueAxisSettings(ProjectResult projectResult, ValueAxisKey valueAxisKey);
    IEnumerable<PlotVectorArrangePackage> FindVectorArrangeDataForPlot(ProjectResult projectResult, PlotDefinitionKey plotDefinitionKey);
    Project GetProject(ProjectResult projectResult);
    ResourceCollection GetResources(ProjectResult projectResult);
}
