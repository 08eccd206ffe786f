/*
 * Wraps one shared dynamic selection state for a selection pipeline and returns that same object
 * as both the Dynamic and the Static view; Dispose passes through to it.
 */
using System;
using Dratanor.Oak.Core.Processes.Selection;

namespace Dratanor.Oak.Core
{
    public sealed class SharedSelectionState : ISharedSelectionState, IDisposable
    {
        private readonly SharedDynamicSelectionState _dynamic;

        public SharedSelectionState(ISelectionPipeline selectionPipeline)
        {
            _dynamic = new SharedDynamicSelectionState(selectionPipeline);
        }

        /// <inheritdoc />
        public ISharedDynamicSelectionState Dynamic => _dynamic;

        public ISharedStaticSelectionState Static => _dynamic;

        public void Dispose()
        {
            _dynamic.Dispose();
        }
    }
}
