namespace Dratanor.Oak.Core.Tables.Sorting;

public sealed class ValueComparer : IComparer<IComparable>
{
	int CoreCompare(IComparable x, IComparable y)
	{
		if (x.GetType() == y.GetType())
		{
			return x.CompareTo(y);
		}

		// Values of different types with the same weight count as equal, such as an int and a
		// decimal, which both weigh 0.
		return 0;
	}

	int GetTypeWeight(IComparable instance)
	{
		// use weight order for different value types

		if (instance is string)
		{
			return 4;
		}

		if (instance is DateTime)
		{
			return 3;
		}

		if (instance is double)
		{
			return 2;
		}

		if (instance is bool)
		{
			return 1;
		}

		// Unlisted types weigh 0 and sort ahead of bools, doubles, dates and strings.
		return 0;
	}

	public int Compare(IComparable? x, IComparable? y)
	{
		if (x == null)
		{
			if (y == null)
			{
				return 0;
			}

			// Null sorts before any value.
			return -1;
		}

		if (y == null)
		{
			return 1;
		}

		// use weight order for different value types

		var weightx = GetTypeWeight(x);
		var weighty = GetTypeWeight(y);

		if (weightx != weighty)
		{
			return weightx.CompareTo(weighty);
		}

		return CoreCompare(x, y);
	}
}
