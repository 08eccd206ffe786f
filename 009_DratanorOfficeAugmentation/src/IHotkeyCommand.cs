/*
 * Binds one hotkey to the repurposed command it triggers.
 */
using Dratanor.Input;
using Dratanor.Office.Primitives;

namespace Dratanor.Office.Augmentation
{
	public interface IHotkeyCommand
	{
		Hotkey             Hotkey { get; }
		RepurposedCommandID RepurposedCommandID { get; }
	}
}
