/*
 * Answers ribbon lookups per window handle, returning the repurposed command action, button or
 * toggle button for an ID, and publishes IDs whose ribbon state has been invalidated.
 */
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Primitives;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using System;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    public interface IRibbonHub
    {
        /// <summary>
        /// The observables are nullable, so callers check them before subscribing.
        /// </summary>
        IObservable<RepurposedCommandID>?   RepurposedCommandInvalidated  { get; }
        IObservable<string>?                RibbonButtonInvalidated       { get; }
        IObservable<string>?                RibbonToggleButtonInvalidated { get; }

        /// <summary>
        /// Each lookup takes an optional window handle and may return null.
        /// </summary>
        IOfficeAction?       GetRepurposedCommandAction(IntPtr? hwnd, RepurposedCommandID repurposedCommandId);
        IRibbonButton?       GetRibbonButton(IntPtr?            hwnd, string            buttonId);
        IRibbonToggleButton? GetRibbonToggleButton(IntPtr?      hwnd, string            buttonId);
    }
}
