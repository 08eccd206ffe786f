/*
 * Pairs a color scheme with a command, exposed as ChangeColorSchemeCommand; the constructor
 * rejects null for either.
 */
using System;
using System.Windows.Input;

namespace Dratanor.Oak.Core.Theming
{
	public sealed class ColorSchemeWrapper
	{
		public ColorSchemeWrapper(IColorScheme colorScheme, ICommand setColorSchemeCommand)
		{
			ColorScheme = colorScheme ?? throw new ArgumentNullException(nameof(colorScheme));
			ChangeColorSchemeCommand = setColorSchemeCommand ?? throw new ArgumentNullException(nameof(setColorSchemeCommand));
		}

		public ICommand ChangeColorSchemeCommand { get; }
		public IColorScheme ColorScheme { get; }
	}
}
