/*
 * Builds the page-object selection states for one selection pipeline: a multi-selection state fed
 * directly by the pipeline, and a single-selection state derived from it. The same object serves
 * as both the dynamic and the static selection-state interface. Dispose releases only the multi
 * state's pipeline subscription.
 */
using System;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Selections;

namespace Dratanor.Oak.Core
{
    public sealed class SharedDynamicSelectionState : ISharedDynamicSelectionState, ISharedStaticSelectionState, IDisposable
    {
        private readonly MultiPageObjectSelectionState _multiPoState;
        private readonly SinglePageObjectSelectionState _singlePoState;


        public SharedDynamicSelectionState(ISelectionPipeline selectionPipeline)
        {
            _multiPoState = new MultiPageObjectSelectionState(selectionPipeline);
            // Must follow the multi state's creation, since it reads and subscribes to that state.
            _singlePoState = new SinglePageObjectSelectionState(_multiPoState);
        }

        /// <inheritdoc />
        public ISingleSelectionState<IPageObjectSelectionResult> PageObject => _singlePoState;

        /// <inheritdoc />
        public IMultiSelectionState<IPageObjectSelectionResult> PageObjects => _multiPoState;

        /// <inheritdoc />
        public void Dispose()
        {
            _multiPoState.Dispose();
        }
    }
}
