/*
 * Holds a single constant, AddStepSize, equal to 10.
 */
using Dratanor.Oak.UI.Scaling;

namespace Dratanor.Oak.UI.Gizmos
{
    public static class GanttAxisAdjustmentConfig
    {
        public const double AddStepSize = 10;
    }
}
