/*
 * Stores a ReleaseVersion as its string form and reads it back with ReleaseVersion.Parse, mapping
 * null and unparseable text to null.
 */
using Newtonsoft.Json;
using System;

namespace Dratanor.WebApi.Models.Converters.Newtonsoft
{
    /// <summary>
    /// Json converter for <see cref="ReleaseVersion"/>. Non-parseable strings are interpreted as null.
    /// </summary>
    [Obsolete("Use System.Text.Json instead")]
    public sealed class ReleaseVersionConverterNS : JsonConverter<ReleaseVersion>
    {
        /// <inheritdoc/>
        public override ReleaseVersion ReadJson(JsonReader reader, Type objectType, ReleaseVersion existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // The cast expects a string or null token and sits outside the try, so only failures
            // inside Parse are turned into null.
            var tmp = (string)reader.Value;

            if (tmp is null)
                return null;

            try
            {
                return ReleaseVersion.Parse(tmp);
            }
            catch
            {
                return null;
            }
        }

        /// <inheritdoc/>
        public override void WriteJson(JsonWriter writer, ReleaseVersion value, JsonSerializer serializer)
        {
            if (value is null)
                return;

            // ToString must produce text that Parse accepts, or written versions read back as
            // null.
            writer.WriteValue(value.ToString());
        }
    }
}
