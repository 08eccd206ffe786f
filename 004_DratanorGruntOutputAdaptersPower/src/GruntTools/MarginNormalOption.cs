/*
 * Margin option for MarginPreset.Normal: Left and Right return 7.20 and Top and Bottom return
 * 3.60, so the sides get twice the vertical inset.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public sealed class MarginNormalOption : IMarginOption
    {
        private static double s_defaultX = 7.20;
        private static double s_defaultY = 3.60;

        public double Bottom => s_defaultY;

        public double Left => s_defaultX;

        public MarginPreset Preset => MarginPreset.Normal;

        public double Right => s_defaultX;

        public double Top => s_defaultY;
    }
}
