/*
 * Converts v1 software metric events to and from JSON objects selected by a "schema" field. Event
 * time is stored as two tick counts, the clock-time ticks and the UTC offset ticks. ReadJson
 * rebuilds the same DateTimeOffset from them, so both fields must be present for the time to
 * survive.
 */
using System;
using System.Collections.Immutable;
using Dratanor.WebApi.Models.Metrics;
using Dratanor.WebApi.Models.Metrics.v1;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dratanor.WebApi.Models.Converters.Newtonsoft;

/// <summary>
/// JSON that converts <see cref="ISoftwareMetricEvent"/> implementations.
/// </summary>
[Obsolete( "Use System.Text.Json instead" )]
public class SoftwareMetricEventConverterNS : JsonConverter<ISoftwareMetricEvent>
{
	/// <inheritdoc/>
	public override ISoftwareMetricEvent? ReadJson( JsonReader reader, Type objectType, ISoftwareMetricEvent? existingValue, bool hasExistingValue,
		JsonSerializer serializer )
	{
		var jsonObject = JObject.Load( reader );

		// The DateTimeOffset constructor reads eventTime as clock time at the given offset; for an
		// offset of +02:00, eventTimeOffset holds 72,000,000,000 ticks. The event type id must be
		// a hyphenated 32-digit Guid in "D" format, which is how JToken.FromObject writes a Guid.
		return jsonObject.Value<string>( "schema" ) switch
		{
			SoftwareMetricEvent.c_schema => SoftwareMetricEvent.Create(
				Guid.ParseExact( jsonObject.Value<string>( "eventTypeId" )!, "D" ),
				new DateTimeOffset( jsonObject.Value<long>( "eventTime" ), new TimeSpan( jsonObject.Value<long>( "eventTimeOffset" ) ) ),
				jsonObject.GetValue( "observations" )!.ToObject<IImmutableDictionary<string, string>>()!,
				jsonObject.GetValue( "measurements" )!.ToObject<IImmutableDictionary<string, double>>()!
			),
			var schema => throw new NotSupportedException( $"Unknown schema {schema} - no implementation type specified." )
		};
	}

	/// <inheritdoc/>
	public override void WriteJson( JsonWriter writer, ISoftwareMetricEvent? value, JsonSerializer serializer )
	{
		switch( value )
		{
			case SoftwareMetricEvent info:
				new JObject
				{
					{ "schema", SoftwareMetricEvent.c_schema },
					{ "eventTime", info.EventTime.Ticks },
					{ "eventTimeOffset", info.EventTime.Offset.Ticks },
					{ "eventTypeId", JToken.FromObject( info.EventTypeId ) },
					{ "observations", JToken.FromObject( info.Observations ) },
					{ "measurements", JToken.FromObject( info.Measurements ) }
				}.WriteTo( writer );
				break;

			default:
				// Null values and event implementations other than SoftwareMetricEvent are
				// rejected here.
				throw new NotSupportedException( $"Unknown schema {value?.Schema} - no converter type specified." );
		}
	}
}
