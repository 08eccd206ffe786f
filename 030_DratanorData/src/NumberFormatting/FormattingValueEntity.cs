/*
 * Formatting entity for one digit placeholder in a number mask. Equality requires the same type,
 * the same placeholder and, through the base class, the same visibility. The hash is built from
 * the placeholder alone, which equal entities share. ToString reports repeatability Single for
 * every instance, because none is stored.
 */
using System;

using Dratanor.Serialization.Composites;

namespace Dratanor.Data.NumberFormatting
{
	/// <summary>
	///     Describes a section with text and values in an Excelsheet formula.
	/// </summary>
	public sealed class FormattingValueEntity : FormattingEntity
	{
		public FormattingValueEntity( EntityNumberPlaceholder placeholder, EntityVisibility visibility )
				: base( visibility )
		{
			Placeholder = placeholder;
		}

		public EntityNumberPlaceholder Placeholder { get; }

		#region (overrides)

		public override bool Equals( object obj )
		{
			var otherEntity = obj as FormattingValueEntity;
			if ( otherEntity == null )
			{
				return false;
			}
			if ( otherEntity.Placeholder != Placeholder )
			{
				return false;
			}

			return base.Equals( obj );
		}

		public override int GetHashCode()
		{
			return HashCode.Combine( Placeholder );
		}

		public override string ToString()
		{
			return $"'{Placeholder}'  " +
                   $"Kind: ValuePlaceholder  " +
                   $"Visibility: {Visibility}  " +
                   $"Repeatability: {EntityRepeatability.Single}";
		}

		#endregion

		#region Serializer

		public sealed class Serializer : CompositeSerializer< FormattingValueEntity >
		{
			protected override void Configure()
			{
				SkipConstructor = true;

				// Only the placeholder is registered by this serializer, under its member 0.
				RegisterMember< EntityNumberPlaceholder >( 0, "Placeholder");
			}
		}

		#endregion
	}
}
