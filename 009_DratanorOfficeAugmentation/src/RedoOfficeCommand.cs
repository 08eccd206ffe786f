using Dratanor.Office.Primitives;

namespace Dratanor.Office.Augmentation
{
	/// <summary>
	/// The host's Redo.
	/// </summary>
	public sealed class RedoOfficeCommand : IOfficeCommand
	{
		public RepurposedCommandID CommandID => RepurposedCommandID.Redo;
	}
}
