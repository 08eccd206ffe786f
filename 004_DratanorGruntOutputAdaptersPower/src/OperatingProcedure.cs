using System;
using Dratanor.Oak.Core;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    /// <summary>
    /// What runs once the adapter has bound the presentations open at start: the stored licence is
    /// loaded into the application state, whose state machine then verifies it and keeps it checked.
    /// Nothing of it outlives the state manager, so stopping has nothing to undo.
    /// </summary>
    public sealed class OperatingProcedure : IOperatingProcedure
    {
        private readonly IApplicationStateManager _applicationStateManager;

        public OperatingProcedure(IApplicationStateManager applicationStateManager)
        {
            _applicationStateManager = applicationStateManager ?? throw new ArgumentNullException(nameof(applicationStateManager));
        }

        public void Start(PowerPointAdapter powerPointAdapter) => _applicationStateManager.Load();

        public void Stop()
        {
        }
    }
}
