/*
 * Immutable user-guide entry that ties an id to a trigger, a list of conditions and the content to
 * show. The type attributes hand serialization to UserGuideItemConverterNS under Newtonsoft.Json
 * and to UserGuideItemConverter under System.Text.Json. Equals compares all four parts, with the
 * conditions in order, and each part is compared through its own Equals.
 */
#nullable enable annotations
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.WebApi.Models.Converters;
using Dratanor.WebApi.Models.Converters.Newtonsoft;
using Newtonsoft.Json;

namespace Dratanor.WebApi.Models.UserGuide
{
    [JsonConverter(typeof(UserGuideItemConverterNS))]
    [System.Text.Json.Serialization.JsonConverter(typeof(UserGuideItemConverter))]
    public class UserGuideItem
    {
        public UserGuideItem(string id, ITrigger trigger, ImmutableArray<ICondition> conditions, IContent content)
        {
            Id = id;
            Trigger = trigger;
            Conditions = conditions;
            Content = content;
        }

        public ImmutableArray<ICondition> Conditions { get; }

        public IContent Content { get; }

        public string Id { get; }

        public ITrigger Trigger { get; }

        private bool EvaluateCondition(ICondition c) => true;

        public override bool Equals(object? obj) => obj is UserGuideItem other && Conditions.SequenceEqual(other.Conditions) && EqualityComparer<IContent>.Default.Equals(Content, other.Content) && Id == other.Id && EqualityComparer<ITrigger>.Default.Equals(Trigger, other.Trigger);
        /// <summary>
        /// All stops at the first false result and returns true for an empty Conditions array.
        /// </summary>
        public bool EvaluateConditions() => Conditions.All(c => EvaluateCondition(c));

        public override int GetHashCode()
        {
            int hashCode = 1251481322;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Id);
            hashCode = hashCode * -1521134295 + EqualityComparer<ITrigger>.Default.GetHashCode(Trigger);
            // A default Conditions array adds 0 and an empty one adds 17; Trigger and Content go
            // through EqualityComparer, so null parts hash as 0.
            hashCode = hashCode * -1521134295 + (Conditions.IsDefault ? 0 : Conditions.Aggregate(17, (h, c) => h * 31 + EqualityComparer<ICondition>.Default.GetHashCode(c)));
            hashCode = hashCode * -1521134295 + EqualityComparer<IContent>.Default.GetHashCode(Content);
            return hashCode;
        }
    }
}
