/*
 * Condition with no fields: every instance equals every other, and all share one fixed hash.
 */
#nullable enable annotations
using Dratanor.WebApi.Models.Converters;
using Newtonsoft.Json;

namespace Dratanor.WebApi.Models.UserGuide
{
    public sealed class UnknownCondition : ICondition
    {
        public override bool Equals(object? obj) => obj is UnknownCondition;
        public override int GetHashCode() => -1195233655;
    }
}
