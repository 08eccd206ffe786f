/*
 * Converts a version number to and from a JSON object with four named properties: year, release,
 * type and revision. Reading loads the whole object first, then pulls each property by name, so
 * property order in the input does not matter. Writing emits the same four names in a fixed order.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using JsonSerializer = Newtonsoft.Json.JsonSerializer;

namespace Dratanor.WebApi.Models.Converters.Newtonsoft
{
    [Obsolete("Use System.Text.Json instead")]
    public sealed class VersionNumberConverterNS : JsonConverter<VersionNumber>
    {
        private const string c_release = "release";
        private const string c_revision = "revision";
        private const string c_type = "type";
        private const string c_year = "year";

        public override VersionNumber ReadJson(JsonReader reader, Type objectType, VersionNumber existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject obj = JObject.Load(reader);

            // The ! operators only silence nullability warnings; they add no runtime check on
            // missing properties.
            var year = obj[c_year]!.Value<int>();
            var release = obj[c_release]!.Value<int>();
            var type = obj[c_type]!.Value<string>()!;
            var revision = obj[c_revision]!.Value<int>();

            return new VersionNumber(year, release, type, revision);
        }

        public override void WriteJson(JsonWriter writer, VersionNumber? value, JsonSerializer serializer)
        {
            // A null value writes nothing, not even a JSON null token.
            if (value == null)
                return;

            new JObject
            {
                {c_year, JToken.FromObject(value.Year)},
                {c_release, JToken.FromObject(value.Release)},
                {c_type, JToken.FromObject(value.Type)},
                {c_revision, JToken.FromObject(value.Revision)}
            }.WriteTo(writer);
        }
    }
}
