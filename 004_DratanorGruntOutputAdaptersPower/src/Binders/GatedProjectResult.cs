namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    using Dratanor.Oak.Core.Processes;

    /// <summary>
    /// A pipeline result together with where its change came from, as the gated pipeline worked it
    /// out.
    /// </summary>
    public sealed record GatedProjectResult(ProjectResult Result, GatedProjectPipelineSource Source);
}
