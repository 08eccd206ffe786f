using System;

namespace Grunt.Configuration.Preferences;

/// <summary>
/// One colour scheme of a ColorSchemeStylePreferenceValue.
/// </summary>
public interface IColorSchemeValue
{
    Guid Key { get; }

    string Name { get; }
}
