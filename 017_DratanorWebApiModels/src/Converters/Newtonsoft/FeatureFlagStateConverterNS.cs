/*
 * Maps a FeatureFlagState to an object with a string "featureFlagId" and a boolean "enabled", and
 * builds the state from those two fields on read.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Dratanor.WebApi.Models.FeatureFlags;

namespace Dratanor.WebApi.Models.Converters.Newtonsoft
{
    [Obsolete("Use System.Text.Json instead")]
    public class FeatureFlagStateConverterNS : JsonConverter<FeatureFlagState>
    {
        public override FeatureFlagState ReadJson(JsonReader reader, Type objectType, FeatureFlagState existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // The whole object is loaded first so its fields can be read by name in any order;
            // fields other than these two are ignored.
            var jsonToken     = JObject.Load(reader) as JToken;
            var featureFlagId = jsonToken.Value<string>("featureFlagId");
            var enabled       = jsonToken.Value<bool>("enabled");

            return new FeatureFlagState(featureFlagId, enabled);
        }

        public override void WriteJson(JsonWriter writer, FeatureFlagState value, JsonSerializer serializer)
        {
            var jsonObject = new JObject() { { "featureFlagId", JToken.FromObject(value.FeatureFlagId) }, { "enabled", JToken.FromObject(value.Enabled) } };
            
            jsonObject.WriteTo(writer);
        }
    }
}
