/*
 * Runs presentation writes at once while the presentation is editable and queues them otherwise,
 * replaying the queue in order once editing is possible again. It listens to edit-state changes,
 * dropping repeated states and starting with None. A flag shared by Write and the state handler
 * decides whether a write runs or is queued. The queue is drained under a lock, and a failure
 * during that replay is logged rather than raised. Dispose drops pending writes and stops
 * listening.
 */
using Dratanor.Foundation;
using Dratanor.Logging;
using Dratanor.PowerPoint.Augmentation;
using System;
using System.Collections.Generic;
using System.Reactive.Linq;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    public sealed class PresentationWriteBuffer : IPresentationWriteBuffer, IDisposable
    {
        private readonly object _lock = new object();
        private readonly IPresentation _presentation;
        private readonly Queue<Action> _writeQueue = new Queue<Action>();
        private readonly IDisposable _subscription;

        /// <summary>
        /// Its starting value is replaced as soon as the subscription delivers the initial None
        /// state.
        /// </summary>
        private InterlockedBoolean _writeImmediately = new InterlockedBoolean(true);

        public PresentationWriteBuffer(IPresentation presentation)
        {
            _presentation = presentation;
            _subscription = presentation.PresentationEditStateChanged
                .DistinctUntilChanged()
                .StartWith(PresentationEditState.None)
                .Subscribe(OnPresentationEditStateChanged);
        }

        private void Flush()
        {
            lock (_lock)
            {
                while (!_writeQueue.IsEmpty())
                {
                    // Writes run in the order they were queued; if one throws, the loop stops and
                    // the later writes stay queued.
                    _writeQueue.Dequeue()();
                }
            }
        }

        private void OnPresentationEditStateChanged(PresentationEditState presentationEditState)
        {
            // Captures whether writes were being queued before this state change; only then, and
            // only when the new state is editable, is a flush needed.
            bool prev = !_writeImmediately.Value;
            // The flag is set from the new state's editability, so a non-editable state switches
            // Write to queuing.
            _writeImmediately.CompareExchangeTo(presentationEditState.IsActuallyEditable());
            if (prev && presentationEditState.IsActuallyEditable())
            {
                try
                {
                    Flush();
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);
                }
            }
        }

        #region Implementation of IDisposable

        public void Dispose()
        {
            // Pending writes are discarded, not run.
            _writeQueue.Clear();
            _subscription.Dispose();
        }

        #endregion Implementation of IDisposable

        #region Implementation of IPresentationWriteBuffer

        public void Write(Action write)
        {
            // While editable, the write runs on the caller's thread and never touches the queue.
            if (_writeImmediately.Value)
            {
                write();
                return;
            }

            lock (_lock)
            {
                _writeQueue.Enqueue(write);
            }
        }

        #endregion Implementation of IPresentationWriteBuffer
    }
}
