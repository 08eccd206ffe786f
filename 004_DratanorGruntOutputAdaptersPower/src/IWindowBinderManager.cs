/*
 * Lists the window binders, publishes each binder as it is added or removed, and finds a binder by
 * native window handle, returning null when there is none.
 */
using Dratanor.Oak.Core;
using System;
using System.Collections.Generic;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    public interface IWindowBinderManager
    {
        IObservable<IWindowBinder> WindowBinderAdded   { get; }
        IObservable<IWindowBinder> WindowBinderRemoved { get; }
        IEnumerable<IWindowBinder> WindowBinders       { get; }

        IWindowBinder? FindWindowBinder(IntPtr hwnd);
    }
}
