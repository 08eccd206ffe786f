/*
 * Observes a named tag on a tag set as a sequence of strings.
 */
using System;

namespace Dratanor.PowerPoint.Augmentation.Tags
{
    public interface ITagsSynchronizer
    {
        IObservable<string> Observe(ITags tags, string name);
    }
}
