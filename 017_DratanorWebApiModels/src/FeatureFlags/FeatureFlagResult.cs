/*
 * Wraps an immutable array of feature flag states as one result, with a converter for each of the
 * two JSON libraries. Two results are equal when their states match element by element in the same
 * order.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.WebApi.Models.Converters.Newtonsoft;
using Newtonsoft.Json;

namespace Dratanor.WebApi.Models.FeatureFlags
{
    [JsonConverter(typeof(FeatureFlagResultConverterNS))]
    [System.Text.Json.Serialization.JsonConverter(typeof(FeatureFlagResultConverter))]
    public class FeatureFlagResult
    {
        public FeatureFlagResult(ImmutableArray<FeatureFlagState> featureFlagStates)
        {
            FeatureFlagStates = featureFlagStates;
        }

        public ImmutableArray<FeatureFlagState> FeatureFlagStates { get; }

        #region Equality members

        /// <exclude />
        public override bool Equals(object? obj)
        {
            var featureFlag = obj as FeatureFlagResult;
            return featureFlag != null && FeatureFlagStates.SequenceEqual(featureFlag.FeatureFlagStates);
        }

        /// <exclude />
        public override int GetHashCode()
        {
            var hashCode = 250318305;
            // A default, uninitialised array adds 0. Otherwise the states fold as h*31 plus each
            // state's hash, starting from 17, so an empty array gives 250318305+17. Swapping two
            // states changes the hash, just as it changes the ordered comparison in Equals.
            hashCode = hashCode + (FeatureFlagStates.IsDefault ? 0 : FeatureFlagStates.Aggregate(17, (h, s) => h * 31 + EqualityComparer<FeatureFlagState>.Default.GetHashCode(s)));
            return hashCode;
        }

        #endregion
    }
}
