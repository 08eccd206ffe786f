/*
 * Value-type enumeration with two alignment modes, told apart only by a private integer, with
 * equality and hashing that compare that integer alone.
 */
using System;

namespace Dratanor.Oak.Core.PlotRendering
{
	public readonly struct DateAxisAlignmentStrategy : IEquatable<DateAxisAlignmentStrategy>
	{
		/// <summary>
		/// Periodical is 0 and PointOfPeriod is 1, so default(DateAxisAlignmentStrategy) compares
		/// equal to Periodical.
		/// </summary>
		private readonly int _granularity;

		public static DateAxisAlignmentStrategy Periodical => new DateAxisAlignmentStrategy(0);
		public static DateAxisAlignmentStrategy PointOfPeriod => new DateAxisAlignmentStrategy(1);

		private DateAxisAlignmentStrategy(int granularity)
		{
			_granularity = granularity;
		}

		public bool Equals(DateAxisAlignmentStrategy other)
		{
			return _granularity == other._granularity;
		}

		public override bool Equals(object obj)
		{
			return obj is DateAxisAlignmentStrategy strategy && Equals(strategy);
		}

		public override int GetHashCode()
		{
			// The constant offsets the hash, so Periodical hashes to 1490605598 and PointOfPeriod
			// to 1490605599.
			return 1490605598 + _granularity.GetHashCode();
		}

		/// <summary>
		/// Both operators route through Equals, keeping them consistent with it.
		/// </summary>
		public static bool operator ==(DateAxisAlignmentStrategy left, DateAxisAlignmentStrategy right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(DateAxisAlignmentStrategy left, DateAxisAlignmentStrategy right)
		{
			return !(left == right);
		}
	}
}
