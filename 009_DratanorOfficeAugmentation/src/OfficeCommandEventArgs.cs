using System;

namespace Dratanor.Office.Augmentation
{
	/// <summary>
	/// A watched host command is about to run, or has run.
	/// </summary>
	public sealed class OfficeCommandEventArgs : EventArgs
	{
		public OfficeCommandEventArgs(IOfficeCommand command)
		{
			Command = command;
		}

		public IOfficeCommand Command { get; }
	}
}
