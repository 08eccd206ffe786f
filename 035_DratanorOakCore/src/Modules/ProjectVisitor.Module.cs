/*
 * Rewrites a Project by pushing caller-supplied visitor functions down to one kind of element
 * (data services, pages, page objects, modifiers, filters, tags, plot definitions, auxiliaries,
 * auxiliary shapes or value axis settings) and then rebuilding each enclosing object through its
 * With... methods. Private adapters turn a visitor for an element into a visitor for its
 * container, and they are chained until a Func<Project, Project> results. Control therefore runs
 * down from Project through Document, Page, page object, modifier collection, modifier and plot
 * definition, and back up. Element lists are walked by the private VisitArray pair, which returns
 * the original owner when no element changed by reference and drops any element the visitor maps
 * to null. Several element kinds come with a path form that also receives the page key and page
 * object key, and a plain form that wraps it and ignores those keys.
 */
using Dratanor.Data.DataServices;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.PlotRendering;
using System;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Modules {
    /// <summary>
    /// Every method here takes a Project and returns the Project produced by the visit; changes are
    /// expressed only through With... calls and TagCollection.Create.
    /// </summary>
    public static class ProjectVisitorModule {
        /// <summary>
        /// Reaches the Auxiliaries list of every plot definition that VisitPlotDefinition reaches,
        /// both in chart objects and in modifiers that provide one; returning null for an auxiliary
        /// removes it from its list.
        /// </summary>
        public static Project VisitAuxiliary(this Project project, Func<IModifierAuxiliary, IModifierAuxiliary> visitor) {
            return project.VisitPlotDefinition(visitor.VisitAuxiliariesOnPlotDefinition());
        }
        /// <summary>
        /// Only auxiliaries that are T reach the visitor; all others are kept as they are and do
        /// not count as changes.
        /// </summary>
        public static Project VisitAuxiliary<T>(this Project project, Func<T, T> visitor) where T : IModifierAuxiliary {
            return project.VisitPlotDefinition(visitor.VisitAuxiliariesOnPlotDefinition());
        }
        /// <summary>
        /// Reaches the AuxiliaryShapes list of the same plot definitions as VisitAuxiliary; a null
        /// result removes the shape.
        /// </summary>
        public static Project VisitAuxiliaryShape(this Project project, Func<IAuxiliaryShape, IAuxiliaryShape> visitor) {
            return project.VisitPlotDefinition(visitor.VisitAuxiliaryShapesOnPlotDefinition());
        }
        /// <summary>
        /// Works on Project.DataServices directly, without descending into the document; a null
        /// result removes the service, and the same project instance comes back when no entry
        /// changed by reference.
        /// </summary>
        public static Project VisitDataService(this Project project, Func<IDataService, IDataService> visitor) {
            return visitor.VisitDataServiceOnProjectFunc().Invoke(project);
        }
        public static Project VisitDataService<T>(this Project project, Func<T, T> visitor) where T : IDataService {
            // The type test sits inside the element visitor, so services of other types are
            // returned as is and never cause a rebuild on their own.
            return VisitDataServiceOnProjectFunc(x => {
                if (x is T t) {
                    return visitor(t);
                }
                
                return x;
            }).Invoke(project);
        }
        /// <summary>
        /// The visitor's document is always passed to WithDocument, even when it is the same
        /// instance; every page-level visit in this class ends here.
        /// </summary>
        public static Project VisitDocument(this Project project, Func<Document, Document> visitor) {
            var document = project.Document;
            var newDocument = visitor(document);
            return project.WithDocument(newDocument);
        }
        /// <summary>
        /// Path-aware filter visitor: also receives the keys of the page and page object that own
        /// the filter.
        /// </summary>
        public delegate IFilter FilterPathVisitor(PageKey pageKey, PageObjectKey pageObjectKey, IFilter filter);
        /// <summary>
        /// Two full passes in order: first the Include and then the Exclude filters of every
        /// modifier's ModifierCore, including members nested in groups, then the IncludedFilters
        /// and ExcludedFilters of every tag on each modifiable page object. Returning null removes
        /// that filter from its list.
        /// </summary>
        public static Project VisitFilter(this Project project, FilterPathVisitor visitor) {
            return project.
                Pipe(visitor.VisitFilterOnModifierFunc().VisitModifierOnProjectFunc()).
                Pipe(visitor.VisitFilterOnTagFunc().VisitTagOnProjectFunc());
        }
        public delegate IFilter FilterVisitor(IFilter filter);
        public static Project VisitFilter(this Project project, FilterVisitor visitor) {
            // Discards both keys; the same filters are reached in the same order as the path form.
            return project.VisitFilter((_, _, f) => visitor(f));
        }
        public delegate ModifierCollection ModifierCollectionPathVisitor(PageKey pageKey, PageObjectKey pageObjectKey, ModifierCollection modifierCollection);
        /// <summary>
        /// Only IModifiablePageObject instances are offered, and the visitor gets the whole
        /// ModifierCollection at once, so any descent into groups is up to the visitor.
        /// </summary>
        public static Project VisitModifierCollection(this Project project, ModifierCollectionPathVisitor visitor) {
            return project.Pipe(visitor.VisitModifierCollectionOnPageObjectFunc().VisitPageObjectOnProjectFunc());
        }
        public delegate IModifier ModifierPathVisitor(PageKey pageKey, PageObjectKey pageObjectKey, IModifier modifier);
        /// <summary>
        /// Reaches every modifier of every modifiable page object, descending into ModifierGroup
        /// members; members are visited before the group that holds them, and the group then
        /// reaches the visitor with its updated members. Returning null removes the modifier from
        /// its group or collection.
        /// </summary>
        public static Project VisitModifier(this Project project, ModifierPathVisitor visitor) {
            return visitor.VisitModifierOnProjectFunc().Invoke(project);
        }
        public delegate IModifier ModifierVisitor(IModifier modifier);
        public static Project VisitModifier(this Project project, ModifierVisitor visitor) {
            // Drops the keys and otherwise behaves like the path form.
            return VisitModifierOnProjectFunc((_, _, m) => visitor(m)).Invoke(project);
        }
        public delegate T ModifierPathVisitor<T>(PageKey pageKey, PageObjectKey pageObjectKey, T modifier) where T : IModifier;
        /// <summary>
        /// Groups are still walked whatever T is, but only modifiers that are T reach the visitor;
        /// others come back unchanged.
        /// </summary>
        public static Project VisitModifier<T>(this Project project, ModifierPathVisitor<T> visitor) where T : IModifier {
            return visitor.VisitModifierTypedOnProjectFunc().Invoke(project);
        }
        public delegate T ModifierVisitor<T>(T modifier) where T : IModifier;
        public static Project VisitModifier<T>(this Project project, ModifierVisitor<T> visitor) where T : IModifier {
            // Key-less typed form over the same traversal.
            return VisitModifierTypedOnProjectFunc<T>((_, _, m) => visitor(m)).Invoke(project);
        }
        public delegate IPageObject PageObjectPathVisitor(PageKey pageKey, IPageObject pageObject);
        /// <summary>
        /// Reaches every object on every page, passing the key of the page it sits on; returning
        /// null removes the object from its page.
        /// </summary>
        public static Project VisitPageObject(this Project project, PageObjectPathVisitor visitor) {
            return visitor.VisitPageObjectOnProjectFunc().Invoke(project);
        }
        public delegate IPageObject PageObjectVisitor(IPageObject pageObject);
        public static Project VisitPageObject(this Project project, PageObjectVisitor visitor) {
            // The wrapper goes to the untyped VisitPageObjectOnProjectFunc, so every page object
            // is visited regardless of its type.
            return VisitPageObjectOnProjectFunc(new PageObjectPathVisitor((_, p) => visitor(p))).Invoke(project);
        }
        public delegate T PageObjectPathVisitor<T>(PageKey pageKey, T pageObject) where T : IPageObject;
        public static Project VisitPageObject<T>(this Project project, PageObjectPathVisitor<T> visitor) where T : IPageObject {
            // Objects that are not T are left in place unchanged; only T instances reach the
            // visitor.
            return visitor.VisitPageObjectOnProjectFunc().Invoke(project);
        }
        public delegate T PageObjectVisitor<T>(T pageObject) where T : IPageObject;
        public static Project VisitPageObject<T>(this Project project, PageObjectVisitor<T> visitor) where T : IPageObject {
            return VisitPageObjectOnProjectFunc<T>((_, p) => visitor(p)).Invoke(project);
        }
        public static Project VisitPage(this Project project, Func<Page, Page> visitor) {
            // Each page of the document is visited in order and a null result removes the page;
            // the project is rebuilt through VisitDocument.
            return project.VisitDocument(document => document.VisitPage(visitor));
        }
        public delegate IPlotDefinition PlotDefinitionPathVisitor(PageKey pageKey, PageObjectKey pageObjectKey,
            IPlotDefinition plotDefinition);
        /// <summary>
        /// First pass visits the plot definition in each ChartObject's Structure, second pass the
        /// plot definition of each modifier that is an IPlotDefinitionProvider, nested group
        /// members included. In the chart pass the structure and chart object are rebuilt with the
        /// visitor's result even when it is the same instance.
        /// </summary>
        public static Project VisitPlotDefinition(this Project project, PlotDefinitionPathVisitor visitor) {
            return project.
                Pipe(visitor.VisitPlotDefinitionInChartObjectFunc().VisitPageObjectOnProjectFunc()).
                Pipe(visitor.VisitPlotDefinitionOnModifierFunc().VisitModifierOnProjectFunc());
        }
        public delegate IPlotDefinition PlotDefinitionVisitor(IPlotDefinition plotDefinition);
        public static Project VisitPlotDefinition(this Project project, PlotDefinitionVisitor visitor) {
            // Each pass gets its own wrapper, and both wrappers ignore the page and page object
            // keys.
            return project.
                Pipe(new PlotDefinitionPathVisitor((_, _, p) => visitor(p)).VisitPlotDefinitionInChartObjectFunc().
                    VisitPageObjectOnProjectFunc()).
                Pipe(new PlotDefinitionPathVisitor((_, _, p) => visitor(p)).VisitPlotDefinitionOnModifierFunc().
                    VisitModifierOnProjectFunc());
        }
        public delegate T PlotDefinitionPathVisitor<T>(PageKey pageKey, PageObjectKey pageObjectKey,
            T plotDefinition) where T : IPlotDefinition;
        /// <summary>
        /// Only plot definitions that are T are visited; if the visitor returns the same instance
        /// or null, the chart object or modifier is kept, so null removes nothing here.
        /// </summary>
        public static Project VisitPlotDefinition<T>(this Project project, PlotDefinitionPathVisitor<T> visitor) where T : class, IPlotDefinition {
            return project.
                Pipe(visitor.VisitPlotDefinitionTypedInChartObjectFunc().VisitPageObjectOnProjectFunc()).
                Pipe(visitor.VisitPlotDefinitionTypedOnModifierFunc().VisitModifierOnProjectFunc());
        }
        public delegate T PlotDefinitionVisitor<T>(T plotDefinition) where T : class, IPlotDefinition;
        public static Project VisitPlotDefinition<T>(this Project project, PlotDefinitionVisitor<T> visitor) where T : class, IPlotDefinition {
            // Same two passes as the path form, each with a wrapper that drops the keys.
            return project.
                Pipe(new PlotDefinitionPathVisitor<T>((_, _, p) => visitor(p)).VisitPlotDefinitionTypedInChartObjectFunc().
                    VisitPageObjectOnProjectFunc()).
                Pipe(new PlotDefinitionPathVisitor<T>((_, _, p) => visitor(p)).VisitPlotDefinitionTypedOnModifierFunc().
                    VisitModifierOnProjectFunc());
        }
        /// <summary>
        /// Path-aware tag visitor used only by the tag pass of VisitFilter; no public method in
        /// this class takes one.
        /// </summary>
        public delegate Dratanor.Oak.Core.DocumentModel.Tag TagVisitor(PageKey pageKey, PageObjectKey pageObjectKey, Tag tag);
        public static Project VisitValueAxes(this Project project, Func<ImmutableArray<ValueAxisSettings>, ImmutableArray<ValueAxisSettings>> visitor) {
            // The visitor gets and returns the whole ValueAxisSettings array of each plot
            // definition, so it can add, drop or reorder axes; WithValueAxisSettings is called
            // with its result every time.
            return project.VisitPlotDefinition(visitor.VisitValueAxesOnPlotDefinition());
        }
        public static Project VisitValueAxis(this Project project, Func<ValueAxisSettings, ValueAxisSettings> visitor) {
            // Each axis setting is visited on its own, null removes it, and the plot definition is
            // rebuilt only when some entry changed by reference.
            return project.VisitPlotDefinition(visitor.VisitValueAxisOnPlotDefinition());
        }
        /// <summary>
        /// Iterates the original list, not the partly rebuilt result, so each element is seen once
        /// even after earlier removals or replacements. Change is judged by reference, so an equal
        /// but new object counts as modified. Example: for [a, b, c] where a comes back as is, b
        /// maps to null and c to c2, result gets Remove(b) then Replace(c, c2), and modified is
        /// true.
        /// </summary>
        private static (bool, FunctionalList<T>) VisitArray<T>(this FunctionalList<T> values, Func<T, T> visitor) {
            var result = values;
            var modified = false;
            foreach (var x in values) {
                var y = visitor(x);
                if (!ReferenceEquals(y, x)) {
                    modified = true;

                    if (y is null) {
                        result = result.Remove(x);
                    }
                    else {
                        result = result.Replace(x, y);
                    }
                }
            }

            return (modified, result);
        }
        /// <summary>
        /// Lifts the list visit to the object that owns the list: getter reads the list and setter
        /// builds a new owner from the visited list.
        /// </summary>
        private static TResult VisitArray<T, TResult>(this TResult old, Func<TResult, FunctionalList<T>> getter,
            Func<TResult, FunctionalList<T>, TResult> setter, Func<T, T> visitor) {
            var (modified, @new) = getter(old).VisitArray(visitor);
            // Skipping the setter when nothing changed hands back the same instance, which lets
            // every caller up the chain also report no change by reference.
            return modified ? setter(old, @new) : old;
        }
        /// <summary>
        /// Runs the auxiliary visitor over Auxiliaries and writes the list back with
        /// WithAuxiliaries only if an entry changed.
        /// </summary>
        private static PlotDefinitionVisitor VisitAuxiliariesOnPlotDefinition(this Func<IModifierAuxiliary, IModifierAuxiliary> visitor) {
            return plotDefinition =>
                plotDefinition.VisitArray(x => x.Auxiliaries.ToFunctionalList(),
                    (x, r) => x.WithAuxiliaries(r.ToImmutableArray()), visitor);
        }
        /// <summary>
        /// Same pattern for AuxiliaryShapes, written back with WithAuxiliaryShapes only on change.
        /// </summary>
        private static PlotDefinitionVisitor VisitAuxiliaryShapesOnPlotDefinition(this Func<IAuxiliaryShape, IAuxiliaryShape> visitor) {
            return plotDefinition =>
                plotDefinition.VisitArray(x => x.AuxiliaryShapes.ToFunctionalList(),
                    (x, r) => x.WithAuxiliaryShapes(r.ToImmutableArray()), visitor);
        }
        /// <summary>
        /// Auxiliaries that are not T are returned as the same instance, which VisitArray treats as
        /// unchanged.
        /// </summary>
        private static PlotDefinitionVisitor VisitAuxiliariesOnPlotDefinition<T>(this Func<T, T> visitor) where T : IModifierAuxiliary {
            return plotDefinition => plotDefinition.VisitArray(
                x => x.Auxiliaries.ToFunctionalList(),
                (x, r) => x.WithAuxiliaries(r.ToImmutableArray()),
                aux => {
                    if (aux is T a) {
                        return visitor(a);
                    }
                    return aux;
                });
        }
        /// <summary>
        /// The project itself is the list owner here; a new project is made with WithDataServices
        /// only when a service changed.
        /// </summary>
        private static Func<Project, Project> VisitDataServiceOnProjectFunc(this Func<IDataService, IDataService> visitor) {
            return project =>
                project.VisitArray(x => x.DataServices.ToFunctionalList(),
                    (x, r) => x.WithDataServices(r.ToImmutableArray()), visitor);
        }
        /// <summary>
        /// Turns a filter visitor into a modifier visitor by rewriting the modifier's ModifierCore,
        /// passing on the keys it got from the modifier visit.
        /// </summary>
        private static ModifierPathVisitor VisitFilterOnModifierFunc(this ProjectVisitorModule.FilterPathVisitor visitor) {
            return (pageKey, pageObjectKey, modifier) => {
                var modifierCore = modifier.ModifierCore;
                // Include is visited and written back before Exclude, so the Exclude visit runs on
                // the core that already holds any new Include list.
                modifierCore = modifierCore.
                    VisitArray(x => x.Include.ToFunctionalList(), (x, r) => x.WithInclude(r.ToImmutableArray()), x => visitor(pageKey, pageObjectKey, x)).
                    VisitArray(x => x.Exclude.ToFunctionalList(), (x, r) => x.WithExclude(r.ToImmutableArray()), x => visitor(pageKey, pageObjectKey, x));
                // WithModifierCore is called even when both filter lists were left as they were.
                return modifier.WithModifierCore(modifierCore);
            };
        }
        private static TagVisitor VisitFilterOnTagFunc(this ProjectVisitorModule.FilterPathVisitor visitor) {
            return (pageKey, pageObjectKey, tag) => {
                // The tag's filter lists are used and written back without conversion, and
                // Included is visited before Excluded.
                tag = tag.VisitArray(x => x.IncludedFilters, (x, r) => x.WithIncludedFilters(r),
                    x => visitor(pageKey, pageObjectKey, x));
                tag = tag.VisitArray(x => x.ExcludedFilters, (x, r) => x.WithExcludedFilters(r),
                    x => visitor(pageKey, pageObjectKey, x));
                return tag;
            };
        }
        private static PageObjectPathVisitor<IModifiablePageObject> VisitModifierCollectionOnPageObjectFunc(
            this ModifierCollectionPathVisitor visitor) {
            // The visitor receives the page key, the object's own Key and its current Modifiers.
            return (pageKey, pageObject) => {
                var modifierCollection = visitor(pageKey, pageObject.Key, pageObject.Modifiers);
                // Returning the same collection instance keeps the page object itself; any other
                // result is installed with WithModifiers.
                if (ReferenceEquals(modifierCollection, pageObject.Modifiers)) {
                    return pageObject;
                }
                return pageObject.WithModifiers(modifierCollection);
            };
        }
        /// <summary>
        /// Visits the top-level list from GetFirstLevel; deeper members are handled inside
        /// VisitModifierRecursively, and a change anywhere below shows up at this level as a new
        /// group instance.
        /// </summary>
        private static ModifierCollection VisitModifierOnModifierCollection(PageKey pageKey, PageObjectKey pageObjectKey,
            ModifierCollection modifierCollection, ModifierPathVisitor visitor) {
            return modifierCollection.VisitArray(
                x => x.GetFirstLevel().ToFunctionalList(),
                (x, r) => x.WithModifiers(r.ToImmutableArray()),
                m => VisitModifierRecursively(pageKey, pageObjectKey, m, visitor));
        }
        private static PageObjectPathVisitor VisitModifierOnPageObjectFunc(this ModifierPathVisitor visitor) {
            return (pageKey, pageObject) => {
                // Objects that cannot hold modifiers pass through untouched.
                if (pageObject is not IModifiablePageObject modifiable) {
                    return pageObject;
                }
                // WithModifiers is called even when the collection came back as the same instance.
                return VisitModifierOnModifierCollection(pageKey, pageObject.Key, modifiable.Modifiers, visitor).Pipe(modifiable.WithModifiers);
            };
        }
        /// <summary>
        /// Composes the modifier visit into a page object visit and that into a whole-project
        /// visit.
        /// </summary>
        private static Func<Project, Project> VisitModifierOnProjectFunc(this ModifierPathVisitor visitor) {
            return visitor.VisitModifierOnPageObjectFunc().VisitPageObjectOnProjectFunc();
        }
        /// <summary>
        /// Post-order walk. Example: group G holding m1 and m2, where the visitor replaces only m2
        /// with m2b: m1 and m2 are visited, G is rebuilt as G' holding [m1, m2b], and then the
        /// visitor runs on G'. If no member changed, the visitor gets G itself.
        /// </summary>
        private static IModifier VisitModifierRecursively(PageKey pageKey, PageObjectKey pageObjectKey, IModifier modifier,
            ModifierPathVisitor visitor) {
            if (modifier is ModifierGroup group) {
                var (modified, newModifiers) = group.Modifiers.
                    ToFunctionalList().
                    VisitArray(m => VisitModifierRecursively(pageKey, pageObjectKey, m, visitor));
                if (modified) {
                    modifier = group.WithModifiers(newModifiers.ToImmutableArray());
                }
            }
            // Called for every modifier, groups included, after any member changes have been
            // applied.
            return visitor(pageKey, pageObjectKey, modifier);
        }
        private static ModifierCollection VisitModifierTypedOnModifierCollection<T>(
            PageKey pageKey, PageObjectKey pageObjectKey,
            ModifierCollection modifierCollection, ModifierPathVisitor<T> visitor) where T : IModifier {
            return modifierCollection.VisitArray(
                x => x.GetFirstLevel().ToFunctionalList(),
                (x, r) => x.WithModifiers(r.ToImmutableArray()),
                m => VisitModifierTypedRecursively(pageKey, pageObjectKey, m, visitor));
        }
        private static PageObjectPathVisitor VisitModifierTypedOnPageObjectFunc<T>(
            this ModifierPathVisitor<T> visitor) where T : IModifier {
            return (pageKey, pageObject) => {
                if (pageObject is not IModifiablePageObject modifiable) {
                    return pageObject;
                }
                return VisitModifierTypedOnModifierCollection(pageKey, pageObject.Key, modifiable.Modifiers, visitor).Pipe(modifiable.WithModifiers);
            };
        }
        private static Func<Project, Project> VisitModifierTypedOnProjectFunc<T>(this ModifierPathVisitor<T> visitor)
            where T : IModifier {
            return visitor.VisitModifierTypedOnPageObjectFunc().VisitPageObjectOnProjectFunc();
        }
        /// <summary>
        /// Groups are descended regardless of T, so a T nested in a non-T group is still reached;
        /// the group itself goes to the visitor only if it is a T.
        /// </summary>
        private static IModifier VisitModifierTypedRecursively<T>(PageKey pageKey, PageObjectKey pageObjectKey, IModifier modifier,
            ModifierPathVisitor<T> visitor) where T : IModifier {
            if (modifier is ModifierGroup group) {
                var (modified, newModifiers) = group.Modifiers.
                    ToFunctionalList().
                    VisitArray(m => VisitModifierTypedRecursively(pageKey, pageObjectKey, m, visitor));
                if (modified) {
                    modifier = group.WithModifiers(newModifiers.ToImmutableArray());
                }
            }
            if (modifier is T t) {
                return visitor(pageKey, pageObjectKey, t);
            }
            return modifier;
        }
        /// <summary>
        /// Binds the page key so the page object visitor can run as a plain one-argument function
        /// inside VisitArray.
        /// </summary>
        private static Func<IPageObject, IPageObject> VisitPageObjectOnPageFunc(PageKey pageKey,
            ProjectVisitorModule.PageObjectPathVisitor visitor) {
            return pageObject => visitor(pageKey, pageObject);
        }
        /// <summary>
        /// The page is rebuilt with WithObjects only if an object changed or was removed.
        /// </summary>
        private static Page VisitPageObjectOnPageFunc(this Page page, ProjectVisitorModule.PageObjectPathVisitor visitor) {
            return page.VisitArray(
                x => x.Objects.ToFunctionalList(),
                (x, r) => x.WithObjects(r.ToImmutableArray()),
                VisitPageObjectOnPageFunc(page.Key, visitor));
        }
        private static Func<Project, Project> VisitPageObjectOnProjectFunc(this PageObjectPathVisitor visitor) {
            return VisitPageOnProjectFunc(x => x.VisitPageObjectOnPageFunc(visitor));
        }
        /// <summary>
        /// Objects that are not T come back as the same instance and so count as unchanged.
        /// </summary>
        private static Func<Project, Project> VisitPageObjectOnProjectFunc<T>(this PageObjectPathVisitor<T> visitor)
            where T : IPageObject {
            return VisitPageOnProjectFunc(page =>
                page.VisitPageObjectOnPageFunc((pageKey, x) => x is T t ? visitor(pageKey, t) : x));
        }
        /// <summary>
        /// Base of every page-level visit: the page visitor is wrapped in a document visit and that
        /// in a project visit.
        /// </summary>
        private static Func<Project, Project> VisitPageOnProjectFunc(this Func<Page, Page> visitor) {
            return project => project.VisitDocument(document => document.VisitPage(visitor));
        }
        private static Document VisitPage(this Document document, Func<Page, Page> visitor) {
            return document.VisitArray(x => x.Pages.ToFunctionalList(), (x, r) => x.WithPages(r.ToImmutableArray()),
                visitor);
        }
        /// <summary>
        /// Used with the typed page object visit, so only ChartObject instances arrive here; the
        /// chart object's Key serves as the page object key for the visitor.
        /// </summary>
        private static PageObjectPathVisitor<ChartObject> VisitPlotDefinitionInChartObjectFunc(this ProjectVisitorModule.PlotDefinitionPathVisitor visitor) {
            return (pageKey, chartObject) => {
                // Structure and chart object are rebuilt with every result, including an unchanged
                // one.
                return chartObject.
                    Structure.
                    PlotDefinition.
                    Pipe(x => visitor(pageKey, chartObject.Key, x)).
                    Pipe(chartObject.Structure.WithPlotDefinition).
                    Pipe(chartObject.WithStructure);
            };
        }
        private static ModifierPathVisitor VisitPlotDefinitionOnModifierFunc(this ProjectVisitorModule.PlotDefinitionPathVisitor visitor) {
            return (pageKey, pageObjectKey, modifier) => {
                // Modifiers that are not IPlotDefinitionProvider come back unchanged; for
                // providers the visitor's result is always passed to WithPlotDefinition.
                if (modifier is IPlotDefinitionProvider provider) {
                    return visitor(pageKey, pageObjectKey, provider.PlotDefinition).Pipe(provider.WithPlotDefinition);
                }
                return modifier;
            };
        }
        private static PageObjectPathVisitor<ChartObject> VisitPlotDefinitionTypedInChartObjectFunc<T>(
            this ProjectVisitorModule.PlotDefinitionPathVisitor<T> visitor) where T : class, IPlotDefinition {
            return (pageKey, chartObject) => {
                // Chart objects whose plot definition is not a T are kept as they are.
                if (chartObject.Structure.PlotDefinition is not T plotDefinition) {
                    return chartObject;
                }
                return plotDefinition.VisitPlotDefinitionTyped(pageKey, chartObject, visitor);
            };
        }
        /// <summary>
        /// Skips modifiers that do not provide a plot definition or whose plot definition is not a
        /// T.
        /// </summary>
        private static ModifierPathVisitor VisitPlotDefinitionTypedOnModifierFunc<T>(
            this ProjectVisitorModule.PlotDefinitionPathVisitor<T> visitor) where T : class, IPlotDefinition {
            return (pageKey, pageObjectKey, modifier) => {
                if (modifier is not IPlotDefinitionProvider provider) {
                    return modifier;
                }
                if (provider.PlotDefinition is not T plotDefinition) {
                    return modifier;
                }
                var newPlotDefinition = visitor(pageKey, pageObjectKey, plotDefinition);
                // Returning the same instance keeps the modifier, so nothing is rebuilt.
                if (ReferenceEquals(newPlotDefinition, plotDefinition)) {
                    return modifier;
                }
                // Since T is an IPlotDefinition, this test fails only for null, so a null result
                // also keeps the modifier.
                if (newPlotDefinition is not IPlotDefinition newPlotDefinition2) {
                    return modifier;
                }
                return provider.WithPlotDefinition(newPlotDefinition2);
            };
        }
        /// <summary>
        /// Shared end of the typed chart pass: calls the visitor with the chart object's Key and
        /// installs any new result through the structure.
        /// </summary>
        private static ChartObject VisitPlotDefinitionTyped<T>(
            this T plotDefinition, PageKey pageKey, ChartObject chartObject, ProjectVisitorModule.PlotDefinitionPathVisitor<T> visitor)
            where T : class, IPlotDefinition {
            var newPlotDefinition = visitor(pageKey, chartObject.Key, plotDefinition);
            if (ReferenceEquals(plotDefinition, newPlotDefinition) || newPlotDefinition is null) {
                return chartObject;
            }
            return newPlotDefinition.
                Pipe(chartObject.Structure.WithPlotDefinition).
                Pipe(chartObject.WithStructure);
        }
        /// <summary>
        /// Visits the tags of each IModifiablePageObject's TagCollection; when a tag changed, a new
        /// collection is built with TagCollection.Create from the visited list, and
        /// WithTagCollection is called for every such object.
        /// </summary>
        private static Func<Project, Project> VisitTagOnProjectFunc(this TagVisitor visitor) {
            return VisitPageObjectOnProjectFunc<IModifiablePageObject>((pageKey, pageObject) => {
                return pageObject.TagCollection.
                    VisitArray(x => x.Tags.ToFunctionalList(), (x, r) => TagCollection.Create(r),
                        x => visitor(pageKey, pageObject.Key, x)).
                    Pipe(pageObject.WithTagCollection);
            });
        }
        private static PlotDefinitionVisitor VisitValueAxesOnPlotDefinition(this Func<ImmutableArray<ValueAxisSettings>, ImmutableArray<ValueAxisSettings>> visitor) {
            return plotDefinition => {
                // No per-element walk or change check happens here; the plot definition is always
                // passed through WithValueAxisSettings.
                return visitor(plotDefinition.ValueAxisSettings).Pipe(plotDefinition.WithValueAxisSettings);
            };
        }
        private static PlotDefinitionVisitor VisitValueAxisOnPlotDefinition(this Func<ValueAxisSettings, ValueAxisSettings> visitor) {
            return plotDefinition => {
                // A null setting is removed, and WithValueAxisSettings is called only when an
                // entry changed by reference.
                return plotDefinition.VisitArray(x => x.ValueAxisSettings.ToFunctionalList(),
                    (x, r) => x.WithValueAxisSettings(r.ToImmutableArray()), visitor);
            };
        }
    }
}
