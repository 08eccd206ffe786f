using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    /// <summary>
    /// Creates the graphics object used to draw into a given shape.
    /// </summary>
    public interface IPowerPointGraphicsFactory
    {
        IPowerPointGraphics Create(IShape shape);
    }
}
