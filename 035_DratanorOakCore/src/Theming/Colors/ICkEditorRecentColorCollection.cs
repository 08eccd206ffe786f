/*
 * Recent color collection with a count, index access and Push to add a color.
 */
using Grunt.Chromatics;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Theming.Colors
{
	public interface ICkEditorRecentColorCollection : IColorCollection
	{
		int Count { get; }
		Color this[int index] { get; }
		void Push(Color color);
	}
}
