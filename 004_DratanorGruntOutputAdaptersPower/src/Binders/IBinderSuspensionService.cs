/*
 * Suspends presentation initialization through a disposable handle and reports whether it is
 * currently suspended.
 */
using System;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    public interface IBinderSuspensionService
    {
        bool PresentationInitializationIsSuspended { get; }

        IDisposable SuspendPresentationInitialization();
    }
}
