/*
 * Wraps a keyed map of data service results. The collection enumerates the services themselves and
 * offers lookups of whole results by key. Equals compares the maps entry by entry. IsDataEqual
 * instead uses data-level equality on the entries.
 */
using Dratanor.Data.DataServices;
using System.Collections;
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Processes;

public sealed class DataServiceCollectionResult(
	ImmutableDictionary<DataServiceKey, DataServiceResult> data)
	: IDataEquatable<DataServiceCollectionResult>, IEnumerable<IDataService>
{
	private readonly ImmutableDictionary<DataServiceKey, DataServiceResult> _data = data;

	#region IEnumerable implementation
	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
	#endregion
	
	#region Equality
	public bool Equals(DataServiceCollectionResult? other)
	{
		if (other is null)
			return false;

		if (ReferenceEquals(this, other))
			return true;

		return other._data.IsSequenceEqual(_data);
	}
	
	public override bool Equals(object? obj)
	{
		return Equals(obj as DataServiceCollectionResult);
	}

	public IEnumerator<IDataService> GetEnumerator()
	{
		// Enumeration yields the DataService of each result, in the dictionary's own order rather
		// than in insertion order.
		return _data.Values.Select(x => x.DataService).GetEnumerator();
	}

	public override int GetHashCode()
	{
		// Hash is combined from the entries independently of their order, so two collections that
		// are Equals hash alike.
		int hash = 0;
		foreach (KeyValuePair<DataServiceKey, DataServiceResult> entry in _data)
			hash = unchecked(hash + HashCode.Combine(entry.Key, entry.Value));
		return hash;
	}
	
	public bool IsDataEqual(DataServiceCollectionResult? other)
	{
		if (ReferenceEquals(this, other))
			return true;
		
		if (other is null)
			return false;
		
		return other._data.IsSequenceDataEqual(_data);
	}
	#endregion

	#region Access methods
	public DataServiceResult GetResult(DataServiceKey key)
	{
		// An absent key throws KeyNotFoundException. Use TryGetResult when absence is expected.
		return _data[key];
	}

	public DataServiceResult? TryGetResult(DataServiceKey key)
	{
		if (_data.TryGetValue(key, out DataServiceResult? r))
			return r;
		
		// A missing key gives null rather than an exception.
		return null;
	}
	#endregion
}
