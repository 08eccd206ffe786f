/*
 * Force-synchronizes one unselected shape of the active slide per tick, visiting shapes in turn
 * with a cursor kept across ticks. The result carries the unselected count.
 */
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.PowerPoint.Augmentation.Synchronization
{
    internal sealed class UnselectedShapeWorker : ISynchronizationWorker
    {
        private int _currentIndex;

        SynchronizationTickResult ISynchronizationWorker.Tick(IApplicationWindowInternal window)
        {
            IDocumentWindowInternal documentWindow = window.DocumentWindow;
            if (documentWindow == null)
            {
                return SynchronizationTickResult.None;
            }

            ISlideInternal slide = documentWindow.ActiveSlide;
            if (slide == null)
            {
                return SynchronizationTickResult.None;
            }

            // The list is rebuilt each tick from the slide's shapes minus the selection, so its
            // order follows HashSet enumeration.
            IReadOnlyList<IObject> unselectedShapes = new HashSet<IObject>(slide.Shapes).Except(documentWindow.Selection.GetSelectedObjects()).ToArray();
            if (unselectedShapes.Count == 0)
            {
                return SynchronizationTickResult.None;
            }

            // Example: with the cursor at 4 and only 2 unselected shapes, the cursor resets to 0.
            if (unselectedShapes.Count <= _currentIndex)
            {
                _currentIndex = 0;
            }

            try
            {
                unselectedShapes[_currentIndex].ForceSynchronize();
            }
            catch (Office.Exceptions.InvalidObjectException)
            {
                throw new PriorOutOfSyncException();
            }

            _currentIndex++;
            return new SynchronizationTickResult(unselectedShapes.Count);
        }
    }
}
