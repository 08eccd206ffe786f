/*
 * Wraps a chart axis's tick labels, passing the number format through and wrapping the font.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    internal sealed class TickLabels : ITickLabels
    {
        private readonly PowerPoint.ITickLabels _coreTickLabels;

        public TickLabels(PowerPoint.ITickLabels coreTickLabels)
        {
            _coreTickLabels = coreTickLabels;
        }

        /// <summary>
        /// A new ChartFont wrapper is created on each access.
        /// </summary>
        public IChartFont Font => new ChartFont(_coreTickLabels.Font);

        public string NumberFormat => _coreTickLabels.NumberFormat;
    }
}
