/*
 * Selects whether an export leaves the presentation unchanged or bakes it.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Exporting
{
    public enum BakeSettings
    {
        NoChange,
        Bake
    }
}
