/*
 * Takes actions that write to the presentation through a disposable buffer.
 */
using System;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    public interface IPresentationWriteBuffer : IDisposable
    {
        void Write(Action write);
    }
}
