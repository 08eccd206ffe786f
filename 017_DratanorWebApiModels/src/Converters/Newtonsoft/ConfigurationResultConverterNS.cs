/*
 * Round-trips ConfigurationResult as a JSON object with two arrays, "featureFlagStates" and
 * "stylePreferences". Reading maps each element through ToObject into FeatureFlagState or
 * IStylePreference and freezes the results into immutable arrays; writing hands both collections
 * to JToken.FromObject.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Dratanor.WebApi.Models.Configurations;
using Dratanor.WebApi.Models.FeatureFlags;
using Dratanor.WebApi.Models.StylePreferences;

namespace Dratanor.WebApi.Models.Converters.Newtonsoft
{
    [Obsolete("Use System.Text.Json instead")]
    public sealed class ConfigurationResultConverterNS : JsonConverter<ConfigurationResult>
    {
        /// <summary>
        /// ReadJson and WriteJson share these names, so written fields stay readable by this
        /// converter; "featureFlagStates" is also the field name FeatureFlagResultConverterNS uses.
        /// </summary>
        private const string c_featureFlags    = "featureFlagStates";
        private const string c_stylePreferences = "stylePreferences";

        public override ConfigurationResult ReadJson(JsonReader reader, Type objectType, ConfigurationResult existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jsonObject = JObject.Load(reader);

            // Both fields are expected to be present and to hold arrays; element order is kept in
            // the immutable arrays.
            var featureFlagStates = ((JArray)jsonObject.GetValue(c_featureFlags)).Select(ffs => ffs.ToObject<FeatureFlagState>()).ToImmutableArray();
            var stylePreferences = ((JArray)jsonObject.GetValue(c_stylePreferences)).Select(sps => sps.ToObject<IStylePreference>()).ToImmutableArray();

            return new ConfigurationResult(featureFlagStates, stylePreferences);
        }

        public override void WriteJson(JsonWriter writer, ConfigurationResult value, JsonSerializer serializer)
        {
            var jsonObject = new JObject() { { c_featureFlags, JToken.FromObject(value.FeatureFlagStates) }, { c_stylePreferences, JToken.FromObject(value.StylePreferences) } };

            jsonObject.WriteTo(writer);
        }
    }
}
