using System;
using System.Collections.Immutable;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using Dratanor.WebApi.Models.UserGuide;

namespace Dratanor.Oak.Core.StateMachine.EffectHandlers
{
    /// <summary>
    /// The members the JSON source generator would add to this context. The project builds without
    /// that generator, so the type information comes from the reflection-based resolver; the
    /// converters on the user guide models handle their polymorphism either way.
    /// </summary>
    internal sealed partial class UserGuideJsonContext
    {
        private static readonly JsonSerializerOptions s_reflectionOptions =
            new() { TypeInfoResolver = new DefaultJsonTypeInfoResolver() };

        public UserGuideJsonContext(JsonSerializerOptions options) : base(options)
        {
        }

        public static UserGuideJsonContext Default { get; } = new(new JsonSerializerOptions());

        public JsonTypeInfo<ImmutableHashSet<string>> ImmutableHashSetString => Get<ImmutableHashSet<string>>();

        public JsonTypeInfo<string[]> StringArray => Get<string[]>();

        public JsonTypeInfo<UserGuideItem[]> UserGuideItemArray => Get<UserGuideItem[]>();

        protected override JsonSerializerOptions GeneratedSerializerOptions => s_reflectionOptions;

        private static JsonTypeInfo<T> Get<T>() => (JsonTypeInfo<T>)s_reflectionOptions.GetTypeInfo(typeof(T));

        public override JsonTypeInfo GetTypeInfo(Type type) => s_reflectionOptions.GetTypeInfo(type);
    }
}
