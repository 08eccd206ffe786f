/*
 * Builds a document-model Project from a given presentation in one call.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization
{
    public interface IProjectInitializer
    {
        Project Initialize(IPresentation presentation);
    }
}
