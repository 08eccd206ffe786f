/*
 * Wraps a non-null core font and reads its name from that font on each access.
 */
using System;
using Dratanor.Office.Augmentation;


#pragma warning disable 1591


namespace Dratanor.PowerPoint.Augmentation
{
	sealed class Font : IFont
	{
		private readonly PowerPoint.IFont _coreFont;


		public Font(PowerPoint.IFont coreFont)
		{
			_coreFont = coreFont ?? throw new ArgumentNullException(nameof(coreFont));
		}


		public string Name => _coreFont.Name;
	}
}
