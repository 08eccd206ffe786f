/*
 * Creates a PowerPoint shape on a slide for a document page object, or updates an existing shape
 * to match one.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    internal interface IShapeUtilities
    {
        IShape CreateShapeForPageObject(ISlide slide, IPageObject pageObject);
        void UpdateShapeForPageObject(IShape shape, IPageObject pageObject);
    }
}
