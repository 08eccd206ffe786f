/*
 * Shares one DefaultPlotSeriesSettings object, made once by the static field initializer.
 */
namespace Dratanor.Oak.Core.Chart
{
    public static class PlotSeriesSettings
    {
        public static IPlotSeriesSettings Default => s_default;

        private static IPlotSeriesSettings s_default = new DefaultPlotSeriesSettings();
    }
}
