using Dratanor.Office.Primitives;

namespace Dratanor.Office.Augmentation
{
	/// <summary>
	/// The host's Undo.
	/// </summary>
	public sealed class UndoOfficeCommand : IOfficeCommand
	{
		public RepurposedCommandID CommandID => RepurposedCommandID.Undo;
	}
}
