/*
 * Declares operations that add, remove or reset the contents of a window's interface, keyed either
 * by native shape objects or by page object keys.
 */
using System;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI
{
    [Obsolete("Will be replaced by ISlideInterfaceSource")]
    interface IWindowInterfaceControl
    {
        void AddNativeShape(IObject nativeShape);
        void AddPageObject(PageObjectKey pageObjectKey);
        void RemoveNativeShape(IObject nativeShape);
        void RemovePageObject(PageObjectKey pageObjectKey);
        void Reset();
    }
}
