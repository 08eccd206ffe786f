/*
 * Converts a LicenseResult to and from a JSON object holding capabilities as an int, renewBefore,
 * a signature string and a nested unit handled through the serializer options; writing also adds a
 * "type" of "license".
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Dratanor.WebApi.Models.Converters
{
	public sealed class LicenseResultConverter
		: JsonConverter<LicenseResult>
	{
		public override LicenseResult Read( ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options )
		{
			var (capabilities, renewBefore, signature, unit) = reader.ReadTuple<int, long, string, ILicenseUnitInformation>( ( "capabilities", "renewBefore", "signature", "unit" ), options );

			// When all four values come back as zero or null, the object is read as a null
			// LicenseResult.
			if( capabilities == 0 && renewBefore == 0 && signature == null && unit == null )
				return null;

			return new( (LicenseCapability) capabilities, renewBefore, signature, unit );
		}

		public override void Write( Utf8JsonWriter writer, LicenseResult value, JsonSerializerOptions options )
		{
			writer.WriteStartObject();

			writer.WriteString( "type", "license" );

			writer.WriteNumber( "capabilities", (int) value.Capabilities );
			writer.WriteNumber( "renewBefore", value.RenewBefore );

			writer.WriteString( "signature", value.Signature );

			writer.WriteSerialize( "unit", value.Unit, options );

			writer.WriteEndObject();
		}
	}
}
