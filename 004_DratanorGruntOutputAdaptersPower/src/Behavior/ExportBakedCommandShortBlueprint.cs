namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    /// <summary>
    /// Bake presentation command
    /// </summary>
    public sealed class ExportBakedCommandShortBlueprint : ExportBakedCommandBlueprintBase
    {
        /// <inheritdoc />
        public override string Name { get; } = "Export";
    }
}
