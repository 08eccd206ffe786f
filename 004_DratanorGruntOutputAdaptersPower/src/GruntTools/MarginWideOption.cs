/*
 * Margin option for MarginPreset.Wide: all four sides return 10.8, which is three times the Narrow
 * value of 3.60.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public sealed class MarginWideOption : IMarginOption
    {
        private static double s_default = 10.8;

        public double Bottom => s_default;

        public double Left => s_default;

        public MarginPreset Preset => MarginPreset.Wide;

        public double Right => s_default;

        public double Top => s_default;
    }
}
