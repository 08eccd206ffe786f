/*
 * Reads and writes ILicenseUnitInformation as a flat JSON object whose "type" string picks the
 * concrete class. Read gathers the known properties in any order into locals, skips unknown ones,
 * and builds the object only at the closing brace, so "type" need not come first. Write emits
 * "type" and then only the fields that class carries, with dates as tick counts. An unrecognized
 * type reads back as UnknownLicenseUnitInformation, and any unmatched class is written as
 * "unknown".
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Dratanor.WebApi.Models.Converters
{
	public sealed class LicenseUnitInformationConverter
		: JsonConverter<ILicenseUnitInformation>
	{
		/// <summary>
		/// Expects the reader on the object's StartObject token and returns once it reaches the
		/// closing EndObject.
		/// </summary>
		public override ILicenseUnitInformation Read( ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options )
		{
			if( reader.TokenType != JsonTokenType.StartObject )
				throw new JsonException();

			// A null here means the property was absent; the type switch calls .Value on the
			// fields it needs, so a missing required field throws InvalidOperationException rather
			// than JsonException.
			string type = null;

			DateTime? expires = null;
			DateTime? paidUntil = null;

			string licenseId = null;

			string organizationName = null;
			// Starts empty rather than null, so business-trial-admin without "members" gets an
			// empty array.
			var members = System.Collections.Immutable.ImmutableArray<string>.Empty;
			string adminEmail = null;

			SubscriptionStatus? status = null;

			bool? admin = null;

			// Not nullable, so {"type":"personal-tools"} with no flag reads as canUserStartTrial
			// false.
			bool canUserStartTrial = false;

			int? memberOverflow = null;

			while( reader.Read() )
			{
				if( reader.TokenType == JsonTokenType.EndObject )
				{
					// A missing type (null) or an unlisted one falls to the discard case and
					// yields UnknownLicenseUnitInformation, dropping whatever fields were read.
					return type switch
					{
						"personal-trial" => new PersonalTrialLicenseUnitInformation( expires.Value ),
						"personal-free" => new PersonalFreeLicenseUnitInformation( expires.Value, licenseId ),
						"personal-subscription" => new PersonalSubscriptionLicenseUnitInformation( licenseId, paidUntil.Value, status.Value ),
						"personal-tools" => new PersonalToolsLicenseUnitInformation( canUserStartTrial ),
						"business-trial-admin" => new BusinessTrialAdminLicenseUnitInformation( expires.Value, organizationName, members, memberOverflow.Value ),
						"business-trial-member" => new BusinessTrialMemberLicenseUnitInformation( expires.Value, organizationName, adminEmail ),
						"business-free" => new BusinessFreeLicenseUnitInformation( admin.Value, expires.Value, licenseId, organizationName ),
						"business-subscription" => new BusinessSubscriptionLicenseUnitInformation( admin.Value, licenseId, organizationName, paidUntil.Value, status.Value ),
						"business-light" => new BusinessLightLicenseUnitInformation( admin.Value, licenseId, organizationName, paidUntil.Value, status.Value ),
						_ => new UnknownLicenseUnitInformation()
					};
				}

				// Between properties only a property name or the closing brace is valid JSON for
				// this object.
				if( reader.TokenType != JsonTokenType.PropertyName )
					throw new JsonException();

				string propertyName = reader.GetString();
				// Moves onto the value token so each case below reads it directly.
				reader.Read();

				switch( propertyName )
				{
					case "type":
						type = reader.GetString();
						break;

					case "expires":
						// The tick count is always labeled UTC; Write stores Ticks without the
						// Kind, so a local time round-trips with the same ticks but Kind Utc.
						expires = new DateTime( reader.GetInt64(), DateTimeKind.Utc );
						break;

					case "paidUntil":
						paidUntil = new DateTime( reader.GetInt64(), DateTimeKind.Utc );
						break;

					case "licenseId":
						licenseId = reader.GetString();
						break;

					case "organizationName":
						organizationName = reader.GetString();
						break;

					case "members":
						members = reader.ReadImmutableArray<string>( options );
						break;

					case "adminEmail":
						adminEmail = reader.GetString();
						break;

					case "status":
						// The integer is cast without a range check, so numbers not defined in
						// SubscriptionStatus pass through.
						status = (SubscriptionStatus) reader.GetInt32();
						break;

					case "admin":
						admin = reader.GetBoolean();
						break;

					case "canUserStartTrial":
						canUserStartTrial = reader.GetBoolean();
						break;

					case "memberOverflow":
						memberOverflow = reader.GetInt32();
						break;

					default:
						// Skip consumes the whole value, including nested objects or arrays, so
						// the next loop pass sees the following property name.
						reader.Skip();
						break;
				}
			}

			// Reached only if the input ends before the object's closing brace.
			throw new JsonException();
		}

		/// <summary>
		/// Each case writes exactly the fields its type needs in Read's switch, keeping the two in
		/// step.
		/// </summary>
		public override void Write( Utf8JsonWriter writer, ILicenseUnitInformation value, JsonSerializerOptions options )
		{
			writer.WriteStartObject();

			switch( value )
			{
				case PersonalTrialLicenseUnitInformation u:
					writer.WriteString( "type", "personal-trial" );
					writer.WriteNumber( "expires", u.Expires.Ticks );
					break;

				case PersonalFreeLicenseUnitInformation u:
					writer.WriteString( "type", "personal-free" );
					writer.WriteNumber( "expires", u.Expires.Ticks );
					writer.WriteString( "licenseId", u.LicenseId );
					break;

				case PersonalSubscriptionLicenseUnitInformation u:
					writer.WriteString( "type", "personal-subscription" );
					writer.WriteNumber( "paidUntil", u.PaidUntil.Ticks );
					writer.WriteNumber( "status", (int) u.Status );
					writer.WriteString( "licenseId", u.LicenseId );
					break;

				case PersonalToolsLicenseUnitInformation u:
					writer.WriteString( "type", "personal-tools" );
					writer.WriteBoolean( "canUserStartTrial", u.CanUserStartTrial );
					break;

				case BusinessTrialAdminLicenseUnitInformation u:
					writer.WriteString( "type", "business-trial-admin" );
					writer.WriteString( "organizationName", u.OrganizationName );
					writer.WriteNumber( "expires", u.Expires.Ticks );
					writer.WriteCollection( "members", u.Members, options );
					writer.WriteNumber( "memberOverflow", u.MemberOverflow );
					break;

				case BusinessTrialMemberLicenseUnitInformation u:
					writer.WriteString( "type", "business-trial-member" );
					writer.WriteString( "organizationName", u.OrganizationName );
					writer.WriteNumber( "expires", u.Expires.Ticks );
					writer.WriteString( "adminEmail", u.AdminEmail );
					break;

				case BusinessFreeLicenseUnitInformation u:
					writer.WriteString( "type", "business-free" );
					writer.WriteBoolean( "admin", u.Admin );
					writer.WriteString( "organizationName", u.OrganizationName );
					writer.WriteNumber( "expires", u.Expires.Ticks );
					writer.WriteString( "licenseId", u.LicenseId );
					break;

				case BusinessSubscriptionLicenseUnitInformation u:
					writer.WriteString( "type", "business-subscription" );
					writer.WriteBoolean( "admin", u.Admin );
					writer.WriteString( "organizationName", u.OrganizationName );
					writer.WriteNumber( "paidUntil", u.PaidUntil.Ticks );
					writer.WriteNumber( "status", (int) u.Status );
					writer.WriteString( "licenseId", u.LicenseId );
					break;

				case BusinessLightLicenseUnitInformation u:
					writer.WriteString( "type", "business-light" );
					writer.WriteBoolean( "admin", u.Admin );
					writer.WriteString( "organizationName", u.OrganizationName );
					writer.WriteNumber( "paidUntil", u.PaidUntil.Ticks );
					writer.WriteNumber( "status", (int) u.Status );
					writer.WriteString( "licenseId", u.LicenseId );
					break;

				// Writes only the type, which Read maps back to UnknownLicenseUnitInformation;
				// data on any other implementation is not kept.
				default:
					writer.WriteString( "type", "unknown" );
					break;
			}

			writer.WriteEndObject();
		}
	}
}
