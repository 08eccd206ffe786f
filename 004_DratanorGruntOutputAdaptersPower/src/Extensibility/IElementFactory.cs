/*
 * Covariant factory that creates one extensibility element of its element type.
 */
using Dratanor.Office.Extensibility.Interfaces;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility
{
    public interface IElementFactory<out TElement>
        where TElement : IElement
    {
        TElement CreateElement();
    }
}
