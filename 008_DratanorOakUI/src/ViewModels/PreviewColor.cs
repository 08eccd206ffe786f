/*
 * Immutable pair of optional color pointers, manual and automatic, plus a mode that decides which
 * one Current returns. The With methods return a copy with one pointer replaced and the mode kept.
 */
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.UI.ViewModels
{
	public struct PreviewColor
	{
		public PreviewColor(IColorPointer? manual, IColorPointer? automatic, PreviewMode mode)
		{
			Manual = manual;
			Automatic = automatic;
			Mode = mode;
		}

		public IColorPointer? Automatic { get; }
		/// <summary>
		/// Any mode other than Automatic yields Manual, so Current is null when the chosen pointer
		/// is unset.
		/// </summary>
		public IColorPointer? Current => Mode == PreviewMode.Automatic ? Automatic : Manual;

		public IColorPointer? Manual { get; }
		public PreviewMode Mode { get; }

		public PreviewColor WithAutomatic(IColorPointer? value)
		{
			return new PreviewColor(Manual, value, Mode);
		}

		public PreviewColor WithManual(IColorPointer? value)
		{
			return new PreviewColor(value, Automatic, Mode);
		}
	}
}
