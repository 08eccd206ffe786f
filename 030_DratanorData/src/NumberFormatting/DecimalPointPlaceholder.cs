/*
 * Represents the decimal point in a value mask as one shared instance. The serializer returns
 * Instance instead of building a new object. Every DecimalPointPlaceholder compares equal and has
 * the constant hash code 1, so any other instance behaves like the shared one.
 */
using System;

using Dratanor.Serialization.Composites;

namespace Dratanor.Data.NumberFormatting
{
	[System.Diagnostics.DebuggerDisplay( "Decimal point placeholder" )]
	public sealed class DecimalPointPlaceholder : IValueMaskPlaceholder
	{
		#region Serializer

		public sealed class Serializer : CompositeSerializer< DecimalPointPlaceholder >
		{
			protected override void Configure()
			{
				SkipConstructor = true;
			}

			protected override DecimalPointPlaceholder ConstructType( IMessage message )
			{
				return Instance;
			}
		}

		#endregion

		DecimalPointPlaceholder()
		{
			
		}

		#region IEquatable<DecimalPointPlaceholder>

		public bool Equals( DecimalPointPlaceholder other )
		{
			return true;
		}

		#endregion

		public override bool Equals( object obj )
		{
			if ( ReferenceEquals( null, obj ) )
				return false;

			if ( ReferenceEquals( this, obj ) )
			{
				return true;
			}

			return obj is DecimalPointPlaceholder && Equals( ( DecimalPointPlaceholder ) obj );
		}

		public override int GetHashCode()
		{
			return 1;
		}

		public static DecimalPointPlaceholder Instance = new DecimalPointPlaceholder();
	}
}
