/*
 * Immutable list of user-guide items, serialized through UserGuideResultConverterNS under
 * Newtonsoft.Json and UserGuideResultConverter under System.Text.Json, and equal when the items
 * match in order.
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
    [JsonConverter(typeof(UserGuideResultConverterNS))]
    [System.Text.Json.Serialization.JsonConverter(typeof(UserGuideResultConverter))]
    public class UserGuideResult
    {
        public UserGuideResult(ImmutableArray<UserGuideItem> items)
        {
            Items = items;
        }

        public ImmutableArray<UserGuideItem> Items { get; }

        public override bool Equals(object? obj) => obj is UserGuideResult other && Items.SequenceEqual(other.Items);
        /// <summary>
        /// An empty list hashes to -604923257 + 17 = -604923240, and a default one to -604923257.
        /// </summary>
        public override int GetHashCode() => -604923257 + (Items.IsDefault ? 0 : Items.Aggregate(17, (h, i) => h * 31 + EqualityComparer<UserGuideItem>.Default.GetHashCode(i)));
    }
}
