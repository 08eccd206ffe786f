using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace Dratanor.Oak.Core.Services
{
    /// <summary>
    /// The members the JSON source generator would add to this context. The project builds without
    /// that generator, so the type information comes from the reflection-based resolver, with the
    /// camel-case, case-insensitive names the context's options ask for.
    /// </summary>
    internal sealed partial class ArkJsonContext
    {
        private static readonly JsonSerializerOptions s_reflectionOptions = new()
        {
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
            PropertyNameCaseInsensitive = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver()
        };

        public ArkJsonContext(JsonSerializerOptions options) : base(options)
        {
        }

        protected override JsonSerializerOptions GeneratedSerializerOptions => s_reflectionOptions;

        public override JsonTypeInfo GetTypeInfo(Type type) => s_reflectionOptions.GetTypeInfo(type);
    }
}
