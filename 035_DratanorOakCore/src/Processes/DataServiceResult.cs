/*
 * Pairs a data service with the data it produced. Equals checks both parts with their own Equals,
 * and IsDataEqual checks both parts with their data-level comparison.
 */
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Processes;

public sealed class DataServiceResult : IDataEquatable<DataServiceResult>
{
	public DataServiceResult(IDataService dataService, IReadableData data)
	{
		// Both parts are required, so the equality methods can dereference them without null
		// checks.
		DataService = dataService ?? throw new ArgumentNullException(nameof(dataService));
		Data = data ?? throw new ArgumentNullException(nameof(data));
	}

	public IReadableData Data { get; }
	public IDataService DataService { get; }
	
	public bool Equals(DataServiceResult? other)
	{
		if (ReferenceEquals(this, other))
			return true;

		if (other is null)
			return false;

		return DataService.Equals(other.DataService) &&
		       Data.Equals(other.Data);
	}

	public override bool Equals(object? obj)
	{
		return obj is DataServiceResult r && Equals(r);
	}

	public override int GetHashCode()
	{
		// The hash uses only the service key. Results that differ only in Data therefore share a
		// hash.
		return HashCode.Combine(DataService.Key);
	}

	public bool IsDataEqual(DataServiceResult? other)
	{
		if (ReferenceEquals(this, other))
			return true;

		if (other is null)
			return false;
		
		// Both members must be data-equal. The check short-circuits, so Data is not compared when
		// the services already differ.
		return DataService.IsDataEqual(other.DataService) && Data.IsDataEqual(other.Data);
	}
}
