/*
 * An indexed collection of session binders that are added and removed explicitly, with window
 * binder lookup across all sessions by document window or native handle.
 */
using Dratanor.Oak.Core;
using Dratanor.PowerPoint.Augmentation;
using System;
using System.Collections.Generic;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    public interface ISessionBinderManager
    {
        int Count { get; }
        IEnumerable<ISessionBinder> Sessions { get; }
        /// <summary>
        /// The index is expected to be from 0 to Count minus 1.
        /// </summary>
        ISessionBinder this[int index] { get; }

        void                Add(ISessionBinder sessionBinder);
        IWindowBinder?      FindWindowBinder(IDocumentWindow documentWindow);
        IWindowBinder?      FindWindowBinder(IntPtr hwnd);
        void                Remove(ISessionBinder sessionBinder);
    }
}
