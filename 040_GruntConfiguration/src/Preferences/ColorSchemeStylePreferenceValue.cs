using System;
using System.Collections.Immutable;

namespace Grunt.Configuration.Preferences;

/// <summary>
/// The colour schemes a user may pick from, and the one to use by default, if any.
/// </summary>
public sealed record ColorSchemeStylePreferenceValue(ImmutableArray<IColorSchemeValue> Schemes, Guid? DefaultSchemeKey) : IStylePreferenceValue;
