#pragma warning disable CS8669 // The annotation for nullable reference types should only be used in code within a '#nullable' annotations context
#nullable enable annotations

using System.Text.Json.Serialization;

namespace Dratanor.Data.Api.V1
{
    [JsonSourceGenerationOptions(WriteIndented = false, PropertyNamingPolicy = JsonKnownNamingPolicy.CamelCase, PropertyNameCaseInsensitive = true, AllowTrailingCommas = true)]
    [JsonSerializable(typeof(ApiData))]
    [JsonSerializable(typeof(ApiRuleTargets))]
    public partial class ApiDataV1JsonContext : JsonSerializerContext
    {
    }
}
#pragma warning restore CS8669 // The annotation for nullable reference types should only be used in code within a '#nullable' annotations context
