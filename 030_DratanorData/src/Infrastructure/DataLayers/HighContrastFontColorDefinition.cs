/*
 * Declares a memberless font color definition type implementing IFontColorDefinition.
 */
using System.Numerics;
using Grunt.Chromatics;

namespace Dratanor.Data.Infrastructure.DataLayers;

public sealed record HighContrastFontColorDefinition : IFontColorDefinition;
