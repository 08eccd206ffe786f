using System.Windows.Media;

namespace Dratanor.Oak.Core.Theming
{
	/// <summary>
	/// Each color appears at most once; Add moves an existing color to the end instead of
	/// duplicating it.
	/// </summary>
	public interface IUpdateableColorTheme
	{
		/// <summary>Appends a color at the end of the theme. If the color already exists, it is moved to the end.</summary>
		/// <param name="color">The color to append.</param>
		void Add(Color color);

		/// <summary>Moves the color at the end of the theme. If the color already exists, it is moved to the end.</summary>
		/// <param name="color">The color to move.</param>
		bool TryMove(Color color);
	}
}
