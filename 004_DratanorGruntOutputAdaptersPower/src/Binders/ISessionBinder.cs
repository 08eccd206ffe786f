/*
 * Holds a session together with its project binder and its window binders, and raises
 * WindowBinderAdded and WindowBinderRemoved as window binders come and go.
 */
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Oak.Core;
using Dratanor.Events;
using System;
using System.Collections.Generic;
using Dratanor.Library.Events.EventArguments;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    public interface ISessionBinder : IDisposable
    {
        IProjectBinder           ProjectBinder        { get; }
        ISession                 Session              { get; }
        IEnumerable<IWindowBinder> WindowBinders        { get; }
        IEvent<ISessionBinder, DataEventArgs<IWindowBinder>>       WindowBinderAdded    { get; }
        IEvent<ISessionBinder, DataEventArgs<IWindowBinder>>       WindowBinderRemoved  { get; }

        /// <summary>
        /// Both lookups, by document window or by native handle, return null when that window has
        /// no binder in this session.
        /// </summary>
        IWindowBinder? FindWindow(IDocumentWindow documentWindow);
        IWindowBinder? FindWindow(IntPtr          hwnd);
    }
}
