/*
 * Derives the document-model page settings for a given PowerPoint slide.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    public interface IPageSettingsFactory
    {
        PageSettings CreatePageSettings(ISlide slide);
    }
}
