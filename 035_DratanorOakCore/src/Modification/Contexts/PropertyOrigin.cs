/*
 * Ranks where a property value came from as an integer level, so origins can be compared, sorted,
 * hashed and printed. Equality, ordering and hashing all depend only on the level, and the four
 * static instances give the named levels.
 */
using System;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public struct PropertyOrigin : IComparable<PropertyOrigin>, IEquatable<PropertyOrigin>
	{
		public static PropertyOrigin Default { get; } = new PropertyOrigin(0);
		/// <summary>
		/// int.MaxValue makes Everything compare greater than or equal to every other origin.
		/// </summary>
		public static PropertyOrigin Everything { get; } = new PropertyOrigin(int.MaxValue);
		public static PropertyOrigin Modifier { get; } = new PropertyOrigin(2);
		public static PropertyOrigin StaticFormatting { get; } = new PropertyOrigin(1);

		/// <summary>
		/// default(PropertyOrigin) leaves this at 0, so an uninitialized value equals Default.
		/// </summary>
		private readonly int _level;

		// Cannot have explicit empty structure ctor defined in C#... Obviously...
		private PropertyOrigin(int level)
		{
			_level = level;
		}

		public int CompareTo(PropertyOrigin other) => _level.CompareTo(other._level);

		public bool Equals(PropertyOrigin other) => _level.Equals(other._level);

		public override bool Equals(object obj) => obj is PropertyOrigin @this && Equals(@this);

		/// <summary>
		/// A fixed offset plus the level's hash, so equal levels always give equal hashes.
		/// </summary>
		public override int GetHashCode() => -2121273300 + _level.GetHashCode();

		public override string ToString()
		{
			switch (_level)
			{
				case 0:
					return "Default";
				case 1:
					return "StaticFormatting";
				case 2:
					return "Modifier";
				case int.MaxValue:
					return "Everything";
				default:
					// Any level other than the four named ones lands here; level 5, for example,
					// prints "Unknown (level: 5)".
					return $"Unknown (level: {_level})";
			}
		}

		public static bool operator ==(PropertyOrigin left, PropertyOrigin right) => left.Equals(right);
		public static bool operator !=(PropertyOrigin left, PropertyOrigin right) => !left.Equals(right);
		/// <summary>
		/// These operators compare the raw level in the same way as CompareTo, so Modifier (2) &gt;
		/// StaticFormatting (1) &gt; Default (0).
		/// </summary>
		public static bool operator <=(PropertyOrigin left, PropertyOrigin right) => left._level <= right._level;
		public static bool operator <(PropertyOrigin left, PropertyOrigin right) => left._level < right._level;
		public static bool operator >=(PropertyOrigin left, PropertyOrigin right) => left._level >= right._level;
		public static bool operator >(PropertyOrigin left, PropertyOrigin right) => left._level > right._level;
	};
}
