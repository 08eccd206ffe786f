/*
 * Wraps the entry a library has just removed; a null entry throws ArgumentNullException.
 */
using System;

namespace Dratanor.Data.EventArguments
{
	public class EntryRemovedEventArgs : EventArgs
	{
		public EntryRemovedEventArgs(DataEntry dataEntry)
		{
			if (dataEntry == null) {
				throw new ArgumentNullException(nameof(dataEntry));
			}

			DataEntry = dataEntry;
		}

		public DataEntry DataEntry { get; }
	}
}
