/*
 * Ways to distribute shapes: by targets, or while respecting constraints.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public enum DistributeMode
    {
        ByTargets,
        RespectConstraints
    }
}
