/*
 * Wraps a core data label, passing ShowValue through and wrapping its font.
 */
namespace Dratanor.PowerPoint.Augmentation {
    internal sealed class DataLabel : IDataLabel {
        private readonly PowerPoint.IDataLabel _coreDataLabel;

        public DataLabel(PowerPoint.IDataLabel coreDataLabel) {
            _coreDataLabel = coreDataLabel;
        }

        /// <summary>
        /// A new ChartFont wrapper is created on each read.
        /// </summary>
        public IChartFont Font => new ChartFont(_coreDataLabel.Font);

        public bool ShowValue => _coreDataLabel.ShowValue;
    }
}
