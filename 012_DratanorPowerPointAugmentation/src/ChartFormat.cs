/*
 * Wraps a core chart format and hands out fill and line wrappers over it.
 */
namespace Dratanor.PowerPoint.Augmentation {
    internal sealed class ChartFormat : IChartFormat {
        private readonly PowerPoint.IChartFormat _coreFormat;

        public ChartFormat(PowerPoint.IChartFormat coreFormat) {
            _coreFormat = coreFormat;
        }

        /// <summary>
        /// Each read builds a new FillFormat, so two reads do not return the same object.
        /// </summary>
        public IFillFormat Fill => new FillFormat(_coreFormat.Fill);

        public ILineFormat Line => new LineFormat(_coreFormat.Line);
    }
}
