/*
 * Converts between WPF's System.Windows.Media.Color and the Chromatics Color by copying the alpha,
 * red, green and blue channels unchanged in each direction.
 */
using Grunt.Chromatics;

namespace Dratanor.Library.Extensions
{
    public static class WpfColorExtensions
    {
        public static Color ToColor(this System.Windows.Media.Color wpfColor)
        {
            return Color.FromArgb(wpfColor.A, wpfColor.R, wpfColor.G, wpfColor.B);
        }

        public static System.Windows.Media.Color ToWpf(this Color color)
        {
            return System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
        }
    }
}
