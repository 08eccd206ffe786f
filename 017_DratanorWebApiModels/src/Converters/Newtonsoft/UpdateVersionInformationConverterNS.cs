/*
 * Converts update version information to and from a flat JSON object. ReadJson reads the string
 * fields and converts each release note and the release version with ToObject. It then passes
 * everything to the constructor in that constructor's parameter order. WriteJson writes the same
 * keys back.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dratanor.WebApi.Models.Converters.Newtonsoft;

/// <summary>
/// JSON converter that converts <see cref="UpdateVersionInformation"/> objects.
/// </summary>
[Obsolete( "Use System.Text.Json instead" )]
public sealed class UpdateVersionInformationConverterNS : JsonConverter<UpdateVersionInformation>
{
	/// <summary>
	/// Used by both ReadJson and WriteJson, so the release version key stays the same in both
	/// directions.
	/// </summary>
	private const string c_softwareRelease = "releaseVersion";

	/// <inheritdoc/>
	public override UpdateVersionInformation ReadJson( JsonReader reader, Type objectType, UpdateVersionInformation? existingValue, bool hasExistingValue, JsonSerializer serializer )
	{
		var jsonObject = JObject.Load( reader );
		var url = jsonObject.Value<string>( "url" )!;
		var checksum = jsonObject.Value<string>( "checksum" )!;
		var updaterChecksum = jsonObject.Value<string>( "updaterChecksum" )!;
		var updaterRunner = jsonObject.Value<string>( "updaterRunner" )!;
		var updaterUrl = jsonObject.Value<string>( "updaterUrl" )!;
		// "releaseNotes" must be a JSON array, and each element is converted separately.
		var releaseNotes = ( (JArray) jsonObject.GetValue( "releaseNotes" )! ).Select( x => x.ToObject<VersionReleaseNote>() )!.ToImmutableArray();

		// The constructor order differs from the JSON key order: url comes before releaseNotes and
		// checksum, and updaterUrl comes before updaterChecksum.
		return new UpdateVersionInformation(
			jsonObject[ c_softwareRelease ]!.ToObject<ReleaseVersion>()!,
			url,
			releaseNotes,
			checksum,
			updaterUrl,
			updaterChecksum,
			updaterRunner
		);
	}

	/// <inheritdoc/>
	public override void WriteJson( JsonWriter writer, UpdateVersionInformation? value, JsonSerializer serializer )
	{
		// A null value writes no token at all.
		if( value is null )
		{
			return;
		}

		new JObject
		{
			{ c_softwareRelease, JToken.FromObject( value.ReleaseVersion ) },
			{ "url", JToken.FromObject( value.Url ) },
			{ "checksum", JToken.FromObject( value.Checksum ) },
			{ "updaterChecksum", JToken.FromObject( value.UpdaterChecksum ) },
			{ "updaterUrl", JToken.FromObject( value.UpdaterUrl ) },
			{ "updaterRunner", JToken.FromObject( value.UpdaterRunner ) },
			{ "releaseNotes", JToken.FromObject( value.ReleaseNotes ) }
		}.WriteTo( writer );
	}
}
