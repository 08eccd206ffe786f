namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    /// <summary>
    /// Sends the currently active slides in an email
    /// </summary>
    public sealed class SendSlidesInEmailBlueprint : SendSlidesInEmailBlueprintBase
    {
        /// <inheritdoc />
        public override string Name { get; } = "Send slide in email";
    }
}
