/*
 * Whether a shape keeps a fixed size or grows with its text vertically or horizontally.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public enum AutofitMode
    {
        Fixed,
        GrowWithTextVertical,
        GrowWithTextHorizontal
    }
}
