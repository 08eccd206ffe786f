/*
 * Creates ribbon toggle buttons from an office action factory, and inherits identifiable-element
 * factory behaviour from its base interface.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Office.Augmentation.Extensibility;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon
{
    public interface IRibbonToggleButtonFactory : IIdentifiableElementFactory
    {
        IRibbonToggleButton Create(IOfficeActionFactory buttonActionFactory);
    }
}
