/*
 * Read-only indexed list of custom colors with a count.
 */
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Theming;

public interface ICustomColorCollection : IColorCollection
{
	int Count { get; }
	Color this[int index] { get; }
}
