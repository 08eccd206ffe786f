/*
 * Walks every page object of a project and gives a fresh key to each filter, modifier, modifier
 * auxiliary, page object, plot definition or tag whose key was already met earlier in the walk.
 * Each Check overload looks its key up in a per-kind set, replaces it if taken, then records the
 * resulting key, so the first holder keeps it and later holders are renamed. Nested content is
 * checked by the overloads calling each other. Changed parts are rebuilt with With methods up to
 * the page and project. The sets are never cleared, so an instance suits one Resolve call.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Processes;
using ChartObject = Dratanor.Oak.Core.DocumentModel.ChartObject;

namespace Dratanor.Oak.Core.Behavior.Processes
{
    /// <summary>
    /// IMPORTANT: This process can only be used from within a process that actually changes the project, because it will
    /// always return new project data even though no changes has taken place. The actual change might be single line in a special
    /// page object used by the process. Example on usage:
    /// <code language="c#">
    /// // Our process takes a project as input, imports data and returns a new project containing the imported data
    /// public class ImportProcess : IProcess&lt;Project,Project&gt;
    /// {
    ///     public Project Resolve(Project project)
    ///     {
    ///         // We import the data
    ///         var importResults = Import(project);
    ///     
    ///         // Here we replace the relevant page object with our new page object containing the imported data
    ///         Project modifiedProject = project.WithDocument(project.Document.WithPages(project.Document.Pages
    ///             .Replace(project.Document.DataPage, project.Document.DataPage.WithObjects(project.Document.DataPage.Objects
    ///             .Replace(project.Document.DataPage.DrawingObject1, project.Document.DataPage.DrawingObject1.WithStructure(new ImportedDataStructure(importResults))))));
    /// 
    ///         // We know for a fact that we have introduced possible identical keys, because importResults contains so many page objects
    ///         // Therefore, instead of returning modifiedProject, we return a newly checked project.
    ///         return new EnsureKeyUniquenessProcess(_pageObjectKeyGenerator).Resolve(modifiedProject);
    ///     }
    /// }
    /// </code>
    /// </summary>
    public sealed class EnsureKeyUniquenessProcess : IProcess<Project, Project>
    {
        /// <summary>
        /// Supplies new keys for duplicate page objects only; every other kind gets its replacement
        /// from its own CreateUnique.
        /// </summary>
        private readonly IUniqueKeyGenerator<PageObjectKey> _pageObjectKeyGenerator;

        /// <summary>
        /// Keys already taken in the current walk, one set per kind. Filter keys are shared between
        /// modifier include and exclude lists and tag filter lists, so a filter key used in both
        /// places is renamed wherever it is met second.
        /// </summary>
        private readonly HashSet<FilterKey> _filterKeys = new HashSet<FilterKey>();
        private readonly HashSet<ModifierAuxiliaryKey> _modifierAuxiliaryKeys = new HashSet<ModifierAuxiliaryKey>();
        private readonly HashSet<ModifierKey> _modifierKeys = new HashSet<ModifierKey>();
        private readonly HashSet<PageObjectKey> _pageObjectKeys = new HashSet<PageObjectKey>();
        private readonly HashSet<PlotDefinitionKey> _plotDefinitionKeys = new HashSet<PlotDefinitionKey>();
        private readonly HashSet<TagKey> _tagKeys = new HashSet<TagKey>();


        public EnsureKeyUniquenessProcess(IUniqueKeyGenerator<PageObjectKey> pageObjectKeyGenerator)
        {
            _pageObjectKeyGenerator = pageObjectKeyGenerator ?? throw new ArgumentNullException(nameof(pageObjectKeyGenerator));
        }

        /// <summary>
        /// Example: three filters all keyed A are met in turn. The first adds A and keeps it, while
        /// the second and third find A taken and each get a fresh key, which is then recorded too.
        /// </summary>
        private IFilter Check(IFilter filter)
        {
            if (_filterKeys.Contains(filter.FilterCore.Key))
            {
                filter = filter.WithCore(filter
                    .FilterCore
                    .WithKey(FilterKey.CreateUnique()));
            }

            _filterKeys.Add(filter.FilterCore.Key);

            return filter;
        }

        /// <summary>
        /// Checks the modifier's own key, then its include and exclude filters, then any plot
        /// definition it carries, then, for a group, each child in turn by recursion. This order
        /// decides which duplicate keeps its key.
        /// </summary>
        private IModifier Check(IModifier modifier)
        {
            if (_modifierKeys.Contains(modifier.ModifierCore.Key))
            {
                modifier = modifier.WithCore(modifier
                    .ModifierCore
                    .WithKey(ModifierKey.CreateUnique()));
            }

            _modifierKeys.Add(modifier.ModifierCore.Key);

            // IsUnique reports false only when some filter was renamed, and its out list then
            // holds the replacements in their original positions.
            if (!IsUnique(modifier.ModifierCore.Include.ToFunctionalList(), out var newInclude))
            {
                modifier = modifier
                    .WithCore(modifier.ModifierCore
                        .WithInclude(newInclude.ToEnumerable().ToImmutableArray()));
            }

            if (!IsUnique(modifier.ModifierCore.Exclude.ToFunctionalList(), out var newExclude))
            {
                modifier = modifier
                    .WithCore(modifier.ModifierCore
                        .WithExclude(newExclude.ToEnumerable().ToImmutableArray()));
            }

            // The plot definition shares its key set with those of chart objects, so whichever
            // holder of a definition key is visited first keeps it and a later one is renamed.
            if (modifier is IPlotDefinitionProvider plotDefinitionProvider)
            {
                var unchecked_ = plotDefinitionProvider.PlotDefinition;
                var visited = Check(unchecked_);
                if (!visited.IsDataEqual(unchecked_))
                {
                    modifier = plotDefinitionProvider.WithPlotDefinition(visited);
                }
            }

            if (modifier is ModifierGroup modifierGroup)
            {
                var modifiers = modifierGroup.Modifiers.ToArray();
                for (int i = 0; i < modifierGroup.Modifiers.Length; i++)
                {
                    var originalModifier = modifierGroup.Modifiers[i];
                    var visited = Check(originalModifier);
                    if (!visited.IsDataEqual(originalModifier))
                    {
                        modifiers[i] = visited;
                    }
                }

                // The group is rebuilt whether or not a child changed; callers compare with
                // IsDataEqual, so an unchanged rebuild does not count as a change.
                modifier = modifierGroup.WithModifiers(modifiers.ToImmutableArray());
            }

            return modifier;
        }

        private IModifierAuxiliary Check(IModifierAuxiliary auxiliary)
        {
            if (_modifierAuxiliaryKeys.Contains(auxiliary.Key))
            {
                auxiliary = auxiliary.WithKey(ModifierAuxiliaryKey.CreateUnique());
            }

            _modifierAuxiliaryKeys.Add(auxiliary.Key);

            // There are currently no Auxiliaries that have tag filters etc
            return auxiliary;
        }

        /// <summary>
        /// Page object keys come from the injected generator. A modifiable object then has its
        /// first-level modifiers and its tags checked, and a chart object has its plot definition
        /// checked.
        /// </summary>
        private IPageObject Check(IPageObject pageObject)
        {
            if (_pageObjectKeys.Contains(pageObject.Key))
            {
                pageObject = pageObject.WithKey(_pageObjectKeyGenerator.GetNext());
            }

            _pageObjectKeys.Add(pageObject.Key);

            if (pageObject is IModifiablePageObject modifiablePageObject)
            {
                // Only first-level modifiers are taken here; members of groups are reached through
                // the recursion in the modifier check.
                var modifiers = modifiablePageObject
                    .Modifiers
                    .GetFirstLevel()
                    .ToArray();

                for (var i = 0; i < modifiers.Length; i++)
                {
                    var originalModifier = modifiers[i];
                    var visited = Check(originalModifier);
                    if (!visited.IsDataEqual(originalModifier))
                    {
                        modifiers[i] = visited;
                    }
                }

                // Rebuilt unconditionally, unlike the tags below, which are replaced only when a
                // tag changed.
                modifiablePageObject = modifiablePageObject
                    .WithModifiers(modifiablePageObject.Modifiers
                        .WithModifiers(modifiers.ToImmutableArray()));

                var tags = modifiablePageObject.TagCollection.Tags.ToArray();
                bool changed = false;
                for (int i = 0; i < tags.Length; i++)
                {
                    var originalTag = tags[i];
                    var visited = Check(originalTag);
                    if (!visited.IsDataEqual(originalTag))
                    {
                        tags[i] = visited;
                        changed = true;
                    }
                }

                if (changed)
                {
                    modifiablePageObject = modifiablePageObject
                        .WithTagCollection(
                            modifiablePageObject.TagCollection.
                                WithTags(tags.ToImmutableArray()));
                }

                pageObject = modifiablePageObject;
            }

            // Tested on pageObject after it was reassigned above, so a chart that is also
            // modifiable keeps its modifier and tag changes when its structure is replaced.
            if (pageObject is ChartObject chartObject)
            {
                var unchecked_ = chartObject.Structure.PlotDefinition;
                var checked_ = Check(unchecked_);
                if (!checked_.IsDataEqual(chartObject.Structure.PlotDefinition))
                {
                    pageObject = chartObject
                        .WithStructure(chartObject
                            .Structure
                            .WithPlotDefinition(checked_));
                }
            }

            return pageObject;
        }

        /// <summary>
        /// Renames a taken plot definition key, then checks each auxiliary, replacing the list only
        /// when one was renamed.
        /// </summary>
        private IPlotDefinition Check(IPlotDefinition plotDefinition)
        {
            if (_plotDefinitionKeys.Contains(plotDefinition.Key))
            {
                plotDefinition = plotDefinition.WithKey(PlotDefinitionKey.CreateUnique());
            }

            _plotDefinitionKeys.Add(plotDefinition.Key);

            var auxiliaries = plotDefinition.Auxiliaries.ToArray();
            var changed = false;
            for (int i = 0; i < auxiliaries.Length; i++)
            {
                var originalAuxiliary = auxiliaries[i];
                var checkResult = Check(originalAuxiliary);
                if (!checkResult.IsDataEqual(originalAuxiliary))
                {
                    auxiliaries[i] = checkResult;
                    changed = true;
                }
            }

            if (changed)
            {
                plotDefinition = plotDefinition.WithAuxiliaries(auxiliaries.ToImmutableArray());
            }

            // No need to check the value axis settings, since the set continuous values themselves
            // cannot be changed from within Designer.

            return plotDefinition;
        }

        /// <summary>
        /// Checks the tag key, then its included and excluded filters, through the same filter set
        /// that modifier filters use.
        /// </summary>
        private Tag Check(Tag tag)
        {
            if (_tagKeys.Contains(tag.TagKey))
            {
                tag = tag.WithKey(TagKey.CreateUnique());
            }

            _tagKeys.Add(tag.TagKey);

            if (!IsUnique(tag.IncludedFilters, out var includeResult))
            {
                tag = tag.WithIncludedFilters(includeResult);
            }

            if (!IsUnique(tag.ExcludedFilters, out var excludeResult))
            {
                tag = tag.WithExcludedFilters(excludeResult);
            }

            return tag;
        }

        /// <summary>
        /// Example: for filters [A, B, A] with neither key seen yet, A and B are recorded
        /// unchanged, the third gets a fresh key in the copy, and the method returns false with
        /// that copy. With no renames it returns true and hands back the same list. Every key is
        /// recorded either way.
        /// </summary>
        private bool IsUnique(FunctionalList<IFilter> filters, out FunctionalList<IFilter> changedFilters)
        {
            IFilter[] copy = filters.ToEnumerable().ToArray();
            bool changed = false;
            for (int i = 0; i < filters.Length; i++)
            {
                var originalFilter = filters[i];
                var result = Check(originalFilter);
                if (!result.IsDataEqual(originalFilter))
                {
                    copy[i] = result;
                    changed = true;
                }
            }

            if (changed)
            {
                changedFilters = copy.ToFunctionalList();
                return false;
            }

            changedFilters = filters;
            return true;
        }

        /// <summary>
        /// Pages are visited in document order and objects in page order, so the earliest object
        /// holding a key keeps it. A page is swapped into the current project only if one of its
        /// objects differs by IsDataEqual, and it is located by the original page within the
        /// project built so far.
        /// </summary>
        public Project Resolve(Project project)
        {
            foreach (var originalPage in project.Document.Pages)
            {
                var pageObjects = originalPage.Objects;
                bool pageObjectsDHasChanged = false;
                for (var i = 0; i < pageObjects.Length; i++)
                {
                    var originalpageObject = pageObjects[i];
                    var visited = Check(originalpageObject);
                    if (!visited.IsDataEqual(originalpageObject))
                    {
                        pageObjects = pageObjects.SetItem(i, visited);
                        pageObjectsDHasChanged = true;
                    }
                }

                if (pageObjectsDHasChanged)
                {
                    var newPage = originalPage.WithObjects(pageObjects);
                    project = project.WithDocument(project.Document.WithPages(project.Document.Pages.Replace(originalPage, newPage)));
                }
            }

            return project;
        }
    }
}
