/*
 * Creates a page object tag synchronizer over a given tag collection.
 */
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    public interface IPageObjectTagSynchronizerFactory
    {
        IPageObjectTagSynchronizer Create(ITags tags);
    }
}
