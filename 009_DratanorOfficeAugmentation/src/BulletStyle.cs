namespace Dratanor.Office.Augmentation
{
	/// <summary>
	/// The bullet the add-in puts before a paragraph.
	/// </summary>
	public enum BulletStyle
	{
		None,
		Bullet,
		Dash,
		RomanNumbers,
		ArabicNumbers,
		AlphabeticallyLowercase,
		Arrow
	}
}
