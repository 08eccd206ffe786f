/*
 * Synchronizes one selected shape per tick, stepping through the current selection with a cursor
 * kept across ticks. If an ObjectBase reports changed bounds, the bounds of every other selected
 * ObjectBase are refreshed as well. Other shapes are force-synchronized. The tick result carries
 * the selection size.
 */
using System.Collections.Immutable;

namespace Dratanor.PowerPoint.Augmentation.Synchronization
{
    internal sealed class SelectedShapeWorker : ISynchronizationWorker
    {
        /// <summary>
        /// Index of the next shape to visit; it can run past the end when the selection shrinks, so
        /// Tick wraps it to zero.
        /// </summary>
        private int _currentIndex;

        private void SynchronizeAllSelectedBounds(ImmutableArray<IObject> selectedShapes)
        {
            for (int i = 0; i < selectedShapes.Length; i++)
            {
                // The shape at the cursor was already fully synchronized by Tick.
                if (i == _currentIndex)
                {
                    continue;
                }

                if (selectedShapes[i] is ObjectBase observableObject)
                {
                    observableObject.SynchronizeBounds();
                }
            }
        }

        SynchronizationTickResult ISynchronizationWorker.Tick(IApplicationWindowInternal window)
        {
            IDocumentWindowInternal documentWindow = window.DocumentWindow;
            if (documentWindow == null)
            {
                return SynchronizationTickResult.None;
            }

            ImmutableArray<IObject> selectedShapes = documentWindow.Selection.GetSelectedObjects();
            if (selectedShapes.Length == 0)
            {
                return SynchronizationTickResult.None;
            }

            if (selectedShapes.Length <= _currentIndex)
            {
                _currentIndex = 0;
            }

            IObject shape = selectedShapes[_currentIndex];
            
            try
            {
                if (shape is ObjectBase observableObject)
                {
                    SynchronizationResult result = observableObject.Synchronize();
                    if (result.HasFlag(SynchronizationResult.Bounds))
                    {
                        SynchronizeAllSelectedBounds(selectedShapes);
                    }
                }
                else
                {
                    shape.ForceSynchronize();
                }
            }
            catch (Office.Exceptions.InvalidObjectException)
            {
                throw new PriorOutOfSyncException();
            }

            // The cursor advances only after success, so a thrown exception leaves it on the same
            // shape for the next tick.
            _currentIndex++;
            return new SynchronizationTickResult(selectedShapes.Length);
        }
    }
}
