/*
 * Bundles the standard, default and recent color themes with a font theme. The constructor throws
 * ArgumentNullException for any null argument, so all four properties are non-null on every
 * constructed Theme.
 */
using System;

namespace Dratanor.Oak.Core.Theming
{
	public sealed class Theme
	{
		public Theme(IColorTheme standardColorTheme, IColorTheme defaultColorTheme, IColorTheme recentColorTheme, IFontTheme fontTheme)
		{
			StandardColorTheme = standardColorTheme ?? throw new ArgumentNullException(nameof(standardColorTheme));
			DefaultColorTheme = defaultColorTheme ?? throw new ArgumentNullException(nameof(defaultColorTheme));
			RecentColorTheme = recentColorTheme ?? throw new ArgumentNullException(nameof(recentColorTheme));
			FontTheme = fontTheme ?? throw new ArgumentNullException(nameof(fontTheme));
		}

		public IColorTheme DefaultColorTheme { get; }
		public IFontTheme FontTheme { get; }
		public IColorTheme RecentColorTheme { get; }
		public IColorTheme StandardColorTheme { get; }
	}
}
