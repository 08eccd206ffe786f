/*
 * Keeps an unordered set of data entries and forwards each entry's content changes as the
 * library's own EntryAltered event. Add wraps a string in a new entry, subscribes weakly to its
 * updates and raises EntryAdded. Remove unsubscribes and raises EntryRemoved only when the entry
 * was present. Activate just raises Activated for whoever listens, such as a provider choosing its
 * active library.
 */
using System;
using System.Collections.Generic;
using Dratanor.Data.EventArguments;
using Dratanor.Events;
using Dratanor.Library.Serializable.References;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data
{
	public class DataLibrary : IDataLibrary
	{
		#region Fields

		/// <summary>
		/// DataEntry does not override equality, so the set compares by reference: adding "x" twice
		/// yields two distinct entries.
		/// </summary>
		private readonly HashSet<DataEntry> _entries;
		private readonly Key _key;

		private EventSource<IDataLibrary, EventArgs> _activated;
		private EventSource<IDataLibrary, EntryAddedEventArgs> _entryAdded;
		private EventSource<IDataLibrary, EntryAlteredEventArgs> _entryAltered;
		private EventSource<IDataLibrary, EntryRemovedEventArgs> _entryRemoved;

		private EventListener _listener;

		#endregion

		#region Constructors

		public DataLibrary()
		{
			_entries = new HashSet<DataEntry>();
			_key = Key.CreateUnique();
		}

		public DataLibrary(IEnumerable<string> intialEntries)
			: this()
		{
			if (intialEntries == null) {
				throw new ArgumentNullException(nameof(intialEntries));
			}

			// Each string goes through Add, so a null element makes construction throw
			// ArgumentNullException.
			foreach (var initialEntry in intialEntries) {
				Add(initialEntry);
			}
		}

		#endregion

		#region Properties

		public IEnumerable<DataEntry> Entries => _entries;
		public Key Key => _key;
		public IEvent<IDataLibrary, EventArgs> Activated => _activated.Get();
		public IEvent<IDataLibrary, EntryAddedEventArgs> EntryAdded => _entryAdded.Get();
		public IEvent<IDataLibrary, EntryAlteredEventArgs> EntryAltered => _entryAltered.Get();
		public IEvent<IDataLibrary, EntryRemovedEventArgs> EntryRemoved => _entryRemoved.Get();

		#endregion

		#region Methods

		private void AddListener(DataEntry entry)
		{
			_listener.SubscribeWeak<DataEntry, DateEntryUpdatedEventArgs>(entry.ContentUpdated, EntryOnContentUpdated);
		}

		private void EntryOnContentUpdated(DataEntry sender, DateEntryUpdatedEventArgs eventargs)
		{
			_entryAltered.Raise(this, new EntryAlteredEventArgs(eventargs.OldContent, eventargs.NewContent, eventargs.Sender, this));
		}

		private void OnEntryAdded(DataEntry entry)
		{
			// Subscribing before raising EntryAdded means an update made by an EntryAdded handler
			// is already forwarded as EntryAltered.
			AddListener(entry);
			_entryAdded.Raise(this, new EntryAddedEventArgs(entry));
		}

		private void OnEntryRemoved(DataEntry entry)
		{
			// Unsubscribing stops later updates to the removed entry from surfacing as
			// EntryAltered on this library.
			_listener.Unsubscribe<DataEntry, DateEntryUpdatedEventArgs>(entry.ContentUpdated, EntryOnContentUpdated);
			_entryRemoved.Raise(this, new EntryRemovedEventArgs(entry));
		}

		public void Activate()
		{
			_activated.Raise(this, EventArgs.Empty);
		}

		public void Add(string entry)
		{
			var dataEntry = new DataEntry(entry);
			_entries.Add(dataEntry);
			OnEntryAdded(dataEntry);
		}

		public bool Remove(DataEntry entry)
		{
			var found = _entries.Remove(entry);

			if (found) {
				OnEntryRemoved(entry);
			}

			return found;
		}

		#endregion

		#region Serializer

		public sealed class Serializer : CompositeSerializer<DataLibrary>
		{
			protected override void Configure()
			{
				SkipConstructor = true;

				RegisterMember<HashSet<DataEntry>>(0, "_entries");
				RegisterMember<Key>(1, "_key");

				// Only _entries and _key are stored, not the listener, so the subscriptions to
				// each entry's updates are rebuilt after loading.
				SetCallbackAfterDeserialization(instance =>
				{
					foreach (var entry in instance._entries) {
						instance.AddListener(entry);
					}

					return instance;
				});
			}
		}
		#endregion
	}
}
