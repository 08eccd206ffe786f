/*
 * Builds the page object info that describes a given PowerPoint shape.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    public interface IShapePageObjectInfoFactory
    {
        PageObjectInfo Create(IShape shape);
    }
}
