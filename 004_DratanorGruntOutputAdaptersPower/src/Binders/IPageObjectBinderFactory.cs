/*
 * Creates page object binders either from a PageObjectInfo or, at runtime, from an explicit key
 * and an existing shape. Each binder is tied to a page key, a gated pipeline and a presentation
 * write buffer.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;

public interface IPageObjectBinderFactory
{
    PageObjectBinder CreatePageObjectBinder(PageObjectInfo pageObjectInfo, PageKey pageKey, IGatedProjectPipeline projectPipeline, IPresentationWriteBuffer presentationWriteBuffer);
    PageObjectBinder CreatePageObjectBinderRuntime(PageObjectKey pageObjectKey, PageKey pageKey, IShape autoShape, IGatedProjectPipeline projectPipeline, IPresentationWriteBuffer presentationWriteBuffer);
}
