/*
 * Read-only wrapper that passes gap width and overlap straight through from a core chart group.
 */
namespace Dratanor.PowerPoint.Augmentation {
    internal sealed class ChartGroup : IChartGroup {
        private readonly PowerPoint.IChartGroup _coreChartGroup;

        public ChartGroup(PowerPoint.IChartGroup coreChartGroup) {
            _coreChartGroup = coreChartGroup;
        }

        public int GapWidth => _coreChartGroup.GapWidth;

        public int Overlap => _coreChartGroup.Overlap;
    }
}
