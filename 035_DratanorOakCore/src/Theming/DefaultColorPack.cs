/*
 * A color pack that holds only the base color it is given.
 */
using System.Windows.Media;

namespace Dratanor.Oak.Core.Theming
{
	public class DefaultColorPack : IColorPack
	{
		public DefaultColorPack(Color color)
		{
			BaseColor = color;
		}

		public Color BaseColor { get; }
	}
}
