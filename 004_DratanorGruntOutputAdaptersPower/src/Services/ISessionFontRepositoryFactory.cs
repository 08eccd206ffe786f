/*
 * Creates a session font repository for a given presentation.
 */
using Dratanor.Oak.Core.Resources;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Services
{
    public interface ISessionFontRepositoryFactory
    {
        ISessionFontRepository Create(IPresentation presentation);
    }
}
