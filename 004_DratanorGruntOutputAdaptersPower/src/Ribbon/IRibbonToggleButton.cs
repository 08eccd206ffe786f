/*
 * Extends a ribbon button with a read-only pressed state for toggling.
 */
using Dratanor.Office.Augmentation.Extensibility;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon
{
    public interface IRibbonToggleButton : IRibbonButton
    {
        bool IsPressed { get; }
    }
}
