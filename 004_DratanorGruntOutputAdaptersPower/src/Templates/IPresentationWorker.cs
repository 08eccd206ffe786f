/*
 * Asynchronously runs a caller-supplied function on the presentation for a file path and returns
 * that function's result.
 */
using System;
using System.Threading.Tasks;
using Dratanor.Library.Serializable.Storage;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Templates
{
    public interface IPresentationWorker
    {
        Task<T> InvokeAsync<T>(IFilePath filePath, Func<IPresentation, T> work);
    }
}
