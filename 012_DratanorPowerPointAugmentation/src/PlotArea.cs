/*
 * Presents a core plot area through the augmentation interface. Each position and size property
 * reads the wrapped core object on every access, so nothing is cached and values follow the core's
 * current layout.
 */
using Dratanor.PowerPoint;

namespace Dratanor.PowerPoint.Augmentation
{
    internal sealed class PlotArea : IPlotArea
    {
        private readonly Dratanor.PowerPoint.IPlotArea _corePlotArea;

        /// <summary>
        /// The argument is stored without a null check, so a null core object fails only when a
        /// property is first read.
        /// </summary>
        public PlotArea(Dratanor.PowerPoint.IPlotArea coreChartArea)
        {
            _corePlotArea = coreChartArea;
        }

        public double Height => _corePlotArea.Height;

        public double InsideHeight => _corePlotArea.InsideHeight;

        public double InsideLeft => _corePlotArea.InsideLeft;

        public double InsideTop => _corePlotArea.InsideTop;

        public double InsideWidth => _corePlotArea.InsideWidth;

        public double Left => _corePlotArea.Left;

        public double Top => _corePlotArea.Top;

        public double Width => _corePlotArea.Width;
    }
}
