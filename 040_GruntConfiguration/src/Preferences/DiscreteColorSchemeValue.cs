using System;
using System.Collections.Immutable;
using Grunt.Chromatics;

namespace Grunt.Configuration.Preferences;

/// <summary>
/// A colour scheme made of a fixed list of colours.
/// </summary>
public sealed record DiscreteColorSchemeValue(Guid Key, string Name, ImmutableArray<Color> Colors) : IColorSchemeValue;
