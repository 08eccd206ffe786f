/*
 * Turns a pattern into a brush: a solid pattern fills with the given colour, and a hatch pattern
 * uses its style over the given background, or white when none is passed. Any other pattern, null
 * included, throws NotSupportedException.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.SyntaxStructure.Converters;

#pragma warning disable S2325
public static class PatternConverter
{
	#region  Public Methods 

	public static IBrush CreateBrush(IPattern pattern, Color fill, Color? hatchBackground = null) => pattern switch
	{
		SolidPattern => new SolidColorBrush(fill),
		HatchPattern hatched => new HatchBrush(hatched.Style, fill, hatchBackground ?? Colors.White),
		_ => throw new NotSupportedException($"Unsupported pattern: [{pattern?.GetType().ToString() ?? "<null>"}]")
	};
	#endregion
}
#pragma warning restore S2325
