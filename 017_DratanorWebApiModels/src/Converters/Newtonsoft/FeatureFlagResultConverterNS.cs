/*
 * Wraps the feature flag states in an object with a single "featureFlagStates" array. Reading
 * loads the object, converts each element to FeatureFlagState and passes the immutable array to
 * FeatureFlagResult; writing serializes FeatureFlagStates back under the same name.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Dratanor.WebApi.Models.FeatureFlags;

namespace Dratanor.WebApi.Models.Converters.Newtonsoft
{
    [Obsolete("Use System.Text.Json instead")]
    public class FeatureFlagResultConverterNS : JsonConverter<FeatureFlagResult>
    {
        public override FeatureFlagResult ReadJson(JsonReader reader, Type objectType, FeatureFlagResult existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // The field must be present and hold an array; any other fields in the object are
            // ignored.
            var featureFlagStates = (JArray)JObject.Load(reader).GetValue("featureFlagStates");
            var featureFlagResult = featureFlagStates.Select(ffs => ffs.ToObject<FeatureFlagState>()).ToImmutableArray();

            return new FeatureFlagResult(featureFlagResult);
        }

        public override void WriteJson(JsonWriter writer, FeatureFlagResult value, JsonSerializer serializer)
        {
            var jsonObject = new JObject() { { "featureFlagStates", JToken.FromObject(value.FeatureFlagStates) } };

            jsonObject.WriteTo(writer);
        }
    }
}
