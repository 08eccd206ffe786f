/*
 * An identifiable factory that builds a ribbon button around actions from a supplied Office action
 * factory.
 */
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon
{
    public interface IRibbonButtonFactory : IIdentifiableElementFactory
    {
        IRibbonButton Create(IOfficeActionFactory actionFactory);
    }
}
