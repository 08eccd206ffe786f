/*
 * Names where a hit test landed along an edge: left, middle or right.
 */
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.UI.Gizmos.Common;
using Dratanor.Input;

namespace Dratanor.Oak.UI.Gizmos
{
    public enum ProcessHitTestEdgeResult
    {
        Left,
        Middle,
        Right,
    }
}
