/*
 * Margin option that reports MarginPreset.Narrow and returns the same static value, 3.60, for all
 * four sides; SetMarginCommandHandler casts it to float.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public sealed class MarginNarrowOption : IMarginOption
    {
        private static double s_default = 3.60;

        public double Bottom => s_default;

        public double Left => s_default;

        public MarginPreset Preset => MarginPreset.Narrow;

        public double Right => s_default;

        public double Top => s_default;
    }
}
