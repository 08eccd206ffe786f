/*
 * Records whether one feature flag, identified by its id, is enabled, as an immutable value
 * compared by both id and state.
 */
using System;
using System.Collections.Generic;
using Dratanor.WebApi.Models.Converters.Newtonsoft;
using Newtonsoft.Json;

namespace Dratanor.WebApi.Models.FeatureFlags
{
    [JsonConverter(typeof(FeatureFlagStateConverterNS))]
    [System.Text.Json.Serialization.JsonConverter(typeof(FeatureFlagStateConverter))]
    public class FeatureFlagState
    {
        public FeatureFlagState(string featureFlagId, bool enabled)
        {
            // A null id is rejected here, so Equals and GetHashCode can rely on FeatureFlagId
            // being set; an empty string is still accepted.
            FeatureFlagId = featureFlagId ?? throw new ArgumentNullException(nameof(featureFlagId));
            Enabled = enabled;
        }

        public bool Enabled { get; }

        public string FeatureFlagId { get; }

        #region Equality members

        /// <exclude />
        public override bool Equals(object? obj)
        {
            var flagState = obj as FeatureFlagState;
            // Ids are compared with string ==, which is ordinal and case-sensitive, so "A" and "a"
            // count as different flags.
            return flagState != null
                && Enabled == flagState.Enabled
                && FeatureFlagId == flagState.FeatureFlagId;
        }

        /// <exclude />
        public override int GetHashCode()
        {
            var hashCode = 224573504;
            hashCode = hashCode * -1521134295 + Enabled.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(FeatureFlagId);
            return hashCode;
        }

        #endregion
    }
}
