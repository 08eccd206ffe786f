/*
 * Indexed recent colors with a count and Push to add one.
 */
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Theming;

public interface IRecentColorCollection : IColorCollection
{
	int Count { get; }
	Color this[int index] { get; }
	void Push(Color color);
}
