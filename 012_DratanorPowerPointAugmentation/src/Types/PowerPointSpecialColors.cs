namespace Dratanor.PowerPoint.Augmentation.Types
{
	/// <summary>
	/// Lists special color values; None, with value zero, is the only member.
	/// </summary>
	internal enum PowerPointSpecialColors
	{
		None = 0
	}
}
