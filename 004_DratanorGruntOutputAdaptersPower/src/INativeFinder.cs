/*
 * Maps between PowerPoint objects and document keys: slides and shapes map to keys, or null, and
 * keys map to slides and shapes as Maybe values.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    public interface INativeFinder
    {
        PageKey? FindPageKey(ISlide slide);
        PageObjectKey? FindPageObjectKey(IShape shape);
        Maybe<IShape> FindShape(PageObjectKey pageObjectKey);
        Maybe<ISlide> FindSlide(PageKey pageKey);
    }
}
