/*
 * Orders connected data services with Excel services first, sorted by definition address, then SQL
 * services, sorted by connection string, with every other pair, including two nulls, comparing as
 * equal.
 */
using Dratanor.Data.DataServices;

namespace Dratanor.Oak.Core.DataServiceManagement;

public sealed class IConnectedDataServiceComparator : IComparer<IConnectedDataService>
{
	public static IConnectedDataServiceComparator Instance { get; } = new();

	public int Compare(IConnectedDataService? x, IConnectedDataService? y)
	{
		switch (x)
		{
			case ExcelDataService exl:

				switch (y)
				{
					case ExcelDataService exl2: return exl.Definition.Address.CompareTo(exl2.Definition.Address);
					// An Excel service sorts before anything else, e.g. Excel against SQL gives -1
					// and SQL against Excel gives 1.
					default: return -1;
				}

			default:
				if (y is ExcelDataService) return 1;
				break;
		}

		switch (x)
		{
			case SqlDataService sql:

				switch (y)
				{
					case SqlDataService sql2:
						return sql.Definition.ConnectionString.CompareTo(sql2.Definition.ConnectionString);
					default: return -1;
				}

			default:
				if (y is SqlDataService) return 1;
				break;
		}


		// Reached only when neither argument is an Excel or SQL service.
		return 0;
	}
}
