/*
 * Wraps a double as a style preference value, with record value equality.
 */
namespace Grunt.Configuration.Preferences;

public sealed record DoubleStylePreferenceValue(double Value) : IStylePreferenceValue;
