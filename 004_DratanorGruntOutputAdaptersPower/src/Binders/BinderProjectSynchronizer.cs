/*
 * Reconciles a project's pages with a presentation's page binders so that every binder ends up
 * bound to a page. Synchronize reads each binder's tagged page key and binds tags to existing
 * pages. It then matches the remaining binders by the page objects found on their slides, drawing
 * only from pages that no tag claimed. Those unclaimed pages are removed from the project and
 * replaced by the rebuilt pages. Binders are changed in place through SetPage and RemoveTaggedKey,
 * while the project is rebuilt through its With methods.
 */
using System;
using System.Collections.Immutable;
using System.Collections.Generic;
using Dratanor.Oak.Core.DocumentModel;
using System.Linq;
using Dratanor.Library.Functional;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{

    public class BinderProjectSynchronizer : IBinderProjectSynchronizer
    {
        /// <summary>
        /// Appends the pages after the existing ones, then passes the new list through WithPages
        /// and WithDocument to get the updated project.
        /// </summary>
        private static Project AddPages(Project project,
                                        IEnumerable<Page> pages)
        {
            return project.Document
                .Pages
                .AddRange(pages)
                .Pipe(project.Document.WithPages)
                .Pipe(project.WithDocument);
        }

        /// <summary>
        /// Maps each object key to the object and the key of its page; ToImmutableDictionary throws
        /// if two objects share a key, so object keys must be unique across these pages.
        /// </summary>
        private ImmutableDictionary<PageObjectKey, PageObjectInfo> HarvestPageObjects(ImmutableArray<Page> pages)
        {
            return pages.SelectMany(p => p.Objects, (p, po) => new PageObjectInfo(po, p.Key))
                   .ToImmutableDictionary(x => x.PageObject.Key);
        }

        private static Project RemovePages(Project project, ImmutableArray<Page> pages)
        {
            return project.Document
                .Pages
                .RemoveRange(pages)
                .Pipe(project.Document.WithPages)
                .Pipe(project.WithDocument);
        }

        /// <summary>
        /// Returns the binders still without a page and the pages no tag claimed. Example: with
        /// binders tagged A, A and untagged, and pages A and B, the first binder gets page A, the
        /// second loses its tag and joins the untagged one as loose, and B is unresolved.
        /// </summary>
        private (ImmutableArray<IPageBinder>, ImmutableArray<Page>) ResolveTaggedPages(Project project, IEnumerable<BinderInfo> pages)
        {
            // Working copy of all pages by key; a page leaves it as soon as a tag claims it, so
            // what remains at the end is the unresolved set.
            var unresolvedPages = project.Document
                .Pages
                .ToDictionary(x => x.Key);

            var looseBinders = ImmutableArray.CreateBuilder<IPageBinder>();
            var seenPageKeys = new HashSet<PageKey>();
            foreach (var bi in pages)
            {
                var taggedKey = bi.PageKey;
                var p = bi.PageBinder;

                if (!taggedKey.HasValue)
                {
                    looseBinders.Add(p);
                    continue;
                }

                // A repeated tag is cleared so only the first binder carrying it keeps a claim on
                // that key.
                if (seenPageKeys.Contains(taggedKey.Value))
                {
                    p.RemoveTaggedKey();
                    looseBinders.Add(p);
                    continue;
                }

                seenPageKeys.Add(taggedKey.Value);
                if (unresolvedPages.TryGetValue(taggedKey.Value, out var page))
                {
                    unresolvedPages.Remove(page.Key);
                    p.SetPage(page);
                    continue;
                }

                // The tag names no page, so the binder keeps its tag but is matched by content
                // later.
                looseBinders.Add(p);
            }

            return (looseBinders.ToImmutable(), unresolvedPages.Values.ToImmutableArray());
        }

        /// <summary>
        /// Each object goes to the first binder that reports it, and an unresolved page's key goes
        /// to the first binder that finds one of its objects. Example: page B holds x and y; a
        /// binder reporting x, y and z gets a new page keyed B with x and y, and z matches nothing.
        /// </summary>
        private ImmutableArray<Page> ResolveUnresolvedPages(
            ImmutableArray<Page> unresolvedPages,
            ImmutableArray<IPageBinder> looseBinders)
        {
            var unresolvedPageObjects = HarvestPageObjects(unresolvedPages);
            var seenPageKeys = new HashSet<PageKey>();

            var ret = ImmutableArray.CreateBuilder<Page>();
            foreach (var binder in looseBinders)
            {
                var seenPageObjects = ImmutableArray.CreateBuilder<IPageObject>();

                PageKey? pageKey = null;
                foreach (var key in binder.FindPageObjectKeysOnSlide())
                {
                    if (!unresolvedPageObjects.TryGetValue(key, out var pageObject))
                    {
                        continue;
                    }

                    // Only the first matched object from an unclaimed page decides the key; later
                    // objects are still collected even if they came from another page.
                    if (!pageKey.HasValue
                        && !seenPageKeys.Contains(pageObject.PageKey))
                    {
                        seenPageKeys.Add(pageObject.PageKey);
                        pageKey = pageObject.PageKey;
                    }

                    seenPageObjects.Add(pageObject.PageObject);
                    // Removing the key stops a later binder that reports the same object from
                    // taking it.
                    unresolvedPageObjects = unresolvedPageObjects.Remove(key);
                }

                // No matched object came from an unclaimed page, so the binder keeps its current
                // page's key.
                if (!pageKey.HasValue)
                {
                    pageKey = binder.Page.Key;
                }

                // Settings and layout come from the binder's current page; only the key and
                // objects are replaced.
                var page = new Page(
                    pageKey.Value,
                    seenPageObjects.ToImmutable(),
                    binder.Page.Settings,
                    binder.Page.Layout);

                binder.SetPage(page);
                ret.Add(page);
            }
            return ret.ToImmutable();
        }

        /// <summary>
        /// Tags are resolved first so tagged binders take their pages before content matching;
        /// rebuilt pages end up after the tag-bound ones.
        /// </summary>
        public Project Synchronize(IProjectBinder projectBinder, Project project)
        {
            // Tags are read once up front, before SetPage or RemoveTaggedKey change any binder.
            var pageBinders = projectBinder.PageBinders
                .Select(x => new BinderInfo(x, x.GetTaggedKey()))
                .ToImmutableArray();

            var (looseBinders, unresolvedPages) = ResolveTaggedPages(project, pageBinders);

            var resolvedPages = ResolveUnresolvedPages(unresolvedPages, looseBinders);

            project = RemovePages(project, unresolvedPages);
            project = AddPages(project, resolvedPages);
            return project;
        }

        private class BinderInfo
        {
            public BinderInfo(IPageBinder pageBinder, PageKey? pageKey)
            {
                PageBinder = pageBinder;
                PageKey = pageKey;
            }

            public IPageBinder PageBinder { get; }
            public PageKey? PageKey { get; }
        }

        private class PageObjectInfo
        {
            public PageObjectInfo(IPageObject pageObject, PageKey pageKey)
            {
                PageObject = pageObject;
                PageKey = pageKey;
            }

            public PageKey PageKey { get; }
            public IPageObject PageObject { get; }
        }
    }
}
