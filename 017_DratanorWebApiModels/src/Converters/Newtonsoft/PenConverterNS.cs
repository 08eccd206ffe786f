/*
 * Maps a Pen to a JSON object with a nested "color" object and a numeric "thickness", and back.
 */
using Dratanor.WebApi.Models.RemoteResources.V1;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Dratanor.WebApi.Models.Converters.Newtonsoft
{
    /// <summary>
    /// A converter for <see cref="Pen"/> based on Newtonsoft.Json.
    /// </summary>
    [Obsolete("Use System.Text.Json instead")]
    public sealed class PenConverterNS : JsonConverter<Pen>
    {
        /// <inheritdoc/>
        public override Pen ReadJson(JsonReader reader, Type objectType, Pen existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var json = JObject.Load(reader);

            // The cast requires "color" to be a JSON object. The Color is deserialized with a
            // default serializer rather than the one passed in, so settings on the calling
            // serializer do not reach it.
            var color = ((JObject)json["color"]).ToObject<Color>();
            var thickness = json.Value<double>("thickness");

            return new Pen(color, thickness);
        }

        /// <inheritdoc/>
        public override void WriteJson(JsonWriter writer, Pen value, JsonSerializer serializer)
        {
            new JObject {
                { "color", JToken.FromObject(value.Color) },
                { "thickness", JToken.FromObject(value.Thickness) }
            }.WriteTo(writer);
        }
    }
}
