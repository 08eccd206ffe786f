/*
 * Each call returns a new, separate buffer, subscribed to the edit-state changes of the
 * presentation passed in.
 */
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    public sealed class PresentationWriteBufferFactory : IPresentationWriteBufferFactory
    {
        public IPresentationWriteBuffer Create(IPresentation presentation)
        {
            return new PresentationWriteBuffer(presentation);
        }
    }
}
