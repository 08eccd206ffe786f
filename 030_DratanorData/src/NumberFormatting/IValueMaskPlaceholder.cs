namespace Dratanor.Data.NumberFormatting
{
	/// <summary>
	/// One placeholder of a number format's value mask (a digit, the decimal point or text).
	/// </summary>
	public interface IValueMaskPlaceholder
	{
	}
}
