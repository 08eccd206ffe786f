/*
 * Margin option that reports MarginPreset.None and returns 0.0 for every side, so applying it sets
 * all four text frame margins to zero.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public sealed class MarginNoneOption : IMarginOption
    {
        private static double s_default = 0.0;

        public double Bottom => s_default;

        public double Left => s_default;

        public MarginPreset Preset => MarginPreset.None;

        public double Right => s_default;

        public double Top => s_default;
    }
}
