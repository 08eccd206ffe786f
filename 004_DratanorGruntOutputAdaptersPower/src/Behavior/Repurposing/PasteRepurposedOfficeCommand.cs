namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Repurposing
{
    /// <summary>
    /// Pastes repurposed Office content.
    /// </summary>
    public record PasteRepurposedOfficeCommand;
}
