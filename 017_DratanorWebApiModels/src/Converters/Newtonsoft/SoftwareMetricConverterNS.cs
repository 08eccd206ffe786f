/*
 * Converts software metrics between JSON and the v1 and v2 metric types, choosing the shape from a
 * "schema" field. ReadJson loads the object, reads the schema and hands off to Version1 or
 * Version2. Those two read the same fields and differ mainly in how the version is stored: v1
 * keeps it as a dotted string, v2 as a nested ReleaseVersion object. WriteJson mirrors this for
 * each runtime type. In both directions the optional-field helpers let clientId and userId be
 * absent.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.WebApi.Models.Metrics;
using Dratanor.WebApi.Models.Metrics.v1;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dratanor.WebApi.Models.Converters.Newtonsoft;

/// <summary>
/// JSON that converts <see cref="ISoftwareMetric"/> implementations.
/// </summary>
[Obsolete( "Use System.Text.Json instead" )]
public class SoftwareMetricConverterNS : JsonConverter<ISoftwareMetric>
{
	/// <summary>
	/// Returns the field's string value, or null when the field is absent, so payloads without
	/// clientId or userId still read.
	/// </summary>
	private static string? ReadOptionalField( JObject jsonObject, string fieldName )
		=> jsonObject.TryGetValue( fieldName, out JToken? clientVersionValue ) ? clientVersionValue.Value<string>() : default;

	/// <summary>
	/// Leaves the field out entirely for null or empty values, so an empty clientId that is written
	/// out reads back as null rather than an empty string.
	/// </summary>
	private static void WriteOptionalField( JObject jsonObject, string fieldName, string? fieldValue )
	{
		if( !string.IsNullOrEmpty( fieldValue ) )
		{
			jsonObject.Add( fieldName, JToken.FromObject( fieldValue ) );
		}
	}

	/// <inheritdoc/>
	public override ISoftwareMetric ReadJson( JsonReader reader, Type objectType, ISoftwareMetric existingValue, bool hasExistingValue, JsonSerializer serializer )
	{
		var jsonObject = JObject.Load( reader );
		// A missing schema gives null, which matches neither case and ends in the default branch,
		// which throws.
		string schema = jsonObject.Value<string>( "schema" )!;

		switch( schema )
		{
			case SoftwareMetric.c_schema:
				return Version1( jsonObject );

			case Metrics.v2.SoftwareMetric.c_schema:
				return Version2( jsonObject );

			default:
				throw new NotSupportedException( $"Unknown schema {schema} - no implementation type specified." );
		}
	}

	private static ISoftwareMetric Version1( JObject jsonObject )
	{
		string sessionId = jsonObject.Value<string>( "sessionId" )!;
		string softwareId = jsonObject.Value<string>( "softwareId" )!;
		// Version.Parse accepts two to four dotted numbers, which covers what WriteJson produces
		// below, and throws on anything else.
		Version version = Version.Parse( jsonObject.Value<string>( "version" )! );
		string? clientId = ReadOptionalField( jsonObject, "clientId" );
		string? userId = ReadOptionalField( jsonObject, "userId" );

		// Every element of "events" is converted separately with ToObject, and the cast requires
		// "events" to be a JSON array.
		return SoftwareMetric.Create( sessionId, softwareId, version, clientId, userId,
			( (JArray) jsonObject.GetValue( "events" )! ).Select( x => x.ToObject<ISoftwareMetricEvent>() )!.ToImmutableArray() );
	}

	private static ISoftwareMetric Version2( JObject jsonObject )
	{
		string sessionId = jsonObject.Value<string>( "sessionId" )!;
		string softwareId = jsonObject.Value<string>( "softwareId" )!;
		ReleaseVersion version = jsonObject.GetValue( "version" )!.ToObject<ReleaseVersion>()!;

		string? clientId = ReadOptionalField( jsonObject, "clientId" );
		string? userId = ReadOptionalField( jsonObject, "userId" );

		// The v2 factory takes events before clientId and userId, the reverse of the v1 call
		// above.
		return Metrics.v2.SoftwareMetric.Create( sessionId, softwareId, version,
			( (JArray) jsonObject.GetValue( "events" )! ).Select( x => x.ToObject<ISoftwareMetricEvent>() )!.ToImmutableArray(), clientId, userId );
	}

	/// <inheritdoc/>
	public override void WriteJson( JsonWriter writer, ISoftwareMetric? value, JsonSerializer serializer )
	{
		var jsonObject = new JObject();

		switch( value )
		{
			case SoftwareMetric metric:
				jsonObject.Add( "schema", SoftwareMetric.c_schema );
				jsonObject.Add( "sessionId", JToken.FromObject( metric.SessionId ) );
				jsonObject.Add( "softwareId", JToken.FromObject( metric.SoftwareId ) );
				// Writes two components when Build is undefined and three otherwise. For example,
				// Version(1,4) gives "1.4", and Version(1,4,2,7) gives "1.4.2", dropping the
				// revision.
				jsonObject.Add( "version", metric.Version.ToString( metric.Version.Build < 0 ? 2 : 3 ) );
				WriteOptionalField( jsonObject, "clientId", metric.ClientId );
				WriteOptionalField( jsonObject, "userId", metric.UserId );
				jsonObject.Add( "events", JToken.FromObject( metric.Events ) );
				jsonObject.WriteTo( writer );
				break;

			case Metrics.v2.SoftwareMetric metric:
				jsonObject.Add( "schema", Metrics.v2.SoftwareMetric.c_schema );
				jsonObject.Add( "sessionId", JToken.FromObject( metric.SessionId ) );
				jsonObject.Add( "softwareId", JToken.FromObject( metric.SoftwareId ) );
				jsonObject.Add( "version", JToken.FromObject( metric.Version ) );
				WriteOptionalField( jsonObject, "clientId", metric.ClientId );
				WriteOptionalField( jsonObject, "userId", metric.UserId );
				jsonObject.Add( "events", JToken.FromObject( metric.Events ) );
				jsonObject.WriteTo( writer );
				break;

			default:
				// A null value also lands here, and the schema then appears empty in the message.
				throw new NotSupportedException( $"Unknown schema {value?.Schema} - no converter type specified." );
		}
	}
}
