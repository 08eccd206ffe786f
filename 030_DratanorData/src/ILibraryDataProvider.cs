/*
 * Contract for holding several libraries, tracking which one is active and finding the library
 * that owns a given entry.
 */
using System;
using System.Collections.Generic;
using Dratanor.Events;

namespace Dratanor.Data
{
	public interface ILibraryDataProvider
	{
		IDataLibrary ActiveLibrary { get; }
		IEnumerable<IDataLibrary> Libraries { get; }
		IEvent<ILibraryDataProvider, EventArgs> ActiveLibraryChanged { get; }

		bool Add(IDataLibrary library);
		IDataLibrary Create();
		bool Remove(IDataLibrary library);
		bool TryGet(DataEntry entry, out IDataLibrary library);
	}
}
