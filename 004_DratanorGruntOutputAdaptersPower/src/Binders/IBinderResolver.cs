/*
 * Looks up page binders by PowerPoint slide or by page key, and page object binders by a page key
 * and object key pair.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    public interface IBinderResolver
    {
        IPageBinder       ResolvePageBinder(ISlide    slide);
        IPageBinder       ResolvePageBinder(PageKey   page);
        IPageObjectBinder ResolvePageObjectBinder(PageKey pageKey, PageObjectKey pageObject);
    }
}
