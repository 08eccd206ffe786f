/*
 * Creates one ribbon element, and "out" lets a factory of a derived element serve as a factory of
 * its base.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon
{
    using Office.Extensibility.Interfaces;

    public interface IRibbonElementFactory<out TElement>
        where TElement : IElement
    {
        TElement CreateRibbonElement();
    }
}
