/*
 * Looks up page binders in the project binder by slide or by page key, and page object binders by
 * page and object key. Each lookup throws a ResolutionException when nothing matches, so callers
 * never receive null. The page object lookup first resolves the page binder by key, so it also
 * fails on an empty or unknown page key.
 */
using System;
using System.Linq;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    using Dratanor.Oak.Core.DocumentModel;
    using Dratanor.PowerPoint.Augmentation;

    internal sealed class BinderResolver : IBinderResolver
    {
        private readonly ProjectBinder _projectBinder;

        public BinderResolver(ProjectBinder projectBinder)
        {
            _projectBinder = projectBinder ?? throw new ArgumentNullException(nameof(projectBinder));
        }

        public IPageBinder ResolvePageBinder(ISlide slide)
        {
            // Slides are compared with ==; if several binders hold the same slide, the first one
            // wins.
            var binder = _projectBinder.PageBinders.Where(p => p.Slide == slide).FirstOrDefault();

            if (binder == null)
            {
                throw new ResolutionException($@"Could not resolve the {nameof(PageBinder)} because no page binders where found that matched the slide [{slide}].");
            }

            return binder;
        }

        public IPageBinder ResolvePageBinder(PageKey pageKey)
        {
            // An empty key is rejected before searching, with an InvalidOperationException rather
            // than a ResolutionException.
            if (pageKey == PageKey.Empty)
            {
                throw new InvalidOperationException("Cannot retrieve PageBinder for empty PageKey");
            }

            var binder = _projectBinder.PageBinders.Where(p => p.Page.Key == pageKey).FirstOrDefault();

            if (binder == null)
            {
                throw new ResolutionException($@"Could not resolve the {nameof(PageBinder)} because no page binders where found that matched the PageKey [{pageKey}].");
            }

            return binder;
        }

        public IPageObjectBinder ResolvePageObjectBinder(PageKey pageKey, PageObjectKey pageObjectKey)
        {
            // Unlike the page key lookup, object keys are compared with Equals, and the first
            // matching binder is returned.
            var binder = ResolvePageBinder(pageKey).PageObjectBinders.FirstOrDefault(x => x.PageObjectKey.Equals(pageObjectKey));
            if (binder == null)
            {
                throw new ResolutionException($@"Could not resolve the PageObjectBinder because no page object binders where found that matched the PageObject [{pageObjectKey}].");
            }

            return binder;
        }
    }
}
