namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    /// <summary>
    /// Sends the currently active slides in an email
    /// </summary>
    public sealed class SendSlidesInEmailShortBlueprint : SendSlidesInEmailBlueprintBase
    {
        /// <inheritdoc />
        public override string Name { get; } = "Send";
    }
}
