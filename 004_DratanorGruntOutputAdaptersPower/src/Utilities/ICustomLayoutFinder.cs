/*
 * Looks up a custom layout by name within a layout collection.
 */
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Utilities
{
    public interface ICustomLayoutFinder
    {
        ICustomLayout Find(ICustomLayoutCollection layouts, string name);
    }
}
