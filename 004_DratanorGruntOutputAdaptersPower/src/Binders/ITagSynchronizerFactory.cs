/*
 * Creates a tag synchronizer over a given tag collection.
 */
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;

public interface ITagSynchronizerFactory
{
    ITagSynchronizer Create(ITags tags);
}
