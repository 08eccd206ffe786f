namespace Dratanor.PowerPoint.Augmentation {
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Wraps a core chart-group collection and turns each core group into a ChartGroup as it is
    /// read.
    /// </summary>
    internal sealed class ChartGroups : IChartGroups {
        private readonly PowerPoint.IChartGroups _coreChartGroups;


        public ChartGroups(PowerPoint.IChartGroups coreChartGroups) {
            _coreChartGroups = coreChartGroups;
        }

        public int Count => _coreChartGroups.Count;

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// Wrappers are created lazily during enumeration, and each enumeration creates fresh ones.
        /// </summary>
        public IEnumerator<IChartGroup> GetEnumerator() => 
            _coreChartGroups.Select(x => new ChartGroup(x)).GetEnumerator();

        /// <summary>
        /// The index goes to the core unchanged, so its base follows the core collection.
        /// </summary>
        public IChartGroup Item(int index) => new ChartGroup(_coreChartGroups.Item(index));
    }
}
