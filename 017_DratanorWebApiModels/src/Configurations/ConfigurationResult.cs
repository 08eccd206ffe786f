/*
 * Holds the feature flag states and style preferences as immutable arrays. Equality compares both
 * arrays element by element in order, so the same items in a different order make the results
 * unequal. Converters for both JSON libraries are attached to the class.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Newtonsoft.Json;
using Dratanor.WebApi.Models.Converters.Newtonsoft;
using Dratanor.WebApi.Models.FeatureFlags;
using Dratanor.WebApi.Models.StylePreferences;

namespace Dratanor.WebApi.Models.Configurations
{
    [JsonConverter(typeof(ConfigurationResultConverterNS))]
    [System.Text.Json.Serialization.JsonConverter(typeof(ConfigurationResultConverter))]
    public sealed class ConfigurationResult
    {
        public ConfigurationResult(ImmutableArray<FeatureFlagState> featureFlagStates, ImmutableArray<IStylePreference> stylePreferences)
        {
            FeatureFlagStates = featureFlagStates;
            StylePreferences = stylePreferences;
        }
        
        public ImmutableArray<FeatureFlagState> FeatureFlagStates { get; }

        public ImmutableArray<IStylePreference> StylePreferences { get; }

        public override bool Equals(object? obj)
        {
            // SequenceEqual checks length and each pair by position, using each element type's
            // default equality.
            return obj is ConfigurationResult other &&
                   this.FeatureFlagStates.SequenceEqual(other.FeatureFlagStates) &&
                   this.StylePreferences.SequenceEqual(other.StylePreferences);
        }

        /// <summary>
        /// The hash combines the hashes of the array elements, so two results that Equals treats
        /// as equal hash the same.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                // Each array is folded from seed 17 by multiplying by 31 and adding the element
                // hash; an uninitialised array adds 0, while an empty one adds 17. Both results
                // are then mixed with the outer multiplier, and unchecked lets overflow wrap.
                int hashCode = 123789634;
                hashCode = (hashCode * -1521134295) + (FeatureFlagStates.IsDefault ? 0 : FeatureFlagStates.Aggregate(17, (h, s) => h * 31 + EqualityComparer<FeatureFlagState>.Default.GetHashCode(s)));
                hashCode = (hashCode * -1521134295) + (StylePreferences.IsDefault ? 0 : StylePreferences.Aggregate(17, (h, p) => h * 31 + EqualityComparer<IStylePreference>.Default.GetHashCode(p)));
                return hashCode;
            }
        }
    }
}
