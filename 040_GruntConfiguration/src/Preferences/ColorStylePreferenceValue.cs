/*
 * Wraps a colour as a style preference value, compared by value as a record.
 */
using Grunt.Chromatics;

namespace Grunt.Configuration.Preferences;

public sealed record ColorStylePreferenceValue(Color Color) : IStylePreferenceValue;
