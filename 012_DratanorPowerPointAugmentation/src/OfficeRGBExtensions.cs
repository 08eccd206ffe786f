using Dratanor.Office.Augmentation.Types;

namespace Dratanor.PowerPoint.Augmentation
{
    /// <summary>
    /// Converts between the host's colours and the add-in's; the host's carry no alpha, so they
    /// convert to opaque colours and any alpha is dropped on the way back.
    /// </summary>
    public static class OfficeRGBExtensions
    {
        public static global::Grunt.Chromatics.Color ToColor(this OfficeRGB color) =>
            global::Grunt.Chromatics.Color.FromRgb(color.R, color.G, color.B);

        public static OfficeRGB ToOfficeRGB(this global::Grunt.Chromatics.Color color) =>
            OfficeRGB.FromRGB(color.R, color.G, color.B);
    }
}
