/*
 * Converts BuildIdentifier to its string form and back through BuildIdentifier.Parse, giving null
 * instead of an error when the token is null or the text does not parse.
 */
using System;
using Newtonsoft.Json;

namespace Dratanor.WebApi.Models.Converters.Newtonsoft
{
    [Obsolete("Use System.Text.Json instead")]
    public sealed class BuildIdentifierConverterNS : JsonConverter<BuildIdentifier>
    {
        public override BuildIdentifier ReadJson(JsonReader reader, Type objectType, BuildIdentifier existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var value = (string)reader.Value;
            if (value == null)
                return null;

            // Any exception from Parse is swallowed, so a malformed identifier becomes a null
            // property instead of failing the whole read.
            try
            {
                return BuildIdentifier.Parse(value);
            }
            catch
            {
                return null;
            }
        }

        public override void WriteJson(JsonWriter writer, BuildIdentifier value, JsonSerializer serializer)
        {
            if (value == null)
                return;

            writer.WriteValue(value.ToString());
        }
    }
}
