using System;
using System.Collections.Immutable;
using Dratanor.Data.DataServices;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Behavior
{
    /// <summary>
    /// Base class for a process that visits all objects in a <see cref="Project"/>. It allows changes to be
    /// made, and it returns a new changed <see cref="Project"/> that contains all changes.
    /// </summary>
    /// <remarks>
    /// IMPORTANT: If this process has no changes at all, then the same <see cref="Project"/> that is given as input
    /// shall be returned. I.e, no changes are made to the project information.
    /// </remarks>
    public abstract class ProjectVisitorProcess : IProcess<Project, Project>
    {
        /// <summary>
        /// Replaces only the slots whose visited filter is a different instance. When no filter
        /// changes, the same list instance is returned, which callers detect with ReferenceEquals.
        /// </summary>
        private FunctionalList<IFilter> VisitFilterCollection(FunctionalList<IFilter> filters)
        {
            for (var i = 0; i < filters.Length; i++)
            {
                var oldFilter = filters[i];
                var newFilter = VisitFilter(oldFilter);
                if (!ReferenceEquals(oldFilter, newFilter))
                {
                    filters = filters.SetItem(i, newFilter);
                }
            }

            return filters;
        }

        private Project VisitProjectDataServices(Project project)
        {
            var dataServices = project.DataServices;
            var changed = false;
            // Iterates the original collection while replacing in the copy, so a replacement never
            // disturbs the enumeration.
            foreach (var dataService in project.DataServices)
            {
                var newDataService = VisitDataService(dataService);
                if (!ReferenceEquals(dataService, newDataService))
                {
                    changed = true;
                    // Replace matches by value, so two equal data services in the list would both
                    // be matched against the first occurrence.
                    dataServices = dataServices.Replace(dataService, newDataService);
                }
            }

            if (changed)
            {
                project = project.WithDataServices(dataServices);
            }

            return project;
        }

        /// <summary>
        /// A tag is rebuilt only if its included or excluded filters changed; when nothing changed,
        /// the original collection instance is returned so that reference checks further up stay
        /// false.
        /// </summary>
        private TagCollection VisitTagCollection(TagCollection tagCollection)
        {
            var changed = false;
            var tags = tagCollection.Tags;
            foreach (Tag tag in tagCollection.Tags)
            {
                var newTag = tag;
                var includedFilters = VisitFilterCollection(tag.IncludedFilters);
                if (!ReferenceEquals(includedFilters, tag.IncludedFilters))
                {
                    changed = true;
                    newTag = newTag.WithIncludedFilters(includedFilters);
                }

                var excludedFilters = VisitFilterCollection(tag.ExcludedFilters);
                if (!ReferenceEquals(excludedFilters, tag.ExcludedFilters))
                {
                    changed = true;
                    newTag = newTag.WithExcludedFilters(excludedFilters);
                }

                if (!ReferenceEquals(newTag, tag))
                {
                    tags = tags.Replace(tag, newTag);
                }
            }

            if (changed)
            {
                return tagCollection.WithTags(tags);
            }

            return tagCollection;
        }

        /// <inheritdoc cref="IProcess{TIn,TOut}.Resolve"/>
        public Project Resolve(Project project)
        {
            return VisitProject(project);
        }

        /// <summary>
        /// Visits an <see cref="IModifierAuxiliary"/>. You may feel free to override this method in derived classes for
        /// advanced usage. This implementation simply returns the <paramref name="auxiliary"/> that is given as input,
        /// basically performing no transformation.
        /// </summary>
        /// <remarks>Use this method to transform e.g. <see cref="IModifierAuxiliary"/>s to ensure unique identifiers</remarks>
        protected virtual IModifierAuxiliary VisitAuxiliary(IModifierAuxiliary auxiliary)
        {
            return auxiliary;
        }

        /// <summary>
        /// Visits an <see cref="IDataService"/>. You may feel free to override this method in derived classes for
        /// advanced usage. This implementation simply returns the <paramref name="dataService"/> that is given as input,
        /// basically performing no transformation.
        /// </summary>
        /// <remarks>Use this method to transform e.g. <see cref="IDataConfiguration"/>s to resolved tags</remarks>
        protected virtual IDataService VisitDataService(IDataService dataService)
        {
            return dataService;
        }

        /// <summary>
        /// Visits a <see cref="Document"/>. You may feel free to override this method in derived classes for advanced usage.
        /// As particular example, you might find it useful to override <see cref="VisitPage"/> to get page-by-page access.
        /// </summary>
        protected virtual Document VisitDocument(Document document)
        {
            // Same pattern as the other visitors: gather replacements into a copy and only build a
            // new document when at least one page came back as a different instance.
            var pages = document.Pages;
            var changed = false;
            foreach (var page in document.Pages)
            {
                var newPage = VisitPage(page);
                if (!ReferenceEquals(newPage, page))
                {
                    changed = true;
                    pages = pages.Replace(page, newPage);
                }
            }

            if (changed)
            {
                document = document.WithPages(pages);
            }

            return document;
        }

        /// <summary>
        /// Visits a <see cref="IFilter"/>. You may feel free to override this method in derived classes for
        /// advanced usage. This implementation simply returns the <paramref name="filter"/> that is given as input,
        /// basically performing no transformation.
        /// </summary>
        /// <remarks>Use this method to transform e.g. <see cref="Tag"/>s to resolved tags</remarks>
        protected virtual IFilter VisitFilter(IFilter filter)
        {
            return filter;
        }

        /// <summary>
        /// Visits a <see cref="ModifierCore"/>. You may feel free to override this method in derived classes for
        /// advanced usage. I.e, when you specifically need to target <see cref="ModifierCore"/>s.
        /// </summary>
        /// <remarks>Use this method to transform e.g. <see cref="Filter"/>s to resolved filters</remarks>
        protected virtual ModifierCore VisitModifierCore(ModifierCore modifierCore)
        {
            // The include and exclude arrays are converted to lists once before the visit.
            // Comparing by reference here relies on VisitFilterCollection returning the very list
            // it got, so the result is compared with that same converted list.
            var includeFilters = modifierCore.Include.ToFunctionalList();
            var newIncludeFilters = VisitFilterCollection(includeFilters);
            if (!ReferenceEquals(newIncludeFilters, includeFilters))
            {
                modifierCore = modifierCore.WithInclude(newIncludeFilters.ToEnumerable().ToImmutableArray());
            }

            var excludeFilters = modifierCore.Exclude.ToFunctionalList();
            var newExcludeFilters = VisitFilterCollection(excludeFilters);
            if (!ReferenceEquals(newExcludeFilters, excludeFilters))
            {
                modifierCore = modifierCore.WithExclude(newExcludeFilters.ToEnumerable().ToImmutableArray());
            }

            return modifierCore;
        }

        /// <summary>
        /// Visits an <see cref="IModifier"/>. You may feel free to override this method in derived classes for
        /// advanced usage. This implementation handles visits child <see cref="IModifier"/>s if the given <paramref name="modifier"/>
        /// is a <see cref="ModifierGroup"/>
        /// </summary>
        /// <remarks>Use this method to transform e.g. <see cref="IModifier"/>s to ensure unique identifiers</remarks>
        protected virtual IModifier VisitModifier(IModifier modifier)
        {
            // The core is visited first, then any plot definition, then group children. Each step
            // works on the modifier returned by the one before, so the changes add up.
            var newCore = VisitModifierCore(modifier.ModifierCore);
            if (!ReferenceEquals(newCore, modifier.ModifierCore))
            {
                modifier = modifier.WithCore(newCore);
            }

            if (modifier is IPlotDefinitionProvider plotDefinitionProvider)
            {
                var newPlotDefinition = VisitPlotDefinition(plotDefinitionProvider.PlotDefinition);
                if (!ReferenceEquals(newPlotDefinition, plotDefinitionProvider.PlotDefinition))
                {
                    // Replaces the whole modifier with the provider's copy, which is built from
                    // the provider reference taken before this step, not from the modifier just
                    // rebuilt around the new core.
                    modifier = plotDefinitionProvider.WithPlotDefinition(newPlotDefinition);
                }
            }

            if (modifier is ModifierGroup modifierGroup)
            {
                var modifiers = modifierGroup.Modifiers;
                var changed = false;
                foreach (var oldModifier in modifierGroup.Modifiers)
                {
                    // Recurses into nested groups, so modifiers at any depth are visited.
                    var newModifier = VisitModifier(oldModifier);
                    if (!ReferenceEquals(newModifier, oldModifier))
                    {
                        changed = true;
                        modifiers = modifiers.Replace(oldModifier, newModifier);
                    }
                }

                if (changed)
                {
                    modifier = modifierGroup.WithModifiers(modifiers);
                }
            }

            return modifier;
        }

        /// <summary>
        /// Visits an <see cref="IModifiablePageObject"/> and any <see cref="IPageObject"/>. You may feel free to
        /// override this method in derived classes for advanced usage.
        /// </summary>
        protected virtual IPageObject VisitPageObject(IPageObject pageObject)
        {
            // Null page objects are rejected rather than skipped.
            if (pageObject == null)
            {
                throw new ArgumentNullException(nameof(pageObject));
            }

            if (pageObject is IModifiablePageObject modifiablePageObject)
            {
                var modifiers = modifiablePageObject.Modifiers.GetFirstLevel();
                var changed = false;
                foreach (var sourceModifier in modifiablePageObject.Modifiers.GetFirstLevel())
                {
                    var newModifier = VisitModifier(sourceModifier);
                    if (!ReferenceEquals(newModifier, sourceModifier))
                    {
                        changed = true;
                        modifiers = modifiers.Replace(sourceModifier, newModifier);
                    }
                }

                if (changed)
                {
                    var modifierCollection = new ModifierCollection(modifiers);
                    modifiablePageObject = modifiablePageObject.WithModifiers(modifierCollection);
                    pageObject = modifiablePageObject;
                }

                // The tags are read from modifiablePageObject, which already carries any new
                // modifiers, so both changes end up in the result.
                var tagCollection = VisitTagCollection(modifiablePageObject.TagCollection);
                if (!ReferenceEquals(tagCollection, modifiablePageObject.TagCollection))
                {
                    pageObject = modifiablePageObject.WithTagCollection(tagCollection);

                }
            }

            // A chart object's own plot definition is visited in addition to the plot definitions
            // held by its modifiers.
            if (pageObject is ChartObject chartObject)
            {
                var originalPlotDefinition = chartObject.Structure.PlotDefinition;
                var visited = VisitPlotDefinition(originalPlotDefinition);
                if (!ReferenceEquals(visited, originalPlotDefinition))
                {
                    pageObject = chartObject.WithStructure(chartObject.Structure.WithPlotDefinition(visited));
                }
            }

            return pageObject;
        }

        /// <summary>
        /// Visits a <see cref="Page"/>. You may feel free to override this method in derived classes for
        /// advanced usage. As particular example, you might find it useful to override
        /// <see cref="VisitPageObject"/> to get object-by-object access. This implementation visits all of the
        /// <paramref name="page"/>s page objects.
        /// </summary>
        protected virtual Page VisitPage(Page page)
        {
            if (page == null)
            {
                throw new ArgumentNullException(nameof(page));
            }

            var objects = page.Objects;
            var changed = false;
            foreach (var pageObject in page.Objects)
            {
                var newPageObject = VisitPageObject(pageObject);
                if (!ReferenceEquals(newPageObject, pageObject))
                {
                    changed = true;
                    objects = objects.Replace(pageObject, newPageObject);
                }
            }

            if (changed)
            {
                page = page.WithObjects(objects);
            }

            return page;
        }

        /// <summary>
        /// Visits an <see cref="IPlotDefinition"/>. You may feel free to override this method in derived classes for
        /// advanced usage. As particular example, you might find it useful to override
        /// <see cref="VisitValueAxis"/> to get value axis by value axis access. This implementation
        /// visits all <see cref="ValueAxisSettings"/>s and auxiliaries of the <paramref name="plotDefinition"/>
        /// </summary>
        protected virtual IPlotDefinition VisitPlotDefinition(IPlotDefinition plotDefinition)
        {
            var valueAxisSettings = plotDefinition.ValueAxisSettings;
            var changed = false;

            foreach (var originalValueAxisSettings in plotDefinition.ValueAxisSettings)
            {
                var newValueAxisSettings = VisitValueAxis(originalValueAxisSettings);
                // Value axes and auxiliaries are compared by data equality, not by reference as
                // elsewhere, so an override that returns an equal copy does not count as a change.
                if (!newValueAxisSettings.IsDataEqual(originalValueAxisSettings))
                {
                    changed = true;
                    valueAxisSettings = valueAxisSettings.Replace(originalValueAxisSettings, newValueAxisSettings);
                }
            }

            if (changed)
            {
                plotDefinition = plotDefinition.WithValueAxisSettings(valueAxisSettings);
            }

            var auxiliaries = plotDefinition.Auxiliaries;
            changed = false;

            foreach (var originalAuxliary in plotDefinition.Auxiliaries)
            {
                var newAuxiliary = VisitAuxiliary(originalAuxliary);
                if (!newAuxiliary.IsDataEqual(originalAuxliary))
                {
                    changed = true;
                    auxiliaries = auxiliaries.Replace(originalAuxliary, newAuxiliary);
                }
            }

            if (changed)
            {
                plotDefinition = plotDefinition.WithAuxiliaries(auxiliaries);
            }

            return plotDefinition;
        }

        /// <summary>
        /// Visits a <see cref="Project"/>. You may feel free to override this method in derived classes
        /// for advanced usage. This implementation visits the <see cref="Project.Document"/>.
        /// </summary>
        protected virtual Project VisitProject(Project project)
        {
            // The document is always set again even when it is unchanged. Whether the project
            // instance survives then depends on WithDocument, which bears on the rule in the class
            // remarks that an unchanged project is returned as is.
            if (project == null)
            {
                throw new ArgumentNullException(nameof(project));
            }

            var document = VisitDocument(project.Document);
            project = project.WithDocument(document);

            // Data services are visited after the document, on the project that already holds the
            // visited document.
            project = VisitProjectDataServices(project);

            return project;
        }

        /// <summary>
        /// Visits a <see cref="ValueAxisSettings"/>. You may feel free to override this method in derived classes for
        /// advanced usage. This implementation simply returns the <paramref name="valueAxisSettings"/> that is given as
        /// input, basically performing no transformation.
        /// </summary>
        protected virtual ValueAxisSettings VisitValueAxis(ValueAxisSettings valueAxisSettings)
        {
            return valueAxisSettings;
        }
    }
}
