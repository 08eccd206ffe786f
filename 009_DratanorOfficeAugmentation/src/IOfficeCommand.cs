namespace Dratanor.Office.Augmentation
{
	/// <summary>
	/// A built-in host command whose running the add-in watches.
	/// </summary>
	public interface IOfficeCommand
	{
	}
}
