/*
 * Wraps one SuspendService, so callers can suspend presentation initialization until the returned
 * IDisposable is disposed, and ask whether it is suspended now.
 */
using System;
using Dratanor.Library.Optimization;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    public class BinderSuspensionService : IBinderSuspensionService
    {
        private readonly SuspendService _presentationInitialization;

        public BinderSuspensionService()
        {
            _presentationInitialization = new SuspendService();
        }

        public bool PresentationInitializationIsSuspended => _presentationInitialization.IsSuspended;

        public IDisposable SuspendPresentationInitialization() => _presentationInitialization.Suspend();
    }
}
