/*
 * Wraps a core chart point and exposes its interior color index and its format.
 */
namespace Dratanor.PowerPoint.Augmentation {
    using System;

    internal class DataPoint : IPoint {
        private readonly PowerPoint.IPoint _corePoint;

        public DataPoint(PowerPoint.IPoint corePoint) {
            _corePoint = corePoint ?? throw new ArgumentNullException(nameof(corePoint));
        }

        /// <summary>
        /// Reads Interior.ColorIndex. If the core returns DBNull, the result is null. If the read
        /// throws any exception, the getter returns -4142 instead of propagating it.
        /// </summary>
        public int? ColorSchemeIndex {
            get {
                try {
                    var colorSchemeIndex = _corePoint.Interior.ColorIndex;

                    return Convert.IsDBNull(colorSchemeIndex)
                        ? null
                        : (int) colorSchemeIndex;
                } catch {
                    return -4142;
                }
            }
        }

        /// <summary>
        /// A new ChartFormat wrapper is created on each read.
        /// </summary>
        public IChartFormat Format => new ChartFormat(_corePoint.Format);
    }
}
