using Dratanor.Office.Primitives;

namespace Dratanor.Office.Augmentation
{
	/// <summary>
	/// A built-in host command whose running the add-in watches; its hotkeys report it under its id.
	/// </summary>
	public interface IOfficeCommand
	{
		RepurposedCommandID CommandID { get; }
	}
}
