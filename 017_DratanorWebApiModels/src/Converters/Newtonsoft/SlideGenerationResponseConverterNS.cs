/*
 * Maps slide generation responses to and from JSON objects tagged with a "format" field, using
 * Newtonsoft.Json. Reading loads the whole object and picks the implementation from that tag.
 * Writing does the reverse by switching on the runtime type, so the two tag strings must match in
 * both methods.
 */
using System;
using Dratanor.WebApi.Models.Ai;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dratanor.WebApi.Models.Converters.Newtonsoft;

/// <summary>
/// JSON converter that converts <see cref="ISlideGenerationResponse"/> responses.
/// </summary>
[Obsolete("Use System.Text.Json instead")]
public class SlideGenerationResponseConverterNS : JsonConverter<ISlideGenerationResponse>
{
	/// <inheritdoc/>
	public override ISlideGenerationResponse ReadJson( JsonReader reader, Type objectType, ISlideGenerationResponse existingValue, bool hasExistingValue,
		JsonSerializer serializer )
	{
		var jsonObject = JObject.Load( reader );

		switch( jsonObject[ "format" ]?.ToString() )
		{
			case "deprecated":
				return new SlideGenerationDeprecatedResponse();
			case "MagicClipboardV1":
				// A missing or null "result" becomes an empty string. A present one is turned back
				// into text with ToString, so an object or array comes back as formatted JSON
				// text.
				return new SlideGenerationResponse( jsonObject[ "result" ]?.ToString() ?? string.Empty );
			default:
				throw new JsonSerializationException( $"Unexpected format: {jsonObject[ "format" ]}" );
		}
	}

	/// <inheritdoc/>
	public override void WriteJson( JsonWriter writer, ISlideGenerationResponse? value, JsonSerializer serializer )
	{
		var jsonObject = new JObject();

		switch( value )
		{
			case SlideGenerationDeprecatedResponse _:
				jsonObject[ "format" ] = "deprecated";
				break;
			case SlideGenerationResponse response:
				jsonObject[ "format" ] = "MagicClipboardV1";
				// Result is parsed so that it is stored as a nested JSON value rather than a
				// quoted string, which means it must hold valid JSON text.
				jsonObject[ "result" ] = JToken.Parse( response.Result );
				break;
			default:
				throw new JsonSerializationException( $"Unknown type of {nameof( ISlideGenerationResponse )}" );
		}

		jsonObject.WriteTo( writer );
	}
}
