/*
 * Lookup surface over a Project that finds page objects, pages, modifiers, filters, data services,
 * plot definitions, auxiliaries and value axes by key. It also finds the resource items that
 * agendas, modifiers and plot definitions depend on. Several lookups have overloads that start
 * from a page object instead of a project. The overloads declared nullable must be null-checked by
 * callers: FindFilter on a modifiable page object, FindDataDrivenPageObject, the page-object
 * FindPlotDefinition and FindValueAxis.
 */
using Dratanor.Oak.Core.Processes;
namespace Dratanor.Oak.Core.Behavior
{
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using Dratanor.Oak.Core.DocumentModel;
    using Dratanor.Data.DataServices;
    using Dratanor.Oak.Core.Filtering;
    using Dratanor.Oak.Core.Modification;
    using Dratanor.Oak.Core.Modification.Modifiers;
    using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
    using Dratanor.Oak.Core.Resources;
    using Dratanor.Oak.Core.Resources.ResourceItems;
    using Dratanor.Oak.Core.Chart;

    public interface IProjectInspection
    {
        IEnumerable<IResourceItem> FindAgendaResources(Project project, PageObjectKey pageObjectKey);

        IModifierAuxiliary FindAuxiliary(Project project, ModifierAuxiliaryKey key);

        IModifierAuxiliary FindAuxiliary(IPageObject pageObject, ModifierAuxiliaryKey key);

        IDataService FindDataService(Project project, DataServiceKey dataServiceKey);

        IFilter FindFilter(Project project, FilterKey filterKey);

        IFilter? FindFilter(IModifiablePageObject modifiablePageObject, FilterKey filterKey);

        IModifier FindModifier(Project project, ModifierKey modifierKey);

        IEnumerable<IModifier> FindModifiers(Project project, PageObjectKey pageObjectKey);

        IEnumerable<IResourceItem> FindModifierResources(Project project, PageObjectKey pageObjectKey);

        IEnumerable<IResourceItem> FindModifierResources(Project project, IModifiablePageObject modifiablePageObject);

        ModifierCollection FindModifierCollection(Project project, PageObjectKey pageObjectKey);

        IPageObject FindPageObject(Project project, PageObjectKey pageObjectKey);

        /// <summary>
        /// Typed variant constrained to IPageObject that returns T directly instead of the base
        /// interface.
        /// </summary>
        T FindPageObject<T>(Project project, PageObjectKey pageObjectKey)
            where T : IPageObject;

        IDataDrivenPageObject? FindDataDrivenPageObject(Project project, DataServiceKey dataServiceKey);

        IEnumerable<IPageObject> FindPageObjects(Project project);

        IEnumerable<T> FindPageObjects<T>(Project project)
            where T : IPageObject;

        /// <summary>
        /// A page can be found either from the key of a page object on it or from the page's own
        /// key.
        /// </summary>
        Page FindPage(Project project, PageObjectKey pageObjectKey);

        Page FindPage(Project project, PageKey pageKey);

        /// <summary>
        /// The project-wide lookup returns a PlotDefinitionFindResult, unlike the overload at 509,
        /// which takes a modifiable page object and returns a nullable IPlotDefinition.
        /// </summary>
        PlotDefinitionFindResult FindPlotDefinition(Project project, Modification.Modifiers.PlotDefinitionKey plotDefinitionKey);

        IPlotDefinition? FindPlotDefinition(IModifiablePageObject modifiablePageObject, Modification.Modifiers.PlotDefinitionKey plotDefinitionKey);

        IEnumerable<IPlotDefinition> FindPlotDefinitions(Project project, IPageObject pageObject);

        IEnumerable<IPlotDefinition> FindPlotDefinitions(Project project, TableObject tableObject);

        /// <summary>
        /// With only a project given, the plot definitions come back as find results rather than
        /// bare definitions.
        /// </summary>
        IEnumerable<PlotDefinitionFindResult> FindPlotDefinitions(Project project);

        IEnumerable<IPlotDefinition> FindPlotDefinitions(IModifiablePageObject modifiablePageObject);

        IEnumerable<IResourceItem> FindPlotDefinitionResources(Project project, PageObjectKey pageObjectKey);

        IEnumerable<IResourceItem> FindPlotDefinitionResources(Project project, ChartObject chartObject);

        ValueAxisSettings? FindValueAxis(Project project, ValueAxisKey valueAxisKey);
    }
}
