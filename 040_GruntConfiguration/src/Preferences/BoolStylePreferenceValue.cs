/*
 * Wraps a boolean as a style preference value, with record value equality.
 */
namespace Grunt.Configuration.Preferences;

public sealed record BoolStylePreferenceValue(bool Value) : IStylePreferenceValue;
