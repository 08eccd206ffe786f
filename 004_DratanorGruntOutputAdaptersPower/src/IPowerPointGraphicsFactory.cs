/*
 * Declares a factory that builds an IPowerPointGraphics object for a given shape.
 */
using Dratanor.PowerPoint.Augmentation;
using IShape = Dratanor.PowerPoint.IShape;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    public interface IPowerPointGraphicsFactory
    {
        IPowerPointGraphics Create(IShape shape);
    }
}
