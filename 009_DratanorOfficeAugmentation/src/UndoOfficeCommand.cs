namespace Dratanor.Office.Augmentation
{
	/// <summary>
	/// The host's Undo.
	/// </summary>
	public sealed class UndoOfficeCommand : IOfficeCommand
	{
	}
}
