/*
 * Looks up ribbon buttons, toggle buttons and repurposed-command actions by identifier, and
 * exposes observable streams that announce which button, toggle button or repurposed command has
 * been invalidated.
 */
using System;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Primitives;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon
{
    public interface IRibbonButtonManager
    {
        IObservable<RepurposedCommandID> RepurposedCommandInvalidated { get; }
        IObservable<string> RibbonButtonInvalidated { get; }
        IObservable<string> RibbonToggleButtonInvalidated { get; }
        IOfficeAction GetRepurposedCommandAction(RepurposedCommandID commandId);
        IRibbonButton GetRibbonButton(string buttonId);
        IRibbonToggleButton GetRibbonToggleButton(string buttonId);
    }
}
