/*
 * Names the side, Grunt or PowerPoint, that a gated pipeline result is attributed to.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    public enum GatedProjectPipelineSource
    {
        Grunt,
        PowerPoint,
    }
}
