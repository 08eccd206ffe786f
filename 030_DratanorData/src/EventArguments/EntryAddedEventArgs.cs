/*
 * Wraps the entry a library has just added; a null entry throws ArgumentNullException.
 */
using System;
namespace Dratanor.Data.EventArguments
{
	public class EntryAddedEventArgs : EventArgs
	{
		public EntryAddedEventArgs(DataEntry dataEntry)
		{
			if (dataEntry == null) {
				throw new ArgumentNullException(nameof(dataEntry));
			}

			DataEntry = dataEntry;
		}

		public DataEntry DataEntry { get; }
	}
}
