/*
 * Creates page binders for slides and settles each slide's page key. GetTaggedKey returns the key
 * tagged on a slide or null, and CreatePageKey picks a key against the pipeline using an optional
 * candidate.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    public interface IPageBinderFactory
    {
        PageBinder CreatePageBinder(ISlide slide, PageKey pageKey, IGatedProjectPipeline projectPipeline, IPresentationWriteBuffer presentationWriteBuffer);
        PageKey CreatePageKey(ISlide slide, PageKey? candidateKey, IGatedProjectPipeline projectPipeline);
        PageKey? GetTaggedKey(ISlide slide);
    }
}
