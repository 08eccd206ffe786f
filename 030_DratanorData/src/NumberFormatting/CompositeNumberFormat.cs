/*
 * Holds a number format made of a positive section, a negative section and an optional zero
 * section, plus the separators and currency symbol used to render them. GetFormat picks the
 * section for a given value. Instances are immutable: every With method, and every factory taking
 * a NumberFormatLocalizationInfo, returns a new object that reuses the existing section objects.
 * The nested Serializer stores sections and localization under numbered members and upgrades older
 * payloads that held NumberFormat values. Shared instances for the common formats are built once
 * from the current culture when the type is first used.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using System.Collections.Immutable;

using Dratanor.Serialization.Composites;
using Dratanor.Data.Parsing;

using Dratanor.Library.Extensions;

namespace Dratanor.Data.NumberFormatting
{
	/// <summary>
	/// Equality and hashing look only at the three sections, so two formats that differ only in
	/// LocalizationInfo compare equal and share a hash code.
	/// </summary>
	public sealed class CompositeNumberFormat : ICompositeNumberFormat, IEquatable<ICompositeNumberFormat>
	{
		/// <summary>
		/// Member ids 0 to 2 carry the old NumberFormat values and id 5 carries the optional zero
		/// section wrapped in Maybe; Migrate reads them. Ids 3, 4, 6 and 7 map onto the current
		/// properties.
		/// </summary>
		public sealed class Serializer : CompositeSerializer< CompositeNumberFormat >
		{
			protected override void Configure()
			{
				SkipConstructor = true;

				RegisterMigration< NumberFormat >(0);
				RegisterMigration< NumberFormat >(1);
				RegisterMigration< NumberFormat >(2);

				RegisterMember< NumberFormatSection >( 3, "PositiveFormat" );
				RegisterMember< NumberFormatSection >( 4, "NegativeFormat" );
				// Member 5 wraps the zero section in Maybe; Migrate unwraps it into member 7, the
				// plain ZeroFormat.
				RegisterMigration< Foundation.Maybe< NumberFormatSection > >( 5 );
				RegisterMember< NumberFormatLocalizationInfo >( 6, "LocalizationInfo" );
				RegisterMember< NumberFormatSection >( 7, "ZeroFormat" );
			}

			protected override void Migrate( IMigrationMessage message )
			{
				// Older payloads set member 0 but have no localization member 6. Once member 6 is
				// present, the data already has the section-based shape and this conversion is
				// skipped.
				if ( message.IsExplicitlySet( 0 ) && !message.IsExplicitlySet( 6 ) )
				{
					var oldFormat = message.GetMemberValue<NumberFormat>( 0 );
					var oldNegativeFormat = message.GetMemberValue<NumberFormat>( 1 );
					var oldZeroFormat = message.GetMemberValue<NumberFormat>( 2 );

					string groupSeparator;

					// An explicit old group separator is kept, with non-breaking spaces turned
					// into plain spaces. Without one, a comma decimal separator gets a single
					// space as group separator, and any other decimal separator gets a comma.
					// Example: DecimalSeparator "," with no GroupSeparator gives " ".
					if ( oldFormat.GroupSeparator != null )
					{
						groupSeparator = oldFormat.GroupSeparator.Replace('\u00A0', ' ');
					}
					else if ( oldFormat.DecimalSeparator == "," )
					{
						groupSeparator = new String(' ', 1);
					}
					else {

						groupSeparator = ",";
					}

					// The old data holds no currency symbol, so it is taken from the culture
					// current at the time of migration.
					var localizationInfo = new NumberFormatLocalizationInfo(
						decimalSeparator: oldFormat.DecimalSeparator,
						groupSeparator: groupSeparator,
						currencySymbol: CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol );

					// The third argument tells the converter whether the old section grouped
					// thousands, judged only by whether its GroupSeparator was set.
					var positiveSection = ExcelNumberFormatConverter.CreateSectionFromExcel( oldFormat.Entities, oldFormat.Scale, oldFormat.GroupSeparator != null );
					var negativeSection = ExcelNumberFormatConverter.CreateSectionFromExcel( oldNegativeFormat.Entities, oldNegativeFormat.Scale, oldNegativeFormat.GroupSeparator != null );
					// A missing old zero format becomes an empty Maybe rather than null, matching
					// the type registered for member 5.
					var zeroSection = oldZeroFormat != null ? ExcelNumberFormatConverter.CreateSectionFromExcel( oldZeroFormat.Entities, oldZeroFormat.Scale, oldZeroFormat.GroupSeparator != null ) : Foundation.Maybe< NumberFormatSection >.Empty;

					// Members 3, 4 and 6 map directly onto PositiveFormat, NegativeFormat and
					// LocalizationInfo. Member 5 is handled by the step below.
					message.OverwriteValue( 3, positiveSection );
					message.OverwriteValue( 4, negativeSection );
					message.OverwriteValue( 5, zeroSection );
					message.OverwriteValue( 6, localizationInfo );
				}

				// Runs after the conversion above, which may have just written member 5. Payloads
				// that already have member 7 are left alone.
				if ( message.IsExplicitlySet( 5 ) && !message.IsExplicitlySet( 7 ) )
				{
					// Unwraps the optional section into the plain ZeroFormat member.
					var zeroSection = message.GetMemberValue< Foundation.Maybe< NumberFormatSection > >( 5 ).GetValueOrDefault();

					message.OverwriteValue( 7, zeroSection );
				}
			}
		}

		/// <summary>
		/// Shared instances built in the static constructor. They capture
		/// CultureInfo.CurrentCulture at that moment, so later culture changes do not reach them.
		/// </summary>
		static readonly CompositeNumberFormat s_defaultInvariant;
		static readonly CompositeNumberFormat s_default;
		static readonly CompositeNumberFormat s_multiple;
		static readonly CompositeNumberFormat s_percentPoints;
		static readonly CompositeNumberFormat s_percent;
		static readonly CompositeNumberFormat s_signedDefault;
		static readonly CompositeNumberFormat s_signedPercent;

		static CompositeNumberFormat()
		{
			s_default = CreateDefault( NumberFormatLocalizationInfo.FromCulture( CultureInfo.CurrentCulture ) );
			s_signedDefault = CreateSignedDefault( CultureInfo.CurrentCulture );
			s_defaultInvariant = CreateInvariantDefault();
			s_percent = CreatePercent( CultureInfo.CurrentCulture );
			s_signedPercent = CreateSignedPercent( CultureInfo.CurrentCulture );
			s_multiple = CreateMultiple( CultureInfo.CurrentCulture );
			s_percentPoints = CreatePercentPoints( CultureInfo.CurrentCulture );
		}

		/// <summary>
		/// Same sections as Default, but with invariant-culture separators, so its output does not
		/// depend on the machine's culture.
		/// </summary>
		public static CompositeNumberFormat DefaultInvariant
		{
			get
			{
				return s_defaultInvariant;
			}
		}

		public static CompositeNumberFormat Default
		{
			get
			{
				return s_default;
			}
		}

		public static CompositeNumberFormat Multiple
		{
			get
			{
				return s_multiple;
			}
		}

		public static CompositeNumberFormat PercentPoints
		{
			get
			{
				return s_percentPoints;
			}
		}

		public static CompositeNumberFormat Percent
		{
			get
			{
				return s_percent;
			}
		}

		public static CompositeNumberFormat SignedDefault
		{
			get
			{
				return s_signedDefault;
			}
		}

		public static CompositeNumberFormat SignedPercent
		{
			get
			{
				return s_signedPercent;
			}
		}

		/// <summary>
		/// Positive values use the general segment alone, and negative values put a literal minus
		/// before it, with zero decimals. No zero section is given, so GetFormat renders zero
		/// through the positive section.
		/// </summary>
		public static CompositeNumberFormat CreateDefault( NumberFormatLocalizationInfo numberFormatLocalizationInfo )
		{
			var generalSegment = new NumberFormatGeneralSegment();
			var minusSegment = new NumberFormatTextSegment("-", true);

			return new CompositeNumberFormat(
				new NumberFormatSection( ImmutableArray.Create< INumberFormatSegment >( generalSegment ), decimals: 0 ),
				new NumberFormatSection( ImmutableArray.Create< INumberFormatSegment >( minusSegment, generalSegment ), decimals: 0 ),
				numberFormatLocalizationInfo );
		}

		/// <summary>
		/// Same sections as CreateDefault; only the localization differs, taken from the invariant
		/// culture.
		/// </summary>
		public static CompositeNumberFormat CreateInvariantDefault()
		{
			var generalSegment = new NumberFormatGeneralSegment();
			var minusSegment = new NumberFormatTextSegment("-", true);

			return new CompositeNumberFormat(
				new NumberFormatSection( ImmutableArray.Create< INumberFormatSegment >( generalSegment ), decimals: 0 ),
				new NumberFormatSection( ImmutableArray.Create< INumberFormatSegment >( minusSegment, generalSegment ), decimals: 0 ),
				NumberFormatLocalizationInfo.FromCulture( CultureInfo.InvariantCulture ) );
		}

		public static CompositeNumberFormat CreateMultiple( CultureInfo cultureInfo )
		{
			// A single section object serves both signs: the general value followed by a literal
			// x. The negative section therefore adds no minus of its own.
			var section = new NumberFormatSection( ImmutableArray.Create< INumberFormatSegment >( new NumberFormatGeneralSegment(), new NumberFormatTextSegment( "x", true ) ), 0 );

			return new CompositeNumberFormat( section, section, NumberFormatLocalizationInfo.FromCulture( cultureInfo ) );
		}

		/// <summary>
		/// Reuses the sections of the cached s_multiple and replaces only the localization; the
		/// CultureInfo-based overloads build fresh sections instead.
		/// </summary>
		public static CompositeNumberFormat CreateMultiple( NumberFormatLocalizationInfo localizationInfo )
		{
			return s_multiple.WithLocalizationInfo( localizationInfo );
		}

		public static CompositeNumberFormat CreatePercentPoints( CultureInfo cultureInfo )
		{
			// Positive values get a leading plus, a value with one zero placeholder and the suffix
			// " p.p.", with two decimals; negative values swap the plus for a minus. With no zero
			// section, zero goes through the positive section and so also carries the plus.
			var positiveFormat = new NumberFormatSection( ImmutableArray.Create< INumberFormatSegment >(
				new NumberFormatTextSegment( "+", true ),
				new NumberFormatValueSegment( ImmutableArray.Create< IValueMaskPlaceholder >( NumberPlaceholder.Zero ) ),
				new NumberFormatTextSegment( " p.p.", true ) ), decimals: 2 );

			var negativePlaceholder = new NumberFormatSection( ImmutableArray.Create( new INumberFormatSegment[] {
				new NumberFormatTextSegment( "-", true ),
				new NumberFormatValueSegment( ImmutableArray.Create< IValueMaskPlaceholder >( NumberPlaceholder.Zero ) ),
				new NumberFormatTextSegment( " p.p.", true ) } ), decimals: 2 );

			return new CompositeNumberFormat( positiveFormat, negativePlaceholder, NumberFormatLocalizationInfo.FromCulture( cultureInfo ) );
		}

		public static CompositeNumberFormat CreatePercentPoints( NumberFormatLocalizationInfo localizationInfo )
		{
			return s_percentPoints.WithLocalizationInfo( localizationInfo );
		}

		/// <summary>
		/// The value followed by the percent segment, with two decimals. Only the negative section
		/// adds a leading minus.
		/// </summary>
		public static CompositeNumberFormat CreatePercent( CultureInfo cultureInfo )
		{
			var positiveFormat = new NumberFormatSection( ImmutableArray.Create< INumberFormatSegment >(
				new NumberFormatValueSegment( ImmutableArray.Create< IValueMaskPlaceholder >( NumberPlaceholder.Zero ) ),
				new NumberFormatPercentSegment() ), decimals: 2 );

			var negativePlaceholder = new NumberFormatSection( ImmutableArray.Create( new INumberFormatSegment[] {
				new NumberFormatTextSegment( "-", true ),
				new NumberFormatValueSegment( ImmutableArray.Create< IValueMaskPlaceholder >( NumberPlaceholder.Zero ) ),
				new NumberFormatPercentSegment() } ), decimals: 2 );

			return new CompositeNumberFormat( positiveFormat, negativePlaceholder, NumberFormatLocalizationInfo.FromCulture( cultureInfo ) );
		}

		public static CompositeNumberFormat CreatePercent( NumberFormatLocalizationInfo localizationInfo )
		{
			return s_percent.WithLocalizationInfo( localizationInfo );
		}

		/// <summary>
		/// Like CreateDefault, but the positive section starts with a literal plus. Zero has no
		/// section of its own, so it is shown with that plus too.
		/// </summary>
		public static CompositeNumberFormat CreateSignedDefault( CultureInfo cultureInfo )
		{
			var generalSegment = new NumberFormatGeneralSegment();
			var minusSegment = new NumberFormatTextSegment("-", true);
			var plusSegment = new NumberFormatTextSegment("+", true);

			return new CompositeNumberFormat(
				new NumberFormatSection( ImmutableArray.Create< INumberFormatSegment >( plusSegment, generalSegment ), decimals: 0 ),
				new NumberFormatSection( ImmutableArray.Create< INumberFormatSegment >( minusSegment, generalSegment ), decimals: 0 ),
				NumberFormatLocalizationInfo.FromCulture( cultureInfo ) );
		}

		/// <summary>
		/// Percent form of the signed format: plus or minus, then the value, then the percent
		/// segment, with two decimals.
		/// </summary>
		public static CompositeNumberFormat CreateSignedPercent( CultureInfo cultureInfo )
		{
			var positiveFormat = new NumberFormatSection( ImmutableArray.Create< INumberFormatSegment >(
				new NumberFormatTextSegment( "+", true ),
				new NumberFormatValueSegment( ImmutableArray.Create< IValueMaskPlaceholder >( NumberPlaceholder.Zero ) ),
				new NumberFormatPercentSegment() ), decimals: 2 );
			var negativeFormat = new NumberFormatSection( ImmutableArray.Create( new INumberFormatSegment[] {
				new NumberFormatTextSegment("-", true),
				new NumberFormatValueSegment( ImmutableArray.Create< IValueMaskPlaceholder >( NumberPlaceholder.Zero ) ),
				new NumberFormatPercentSegment() } ), decimals: 2 );

			return new CompositeNumberFormat( positiveFormat, negativeFormat, NumberFormatLocalizationInfo.FromCulture( cultureInfo ) );
		}

		public static CompositeNumberFormat CreateSignedPercent( NumberFormatLocalizationInfo localizationInfo )
		{
			return s_signedPercent.WithLocalizationInfo( localizationInfo );
		}

		/// <summary>
		/// Counterpart of CreateSignedDefault despite the shorter name: reuses the cached
		/// signed-default sections with new localization.
		/// </summary>
		public static CompositeNumberFormat CreateSigned( NumberFormatLocalizationInfo localizationInfo )
		{
			return s_signedDefault.WithLocalizationInfo( localizationInfo );
		}

		/// <summary>
		/// Derives the negative section by putting a literal minus before all positive segments.
		/// For example, a positive section of value then percent yields minus, value, percent.
		/// </summary>
		public CompositeNumberFormat( NumberFormatSection positiveFormat, NumberFormatLocalizationInfo localizationInfo ) : this( positiveFormat, NegativeFormatFromPositive( positiveFormat ), null, localizationInfo )
		{
		}

		public CompositeNumberFormat( NumberFormatSection positiveFormat, NumberFormatSection negativeFormat, NumberFormatLocalizationInfo localizationInfo ) : this( positiveFormat, negativeFormat, null, localizationInfo )
		{
		}

		/// <summary>
		/// Performs no validation. A null zeroFormat means there is no zero section, and it is what
		/// both shorter constructors pass.
		/// </summary>
		public CompositeNumberFormat( NumberFormatSection positiveFormat, NumberFormatSection negativeFormat, NumberFormatSection zeroFormat, NumberFormatLocalizationInfo localizationInfo )
		{
			PositiveFormat = positiveFormat;
			NegativeFormat = negativeFormat;
			ZeroFormat = zeroFormat;
			LocalizationInfo = localizationInfo;
		}

		public NumberFormatLocalizationInfo LocalizationInfo { get; }

		public NumberFormatSection NegativeFormat { get; }
		public NumberFormatSection PositiveFormat { get; }
		public NumberFormatSection ZeroFormat { get; }

		/// <summary>
		/// Compares the positive and negative sections with their own Equals. The zero section goes
		/// through the default comparer, so a null on either side is handled. LocalizationInfo is
		/// not compared.
		/// </summary>
		bool Equals( CompositeNumberFormat other )
		{
			return
				PositiveFormat.Equals( other.PositiveFormat ) &&
				NegativeFormat.Equals( other.NegativeFormat ) &&
				EqualityComparer< NumberFormatSection >.Default.Equals( ZeroFormat, other.ZeroFormat );
		}

		static NumberFormatSection NegativeFormatFromPositive( NumberFormatSection positiveFormat )
		{
			return positiveFormat.InsertSegment( 0, new NumberFormatTextSegment( "-", true ) );
		}

		/// <summary>
		/// Explicit interface form, so callers holding an ICompositeNumberFormat get the same copy
		/// with new localization.
		/// </summary>
		ICompositeNumberFormat ICompositeNumberFormat.WithLocalizationInfo( NumberFormatLocalizationInfo localizationInfo )
		{
			return new CompositeNumberFormat( PositiveFormat, NegativeFormat, ZeroFormat, localizationInfo );
		}

		/// <summary>
		/// Only another CompositeNumberFormat can be equal; any other implementation of the
		/// interface compares unequal, even with the same sections.
		/// </summary>
		public bool Equals( ICompositeNumberFormat other )
		{
			if ( ReferenceEquals( this, other ) )
			{
				return true; // Same reference
			}
			else if ( other == null )
			{
				return false; // Other reference is null
			}

			var otherCompositeFormat = other as CompositeNumberFormat;

			if ( otherCompositeFormat == null )
			{
				return false; // Other reference is not of type CompositeNumberFormat
			}

			return Equals( otherCompositeFormat );
		}

		public override bool Equals( object obj )
		{
			// Objects that are not ICompositeNumberFormat become null here and so compare unequal.
			return Equals( obj as ICompositeNumberFormat );
		}

		/// <summary>
		/// Zero is tested first, with the tolerance of IsCloseTo, so tiny values treated as zero
		/// get the zero section even when they are negative, or the positive section when there is
		/// no zero section. Example: with no zero section, both 0.0 and -0.0 return PositiveFormat.
		/// </summary>
		public NumberFormatSection GetFormat( double value )
		{
			if ( value.IsCloseTo( 0.0 ) )
			{
				return ZeroFormat ?? PositiveFormat;
			}
			else if ( value < 0 )
			{
				return NegativeFormat;
			}
			else
			{
				return PositiveFormat;
			}
		}

		public override int GetHashCode()
		{
			// Folds the sections in the order Equals compares them, multiplying by 397 before each
			// XOR; a missing zero section contributes 0. LocalizationInfo is left out, consistent
			// with Equals.
			var hashCode = PositiveFormat.GetHashCode();
			hashCode = ( hashCode * 397 ) ^ NegativeFormat.GetHashCode();
			hashCode = ( hashCode * 397 ) ^ ( ZeroFormat != null ? ZeroFormat.GetHashCode() : 0 );
			return hashCode;
		}

		public CompositeNumberFormat WithLocalizationInfo( NumberFormatLocalizationInfo localizationInfo )
		{
			return new CompositeNumberFormat( PositiveFormat, NegativeFormat, ZeroFormat, localizationInfo );
		}

		/// <summary>
		/// Replaces only the positive section. A negative section that was derived from the old
		/// positive section is kept as it was and is not derived again.
		/// </summary>
		public CompositeNumberFormat WithPositiveFormat( NumberFormatSection format )
		{
			return new CompositeNumberFormat( format, NegativeFormat, ZeroFormat, LocalizationInfo );
		}

		/// <summary>
		/// Passing null removes the zero section, so zero values fall back to the positive section.
		/// </summary>
		public CompositeNumberFormat WithZeroFormat( NumberFormatSection format )
		{
			return new CompositeNumberFormat( PositiveFormat, NegativeFormat, format, LocalizationInfo );
		}
	}
}
