/*
 * Internal drag callbacks: started, moved and completed, the last two with horizontal and vertical
 * deltas, or canceled.
 */
using Dratanor.Library.Geometry;
using Dratanor.Oak.UI.Gizmos.Common;

namespace Dratanor.Oak.UI.Gizmos.Resizing
{
    interface IResizeDragHandler
    {
        void OnCanceled();

        void OnCompleted(double horizontalDelta, double verticalDelta);

        void OnMoved(double horizontalDelta, double verticalDelta);
        void OnStarted();
    }
}
