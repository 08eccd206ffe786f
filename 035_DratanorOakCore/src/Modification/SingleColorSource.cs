/*
 * Color source that returns its one stored color for every series, ignoring index and count.
 */
using System.Windows.Media;

namespace Dratanor.Oak.Core.Modification
{
	public sealed class SingleColorSource : IColorSource
	{
		private readonly Color _color;

		public SingleColorSource(Color color)
		{
			_color=color;
		}

		public Color GetColor(int seriesIndex, int seriesCount)
		{
			return _color;
		}
	}
}
