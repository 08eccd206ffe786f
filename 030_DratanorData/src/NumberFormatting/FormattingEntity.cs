/*
 * Base type for the pieces of a parsed Excel-style format; it holds only a visibility flag. The
 * static factories build the concrete subclasses and give every kind except decorators the Visible
 * flag. Subclasses override Equals to require their own type first and then call this base Equals,
 * which compares only visibility. The serializer here registers just the visibility member.
 */
using System;

using Dratanor.Serialization.Composites;

namespace Dratanor.Data.NumberFormatting
{
	/// <summary>
	///     Describes a section with text and values in an Excelsheet formula.
	/// </summary>
	public abstract class FormattingEntity
	{
		public static FormattingEntity DatePlaceholder( EntityDatePlaceholder placeholder )
		{
			return new FormattingDateEntity( placeholder, EntityVisibility.Visible );
		}

		/// <summary>
		/// Wraps the character in a one-character string and goes through the null check of the
		/// string overload.
		/// </summary>
		public static FormattingEntity Decorator( char content, EntityVisibility visibility, EntityRepeatability repeatability )
		{
			return Decorator( content.ToString(), visibility, repeatability );
		}

		/// <summary>
		/// Null content is rejected before construction, so decorators created through this factory
		/// always have content.
		/// </summary>
		public static FormattingEntity Decorator( string content, EntityVisibility visibility, EntityRepeatability repeatability )
		{
			if ( content == null )
			{
				throw new ArgumentNullException( "content" );
			}

			return new FormattingDecoratorEntity( content, visibility, repeatability );
		}

		public static FormattingEntity GeneralPlaceholder()
		{
			return new FormattingGeneralEntity( EntityVisibility.Visible );
		}

		public static FormattingEntity TextPlaceholder()
		{
			return new FormattingTextEntity( EntityVisibility.Visible );
		}

		public static FormattingEntity ValuePlaceholder( EntityNumberPlaceholder placeholder )
		{
			return new FormattingValueEntity( placeholder, EntityVisibility.Visible );
		}

		protected FormattingEntity( EntityVisibility visibility )
		{
			Visibility = visibility;
		}

	

		public EntityVisibility Visibility { get; }

		#region Base Equals

		bool Equals( FormattingEntity other )
		{
			return Visibility.Equals( other.Visibility );
		}

		#endregion

		#region (overrides)

		public override bool Equals( object obj )
		{
			if ( ReferenceEquals( null, obj ) )
				return false;
			if ( ReferenceEquals( this, obj ) )
				return true;
			// Accepts any FormattingEntity, so on its own two entities of different kinds with
			// equal visibility would match; the subclass overrides add the type check.
			return obj is FormattingEntity && Equals( ( FormattingEntity  )obj );
		}

		public override int GetHashCode()
		{
			return Visibility.GetHashCode();
		}

		public override string ToString()
		{
			return $"Base " + $"Visibility: {Visibility}";
		}

		#endregion

		#region Serializer

		public sealed class Serializer : CompositeSerializer< FormattingEntity >
		{
			protected override void Configure()
			{
				SkipConstructor = true;

				RegisterMember< EntityVisibility >( 0, "Visibility" );
			}
		}

		#endregion
	}
}
