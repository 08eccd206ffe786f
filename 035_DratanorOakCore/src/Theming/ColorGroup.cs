/*
 * Keeps a mutable collection of color packs and exposes it as a read-only observable view;
 * UpdateColors clears and refills that same collection in place, then reassigns Colors.
 */
using System;
using System.Collections.Generic;
using Dratanor.Library.Serializable.Collections;

namespace Dratanor.Oak.Core.Theming
{
	public sealed class ColorGroup : IColorGroup
	{
		private readonly RichCollection<IColorPack> _colors;

		public ColorGroup(IEnumerable<IColorPack> colors)
		{
			if (colors == null)
				throw new ArgumentNullException(nameof(colors));

			_colors = new RichCollection<IColorPack>(colors);
			Colors = _colors.ToReadOnly();
		}

		public IReadOnlyObservableCollection<IColorPack> Colors { get; private set; }

		public void UpdateColors(IEnumerable<IColorPack> colors)
		{
			_colors.Clear();

			foreach (var color in colors)
				_colors.Add(color);

			Colors = _colors.ToReadOnly();
		}
	}
}
