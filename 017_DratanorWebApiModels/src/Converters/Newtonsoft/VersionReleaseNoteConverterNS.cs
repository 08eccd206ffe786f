/*
 * Converts a release note to and from a JSON object with version, timestamp and notes properties.
 * The timestamp travels as DateTime ticks, a long, rather than as a date string.
 */
using System;
using Newtonsoft.Json.Linq;

using JsonSerializer = Newtonsoft.Json.JsonSerializer;
using JsonWriter = Newtonsoft.Json.JsonWriter;
using JsonReader = Newtonsoft.Json.JsonReader;

namespace Dratanor.WebApi.Models.Converters.Newtonsoft
{
    [Obsolete("Use System.Text.Json instead")]
    public class VersionReleaseNoteConverterNS : global::Newtonsoft.Json.JsonConverter<VersionReleaseNote>
    {
        public override VersionReleaseNote ReadJson(JsonReader reader, Type objectType, VersionReleaseNote? existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var obj = JObject.Load(reader);

            var version = obj.Value<string>("version")!;
            // Ticks are read back with Kind set to Utc without any conversion, so a local time
            // written earlier returns with the same ticks but labelled Utc. Ticks outside
            // DateTime's range make this constructor throw.
            var timestamp = new DateTime(obj.Value<long>("timestamp"), DateTimeKind.Utc);
            var notes = obj.Value<string>("notes")!;

            return new VersionReleaseNote(version, timestamp, notes);
        }

        public override void WriteJson(JsonWriter writer, VersionReleaseNote? value, JsonSerializer serializer)
        {
            if (value == null)
                return;

            new JObject
                {
                    {"version", JToken.FromObject(value.Version)},
                    {"timestamp", JToken.FromObject(value.Timestamp.Ticks)},
                    {"notes", JToken.FromObject(value.Notes)}
                }
                .WriteTo(writer);
        }
    }
}
