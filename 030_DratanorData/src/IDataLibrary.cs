/*
 * Contract for a keyed collection of string-backed entries, with events reporting activation and
 * each added, altered or removed entry; Remove reports whether the entry was present.
 */
using System;
using System.Collections.Generic;
using Dratanor.Data.EventArguments;
using Dratanor.Events;
using Dratanor.Library.Serializable.References;

namespace Dratanor.Data
{
	public interface IDataLibrary
	{
		IEnumerable<DataEntry> Entries { get; }
		Key Key { get; }
		IEvent<IDataLibrary, EventArgs> Activated { get; }
		IEvent<IDataLibrary, EntryAddedEventArgs> EntryAdded { get; }
		IEvent<IDataLibrary, EntryAlteredEventArgs> EntryAltered { get; }
		IEvent<IDataLibrary, EntryRemovedEventArgs> EntryRemoved { get; }

		void Activate();
		void Add(string entry);
		bool Remove(DataEntry entry);
	}
}
