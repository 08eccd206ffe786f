namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// Turns the runtime setting of the given name on or off (the debug rendering toggle buttons
    /// bake one each).
    /// </summary>
    public sealed class ToggleRuntimeSettingCommand
    {
        public ToggleRuntimeSettingCommand(string settingName)
        {
            SettingName = settingName;
        }

        public string SettingName { get; }
    }
}
