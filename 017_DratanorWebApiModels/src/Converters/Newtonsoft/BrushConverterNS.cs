/*
 * Reads and writes IBrush as a JSON object whose "type" field picks the concrete brush. Only
 * solid-color brushes carry data, in a nested "color" object, and any other brush collapses to
 * UnknownBrush on both sides.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Dratanor.WebApi.Models.RemoteResources.V1;

namespace Dratanor.WebApi.Models.Converters.Newtonsoft
{
    [Obsolete("Use System.Text.Json instead")]
    public sealed class BrushConverterNS : JsonConverter<IBrush>
    {
        public override IBrush ReadJson(JsonReader reader, Type objectType, IBrush existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jsonObject = JObject.Load(reader);

            // A missing or unrecognized "type" falls to the default branch, so an object written
            // as {"type":"unknown"} reads back as UnknownBrush.
            switch (jsonObject.Value<string>("type"))
            {
                case "solidcolor":
                    // The nested color object is mapped by ToObject, which uses its own default
                    // serializer rather than the one passed in.
                    return new SolidColorBrush(((JObject)jsonObject["color"]).ToObject<Color>());
                default:
                    return new UnknownBrush();
            }
        }

        public override void WriteJson(JsonWriter writer, IBrush value, JsonSerializer serializer)
        {
            var jsonObject = new JObject();

            if (value is SolidColorBrush solidColorBrush)
            {
                jsonObject.Add("type", JToken.FromObject("solidcolor"));
                jsonObject.Add("color", JToken.FromObject(solidColorBrush.Color));
            }
            else
            {
                jsonObject.Add("type", JToken.FromObject("unknown"));
            }

            jsonObject.WriteTo(writer);
        }
    }
}
