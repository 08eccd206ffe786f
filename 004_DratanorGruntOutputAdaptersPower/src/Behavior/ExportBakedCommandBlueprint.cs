namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    /// <summary>
    /// Export presentation action
    /// </summary>
    public sealed class ExportBakedCommandBlueprint : ExportBakedCommandBlueprintBase
    {
        /// <inheritdoc />
        public override string Name { get; } = "Export Presentation";
    }
}
