using System;
using Dratanor.Office.Primitives;

namespace Dratanor.Office.Augmentation.EventArguments
{
	/// <summary>
	/// A hotkey stood for a repurposed command; a subscriber that carries the command out sets
	/// Handled, so the key press goes no further.
	/// </summary>
	public sealed class HotkeyCommandEventArgs : EventArgs
	{
		public HotkeyCommandEventArgs(RepurposedCommandID repurposedCommandID)
		{
			RepurposedCommandID = repurposedCommandID;
		}

		public RepurposedCommandID RepurposedCommandID { get; }

		public bool Handled { get; set; }
	}
}
