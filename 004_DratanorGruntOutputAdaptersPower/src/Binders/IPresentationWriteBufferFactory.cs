/*
 * Creates a presentation write buffer for one given presentation.
 */
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    public interface IPresentationWriteBufferFactory
    {
        IPresentationWriteBuffer Create(IPresentation presentation);
    }
}
