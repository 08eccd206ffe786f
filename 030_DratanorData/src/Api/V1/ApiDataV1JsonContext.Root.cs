// The part of ApiDataV1JsonContext that the System.Text.Json source generator would write (the build
// does not run it): the default instance with the options of its JsonSourceGenerationOptions
// attribute, and the contract the JSON reader reads. Contracts are made by reflection.
#nullable enable annotations
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace Dratanor.Data.Api.V1
{
    public partial class ApiDataV1JsonContext
    {
        private static readonly JsonSerializerOptions s_defaultOptions = new()
        {
            WriteIndented = false,
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
            PropertyNameCaseInsensitive = true,
            AllowTrailingCommas = true,
        };

        private static readonly DefaultJsonTypeInfoResolver s_reflectionResolver = new();

        private JsonTypeInfo<ApiData>? _apiData;

        public ApiDataV1JsonContext() : base(null)
        {
        }

        public ApiDataV1JsonContext(JsonSerializerOptions options) : base(options)
        {
        }

        public static ApiDataV1JsonContext Default { get; } = new(new JsonSerializerOptions(s_defaultOptions));

        protected override JsonSerializerOptions? GeneratedSerializerOptions { get; } = s_defaultOptions;

        public JsonTypeInfo<ApiData> ApiData => _apiData ??= (JsonTypeInfo<ApiData>)Options.GetTypeInfo(typeof(ApiData));

        public override JsonTypeInfo? GetTypeInfo(Type type) => s_reflectionResolver.GetTypeInfo(type, Options);
    }
}
