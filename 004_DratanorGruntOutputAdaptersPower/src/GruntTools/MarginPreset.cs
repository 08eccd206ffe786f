/*
 * Named margin presets: none, narrow, normal and wide.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public enum MarginPreset
    {
        None,
        Narrow,
        Normal,
        Wide
    }
}
