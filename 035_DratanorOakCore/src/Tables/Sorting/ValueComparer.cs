namespace Dratanor.Oak.Core.Tables.Sorting;

public sealed class ValueComparer : IComparer<IComparable>
{
	int CoreCompare(IComparable x, IComparable y)
	{
		if (x.GetType() == y.GetType())
		{
			return x.CompareTo(y);
		}

		// Values of different types with the same weight, such as an int and a decimal, which
		// both weigh 0, are ordered by value when both are whole or decimal numbers, otherwise
		// such numbers come first and the rest are ordered by type name.
		var numberx = IsDecimalNumber(x);
		var numbery = IsDecimalNumber(y);

		if (numberx && numbery)
		{
			return Convert.ToDecimal(x).CompareTo(Convert.ToDecimal(y));
		}

		if (numberx != numbery)
		{
			return numberx ? -1 : 1;
		}

		return string.CompareOrdinal(x.GetType().FullName, y.GetType().FullName);
	}

	static bool IsDecimalNumber(IComparable instance)
	{
		return instance is sbyte or byte or short or ushort or int or uint or long or ulong or decimal;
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
