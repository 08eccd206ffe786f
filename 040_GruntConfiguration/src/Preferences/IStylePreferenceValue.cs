namespace Grunt.Configuration.Preferences;

/// <summary>
/// A style preference as the configuration hands it out, under its key.
/// </summary>
public interface IStylePreferenceValue
{
}
