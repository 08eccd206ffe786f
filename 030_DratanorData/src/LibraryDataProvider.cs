/*
 * Holds a set of libraries, a map from entries to their libraries, and the currently active
 * library. A library becomes active when it raises its own Activated event, which the provider
 * hears through a weak subscription made whenever a library is added. Removing a library clears it
 * as active if needed and drops its entries from the map. The serializer restores all three fields
 * and resubscribes.
 */
using System;
using System.Collections.Generic;
using Dratanor.Events;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data
{
	public class LibraryDataProvider : ILibraryDataProvider
	{
		#region Fields

		/// <summary>
		/// Entries are added only in Parse, so TryGet finds entries of libraries passed to the
		/// constructor or restored by the serializer.
		/// </summary>
		private readonly Dictionary<DataEntry, IDataLibrary> _entryMap = new Dictionary<DataEntry, IDataLibrary>();
		private readonly HashSet<IDataLibrary> _libraries = new HashSet<IDataLibrary>();

		private IDataLibrary _activeLibrary;

		private EventSource<ILibraryDataProvider, EventArgs> _activeLibraryChanged;
		private EventListener _listener;

		#endregion

		#region Constructors

		public LibraryDataProvider()
		{
		}

		public LibraryDataProvider(IEnumerable<IDataLibrary> libraries)
		{
			if (libraries == null) {
				throw new ArgumentNullException(nameof(libraries));
			}

			Parse(libraries);
		}

		#endregion

		#region Properties

		public IDataLibrary ActiveLibrary { get { return _activeLibrary; } private set { _activeLibrary = value; } }
		public IEnumerable<IDataLibrary> Libraries { get { return _libraries; } }
		public IEvent<ILibraryDataProvider, EventArgs> ActiveLibraryChanged { get { return _activeLibraryChanged.Get(); } }

		#endregion

		#region Methods

		private void AddLibrary(IDataLibrary dataLibrary)
		{
			_libraries.Add(dataLibrary);
			AddListener(dataLibrary);
		}

		private void AddListener(IDataLibrary dataLibrary)
		{
			_listener.SubscribeWeak(dataLibrary.Activated, LibraryOnLibraryActivated);
		}

		private void LibraryOnLibraryActivated(IDataLibrary sender, EventArgs args)
		{
			// Remove does not unsubscribe, so a removed library can still raise Activated here;
			// this check keeps it from becoming active.
			if (!_libraries.Contains(sender)) {
				return;
			}

			SetActiveLibrary(sender);
		}

		private void Parse(IEnumerable<IDataLibrary> libraries)
		{
			foreach (var library in libraries) {
				// Libraries already held are skipped, so a duplicate in the input adds nothing and
				// maps no entries twice.
				if (_libraries.Contains(library)) {
					continue;
				}

				AddLibrary(library);

				foreach (var entry in library.Entries) {
					// Dictionary.Add throws ArgumentException if the same entry already maps to
					// another library.
					_entryMap.Add(entry, library);
				}
			}
		}

		private void SetActiveLibrary(IDataLibrary library)
		{
			// Reference comparison: reactivating the current library raises no event, and passing
			// null clears the selection.
			if (ActiveLibrary == library) {
				return;
			}

			ActiveLibrary = library;
			_activeLibraryChanged.Raise(this, EventArgs.Empty);
		}

		public bool Add(IDataLibrary library)
		{
			if (_libraries.Contains(library)) {
				return false;
			}

			AddLibrary(library);
			return true;
		}

		public IDataLibrary Create()
		{
			IDataLibrary library = new DataLibrary();
			AddLibrary(library);
			return library;
		}

		public bool Remove(IDataLibrary library)
		{
			var found = _libraries.Remove(library);

			if (found) {

				if (ActiveLibrary == library) {
					SetActiveLibrary(null);
				}

				// Keys are gathered first because removing from a dictionary while enumerating it
				// throws InvalidOperationException.
				IList<DataEntry> entries = new List<DataEntry>();

				foreach (var entry in _entryMap) {
					if (entry.Value == library) {
						entries.Add(entry.Key);
					}
				}

				foreach (var entry in entries) {
					_entryMap.Remove(entry);
				}
			}

			return found;
		}

		public bool TryGet(DataEntry entry, out IDataLibrary library)
		{
			return _entryMap.TryGetValue(entry, out library);
		}

		#endregion

		#region Serializer

		public sealed class Serializer : CompositeSerializer<LibraryDataProvider>
		{
			protected override void Configure()
			{
				SkipConstructor = true;

				RegisterMember<HashSet<IDataLibrary>>(0, "_libraries");
				RegisterMember<Dictionary<DataEntry, IDataLibrary>>(1, "_entryMap");
				RegisterMember<IDataLibrary>(3, "_activeLibrary");

				// The listener is not a stored member, so Activated subscriptions are rebuilt for
				// each restored library.
				SetCallbackAfterDeserialization(instance =>
				{
					foreach (var library in instance.Libraries) {
						instance.AddListener(library);
					}

					return instance;
				});
			}
		}
		#endregion
	}
}
