/*
 * Creates a project location resolver for a given presentation.
 */
using Dratanor.Oak.Core.Storage;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Services
{
    public interface IProjectLocationResolverFactory
    {
        IProjectLocationResolver Create(IPresentation presentation);
    }
}
