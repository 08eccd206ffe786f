/*
 * Pairs a repurposed command ID with the hotkey that triggers it, and exposes both through
 * read-only properties set at construction.
 */
using Dratanor.Input;
using Dratanor.Office.Primitives;

namespace Dratanor.Office.Augmentation
{
	public class HotkeyRepurposedCommand : IHotkeyCommand
	{
		public HotkeyRepurposedCommand(RepurposedCommandID repurposedCommandID, Hotkey hotkey)
		{
			RepurposedCommandID = repurposedCommandID;
			Hotkey   = hotkey;
		}

		public Hotkey Hotkey { get; }
		public RepurposedCommandID RepurposedCommandID { get; }
	}
}
