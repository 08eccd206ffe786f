/*
 * Answers read-only lookups over a Project and keeps no state. Pages come from
 * project.Document.Pages, objects from each page in order, modifiers from a flattened modifier
 * collection and resources from project.Resources. Most lookups build on FindPageObjects and the
 * plot definition overloads. They return lazy LINQ sequences that are walked again each time they
 * are enumerated. Lookups that need modifiers or plot definitions skip objects that are not
 * IModifiablePageObject, except objects that refer to a plot definition through
 * IPlotDefinitionReference.
 */
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.PlotRendering;
namespace Dratanor.Oak.Core.Behavior
{
    using System.Collections.Generic;
    using System.Linq;
    using Dratanor.Oak.Core.DocumentModel;
    using Dratanor.Data.DataServices;
    using Dratanor.Oak.Core.Agenda;
    using Dratanor.Oak.Core.Filtering;
    using Dratanor.Oak.Core.Modification;
    using Dratanor.Oak.Core.Modification.Modifiers;
    using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
    using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
    using Dratanor.Oak.Core.Resources;
    using Dratanor.Oak.Core.Resources.ResourceItems;
    using Dratanor.Oak.Core.Chart;

    /// <summary>
    /// Resolves keys against a project model, the way ResultInspection does against a processed
    /// result. Lookups take the first match in page order, then object order; a lookup that finds
    /// nothing gives null or an empty sequence.
    /// </summary>
    public sealed class ProjectInspection : IProjectInspection
    {
        /// <summary>
        /// The agenda master in force on the object's page: the last one a page up to it names, or
        /// the initial master.
        /// </summary>
        public IEnumerable<IResourceItem> FindAgendaResources(Project project, PageObjectKey pageObjectKey)
        {
            // Pages before any master section use the initial master.
            var masterKey = AgendaStructurResultGenerator.InitialAgendaMasterResourceKey;
            foreach (var page in project.Document.Pages)
            {
                // A page's own section is taken before its objects are checked, so the section
                // applies to that page. With pages A (none), B (M1) and C (none), an object on A
                // gets the initial master and an object on C gets M1.
                if (page.AgendaMasterSection.HasValue)
                {
                    masterKey = page.AgendaMasterSection.Value;
                }

                if (page.Objects.Any(x => x.Key == pageObjectKey))
                {
                    var master = project.Resources.FindItem<AgendaMasterResource>(masterKey);
                    // A master key that names no resource gives an empty sequence.
                    return master.HasValue ? new IResourceItem[] { master.Value } : Enumerable.Empty<IResourceItem>();
                }
            }

            // An object on no page gives an empty sequence.
            return Enumerable.Empty<IResourceItem>();
        }

        public IModifierAuxiliary FindAuxiliary(Project project, ModifierAuxiliaryKey key)
        {
            // Objects are tried in page order, and the first non-null auxiliary wins.
            return FindPageObjects(project).Select(x => FindAuxiliary(x, key)).FirstOrDefault(x => x != null);
        }

        public IModifierAuxiliary FindAuxiliary(IPageObject pageObject, ModifierAuxiliaryKey key)
        {
            // Auxiliaries are searched across the object's plot definitions in their order, a
            // chart's own definition first.
            return pageObject is IModifiablePageObject modifiablePageObject
                ? FindPlotDefinitions(modifiablePageObject).SelectMany(x => x.Auxiliaries).FirstOrDefault(x => x.Key == key)
                : null;
        }

        public IDataService FindDataService(Project project, DataServiceKey dataServiceKey)
        {
            return project.DataServices.FirstOrDefault(x => x.Key == dataServiceKey);
        }

        public IFilter FindFilter(Project project, FilterKey filterKey)
        {
            // Only modifiable objects can hold filters, so all other objects are skipped.
            return FindPageObjects<IModifiablePageObject>(project).Select(x => FindFilter(x, filterKey)).FirstOrDefault(x => x != null);
        }

        /// <summary>
        /// The object's modifiers are searched before its tags, include filters before exclude
        /// filters.
        /// </summary>
        public IFilter? FindFilter(IModifiablePageObject modifiablePageObject, FilterKey filterKey)
        {
            foreach (var modifier in modifiablePageObject.Modifiers.Flatten())
            {
                var filter = modifier.ModifierCore.Include.Concat(modifier.ModifierCore.Exclude).FirstOrDefault(x => x.FilterCore.Key == filterKey);
                if (filter != null) return filter;
            }

            foreach (var tag in modifiablePageObject.TagCollection.Tags)
            {
                var filter = tag.IncludedFilters.Concat(tag.ExcludedFilters).FirstOrDefault(x => x.FilterCore.Key == filterKey);
                if (filter != null) return filter;
            }

            // Null when neither the modifiers nor the tags hold the key.
            return null;
        }

        public IModifier FindModifier(Project project, ModifierKey modifierKey)
        {
            // Searches the flattened modifiers of every modifiable object in page and object
            // order; the first modifier with the key wins.
            return FindPageObjects<IModifiablePageObject>(project).SelectMany(x => x.Modifiers.Flatten()).FirstOrDefault(x => x.ModifierCore.Key == modifierKey);
        }

        public IEnumerable<IModifier> FindModifiers(Project project, PageObjectKey pageObjectKey)
        {
            // A missing or unmodifiable object makes FindModifierCollection return null, which
            // becomes an empty sequence.
            return FindModifierCollection(project, pageObjectKey)?.Flatten() ?? Enumerable.Empty<IModifier>();
        }

        public IEnumerable<IResourceItem> FindModifierResources(Project project, PageObjectKey pageObjectKey)
        {
            return FindPageObject(project, pageObjectKey) is IModifiablePageObject modifiablePageObject
                ? FindModifierResources(project, modifiablePageObject)
                : Enumerable.Empty<IResourceItem>();
        }

        public IEnumerable<IResourceItem> FindModifierResources(Project project, IModifiablePageObject modifiablePageObject)
        {
            // Only modifiers that are IResourceDependant add resource keys.
            return FindResources(project, modifiablePageObject.Modifiers.Flatten().OfType<IResourceDependant>());
        }

        public ModifierCollection FindModifierCollection(Project project, PageObjectKey pageObjectKey)
        {
            // Null when the object is missing or not modifiable, because the default of an
            // interface type is null.
            return FindPageObject<IModifiablePageObject>(project, pageObjectKey)?.Modifiers;
        }

        public IPageObject FindPageObject(Project project, PageObjectKey pageObjectKey)
        {
            return FindPageObjects(project).FirstOrDefault(x => x.Key == pageObjectKey);
        }

        /// <summary>
        /// Default when the object is missing or is not a T.
        /// </summary>
        public T FindPageObject<T>(Project project, PageObjectKey pageObjectKey)
            where T : IPageObject
        {
            // is T is false for null, so a missing object also falls through to default.
            return FindPageObject(project, pageObjectKey) is T pageObject ? pageObject : default;
        }

        public IDataDrivenPageObject? FindDataDrivenPageObject(Project project, DataServiceKey dataServiceKey)
        {
            // The first data-driven object whose DataSourceKey matches, or null.
            return FindPageObjects<IDataDrivenPageObject>(project).FirstOrDefault(x => x.DataSourceKey == dataServiceKey);
        }

        public IEnumerable<IPageObject> FindPageObjects(Project project)
        {
            // Lazy: pages and objects are read only when the sequence is enumerated.
            return project.Document.Pages.SelectMany(x => x.Objects);
        }

        public IEnumerable<T> FindPageObjects<T>(Project project)
            where T : IPageObject
        {
            return FindPageObjects(project).OfType<T>();
        }

        public Page FindPage(Project project, PageObjectKey pageObjectKey)
        {
            // Null when no page holds the object.
            return project.Document.Pages.FirstOrDefault(x => x.Objects.Any(o => o.Key == pageObjectKey));
        }

        public Page FindPage(Project project, PageKey pageKey)
        {
            return project.Document.Pages.FirstOrDefault(x => x.Key == pageKey);
        }

        public PlotDefinitionFindResult FindPlotDefinition(Project project, PlotDefinitionKey plotDefinitionKey)
        {
            // Default when no modifiable object has a definition with this key.
            return FindPlotDefinitions(project).FirstOrDefault(x => x.PlotDefinition.Key == plotDefinitionKey);
        }

        public IPlotDefinition? FindPlotDefinition(IModifiablePageObject modifiablePageObject, PlotDefinitionKey plotDefinitionKey)
        {
            return FindPlotDefinitions(modifiablePageObject).FirstOrDefault(x => x.Key == plotDefinitionKey);
        }

        /// <summary>
        /// A legend gives the plot definition it refers to; other objects give their own.
        /// </summary>
        public IEnumerable<IPlotDefinition> FindPlotDefinitions(Project project, IPageObject pageObject)
        {
            // The modifiable case is checked first, so an object that is both uses its own
            // definitions. A reference may yield several definitions if its key appears under more
            // than one object.
            return pageObject switch
            {
                IModifiablePageObject modifiablePageObject => FindPlotDefinitions(modifiablePageObject),
                IPlotDefinitionReference reference => FindPlotDefinitions(project).Where(x => x.PlotDefinition.Key == reference.PlotKey).Select(x => x.PlotDefinition),
                _ => Enumerable.Empty<IPlotDefinition>(),
            };
        }

        public IEnumerable<IPlotDefinition> FindPlotDefinitions(Project project, TableObject tableObject)
        {
            // Resolves to the one-argument overload, so a table object is searched like any other
            // modifiable object.
            return FindPlotDefinitions(tableObject);
        }

        public IEnumerable<PlotDefinitionFindResult> FindPlotDefinitions(Project project)
        {
            // Each definition is paired with the key of the object that holds it.
            return FindPageObjects<IModifiablePageObject>(project)
                .SelectMany(x => FindPlotDefinitions(x).Select(p => new PlotDefinitionFindResult(x.Key, p)));
        }

        /// <summary>
        /// A chart's own plot definition comes first, then those of the plot definition providers
        /// among the object's modifiers.
        /// </summary>
        public IEnumerable<IPlotDefinition> FindPlotDefinitions(IModifiablePageObject modifiablePageObject)
        {
            // Lazy, so the modifiers are read only when the result is enumerated.
            var providers = modifiablePageObject.Modifiers.Flatten().OfType<IPlotDefinitionProvider>().Select(x => x.PlotDefinition);
            return modifiablePageObject is ChartObject chartObject
                ? providers.Prepend(chartObject.Structure.PlotDefinition)
                : providers;
        }

        public IEnumerable<IResourceItem> FindPlotDefinitionResources(Project project, PageObjectKey pageObjectKey)
        {
            var pageObject = FindPageObject(project, pageObjectKey);
            // A missing object gives an empty sequence instead of a lookup on null.
            return pageObject == null
                ? Enumerable.Empty<IResourceItem>()
                : FindResources(project, FindPlotDefinitions(project, pageObject));
        }

        public IEnumerable<IResourceItem> FindPlotDefinitionResources(Project project, ChartObject chartObject)
        {
            return FindResources(project, FindPlotDefinitions(chartObject));
        }

        /// <summary>
        /// Keys that name no resource of the project are skipped, and a resource named twice comes
        /// once.
        /// </summary>
        private static IEnumerable<IResourceItem> FindResources(Project project, IEnumerable<IResourceDependant> dependants)
        {
            // Keys are made distinct before the lookup, so each resource is fetched once, however
            // many dependants name it.
            return dependants.SelectMany(x => x.GetResourceKeys())
                .Distinct()
                .Select(x => project.Resources.FindItem(x))
                .Where(x => x.HasValue)
                .Select(x => x.Value);
        }

        public ValueAxisSettings? FindValueAxis(Project project, ValueAxisKey valueAxisKey)
        {
            // Searches the value axes of every plot definition in the project, in the order
            // FindPlotDefinitions gives them; the first axis with the key wins.
            return FindPlotDefinitions(project).SelectMany(x => x.PlotDefinition.ValueAxisSettings).FirstOrDefault(x => x.Key == valueAxisKey);
        }
    }
}
