/*
 * Supplies System.Text.Json contract metadata for several web API model and collection types, each
 * exposed through a public property that lazily caches the JsonTypeInfo resolved from Options.
 * Each Create_ method first defers to any custom converter registered on the options and otherwise
 * builds object or collection metadata around the matching SerializeHandler. For
 * VersionUpToDateResult, the property list (PropInit), the constructor parameter list
 * (CtorParamInit) and the creator delegate must agree on names and positions, because
 * deserialization feeds read-only properties through the constructor. The serialize handlers write
 * JSON directly with a Utf8JsonWriter and handle nested values through this context's other
 * type-info properties.
 */
#pragma warning disable CS0618 // Suppress warnings on Obsolete types and members

namespace Dratanor.WebApi.Models.Converters
{
    public partial class ModelJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext
    {
        /// <summary>
        /// Describes the three constructor parameters of VersionUpdateAvailableResult (track,
        /// groupPolicy, update at positions 0, 1 and 2). The positions must match the argument
        /// order the constructor-based creator uses, and none of them declares a default in the
        /// constructor.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[] VersionUpdateAvailableResultCtorParamInit()
        {
            return new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[]
            {
                new()
                {
                    Name = "track",
                    ParameterType = typeof(global::Dratanor.WebApi.Models.ReleaseTrackType),
                    Position = 0,
                    HasDefaultValue = false,
                    DefaultValue = default(global::Dratanor.WebApi.Models.ReleaseTrackType),
                },
                new()
                {
                    Name = "groupPolicy",
                    ParameterType = typeof(global::Dratanor.WebApi.Models.ReleaseTrackGroupPolicy),
                    Position = 1,
                    HasDefaultValue = false,
                    DefaultValue = global::Dratanor.WebApi.Models.ReleaseTrackGroupPolicy.None,
                },
                new()
                {
                    Name = "update",
                    ParameterType = typeof(global::Dratanor.WebApi.Models.UpdateVersionInformation),
                    Position = 2,
                    HasDefaultValue = false,
                    DefaultValue = null,
                }
            };
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.VersionUpToDateResult> VersionUpToDateResult
        {
            // The first read resolves the contract through Options, which can route to
            // Create_VersionUpToDateResult, and stores it in the backing field; every later read
            // returns the cached instance without another lookup.
            get => _VersionUpToDateResult ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.VersionUpToDateResult>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.VersionUpToDateResult));
        }

        /// <summary>
        /// Builds the contract for VersionUpToDateResult, or reuses the one a runtime custom
        /// converter provides, and always marks this context as the resolver that produced it.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.VersionUpToDateResult> Create_VersionUpToDateResult(global::System.Text.Json.JsonSerializerOptions options)
        {
            // If the options hold a converter for this type, that converter's contract is returned
            // unchanged apart from OriginatingResolver, and none of the metadata below is built.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.VersionUpToDateResult>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.VersionUpToDateResult> jsonTypeInfo))
            {
                // ObjectCreator is null, so deserialization must go through the parameterized
                // creator: args[0] is cast to ReleaseTrackType and args[1] to
                // ReleaseTrackGroupPolicy, matching positions 0 and 1 in
                // VersionUpToDateResultCtorParamInit. Reordering either list without the other
                // would feed a value to the wrong parameter or fail the cast.
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Dratanor.WebApi.Models.VersionUpToDateResult> objectInfo = new()
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = new global::System.Func<object[], global::Dratanor.WebApi.Models.VersionUpToDateResult>((global::System.Object[] args) => new global::Dratanor.WebApi.Models.VersionUpToDateResult((global::Dratanor.WebApi.Models.ReleaseTrackType)args[0], (global::Dratanor.WebApi.Models.ReleaseTrackGroupPolicy)args[1])),
                    PropertyMetadataInitializer = _ => VersionUpToDateResultPropInit(options),
                    ConstructorParameterMetadataInitializer = VersionUpToDateResultCtorParamInit,
                    SerializeHandler = VersionUpToDateResultSerializeHandler,
                };

                // CreateObjectInfo combines the creator, the lazily run property and parameter
                // initializers and the fast-path handler into a single JsonTypeInfo bound to these
                // options.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo(
                    options,
                    objectInfo);
                // Sets the type-level number handling to its default value rather than choosing a
                // per-type setting.
                jsonTypeInfo.NumberHandling = default;
            }

            // Set on both branches so the returned contract, even a converter-backed one, records
            // this context as its origin.
            jsonTypeInfo.OriginatingResolver = this;

            return jsonTypeInfo;
        }

        /// <summary>
        /// Returns the two serializable properties of VersionUpToDateResult. Both have a getter and
        /// no setter, so on deserialization their values can only arrive through the constructor
        /// parameters that match them by name.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] VersionUpToDateResultPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            // The size equals the number of property entries filled below; adding a property means
            // growing this array and filling a new index.
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[2];

            // GroupPolicy sits at index 0. JsonPropertyName is null, so its JSON name comes from
            // PropertyName after any naming policy on the options is applied.
            global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Dratanor.WebApi.Models.ReleaseTrackGroupPolicy> info0 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.VersionUpToDateResult),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.VersionUpToDateResult)obj).GroupPolicy,
                Setter = null,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "GroupPolicy",
                JsonPropertyName = null,
            };

            // CreatePropertyInfo binds the values to the options, so the converter for
            // ReleaseTrackGroupPolicy is resolved from those options because Converter is null.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info0);

            // Track sits at index 1, with the same read-only, public, non-virtual shape as
            // GroupPolicy.
            global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Dratanor.WebApi.Models.ReleaseTrackType> info1 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.VersionUpToDateResult),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.VersionUpToDateResult)obj).Track,
                Setter = null,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Track",
                JsonPropertyName = null,
            };

            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info1);

            return properties;
        }

        /// <summary>
        /// Writes a VersionUpToDateResult without consulting the metadata, using fixed
        /// property-name fields, so the output shape is set here and not by the property list.
        /// </summary>
        private void VersionUpToDateResultSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Dratanor.WebApi.Models.VersionUpToDateResult value)
        {
            // A null reference becomes the JSON literal null instead of an empty object.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // Writes one object containing exactly two members, in the order groupPolicy then
            // track, each named from its PropName_ field.
            writer.WriteStartObject();
            writer.WritePropertyName(PropName_groupPolicy);
            // The enum value is written through the context's ReleaseTrackGroupPolicy contract, so
            // any converter registered there decides whether it appears as a number or a string.
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.GroupPolicy, this.ReleaseTrackGroupPolicy);
            writer.WritePropertyName(PropName_track);
            // Track uses the ReleaseTrackType contract in the same way; the handler writes no
            // other members.
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.Track, this.ReleaseTrackType);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Lists the two constructor parameters of VersionUpToDateResult by name and position. The
        /// names let the deserializer match incoming JSON members to the GroupPolicy and Track
        /// properties, and the positions index into the args array of the creator in
        /// Create_VersionUpToDateResult.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[] VersionUpToDateResultCtorParamInit()
        {
            return new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[]
            {
                new()
                {
                    Name = "track",
                    ParameterType = typeof(global::Dratanor.WebApi.Models.ReleaseTrackType),
                    Position = 0,
                    HasDefaultValue = false,
                    DefaultValue = default(global::Dratanor.WebApi.Models.ReleaseTrackType),
                },
                new()
                {
                    Name = "groupPolicy",
                    ParameterType = typeof(global::Dratanor.WebApi.Models.ReleaseTrackGroupPolicy),
                    Position = 1,
                    HasDefaultValue = false,
                    DefaultValue = global::Dratanor.WebApi.Models.ReleaseTrackGroupPolicy.None,
                }
            };
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Immutable.IImmutableDictionary<string, double>> IImmutableDictionaryStringDouble
        {
            // Lazily caches the dictionary contract exactly as the other accessors do: resolve
            // once through Options, then reuse the stored instance.
            get => _IImmutableDictionaryStringDouble ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Immutable.IImmutableDictionary<string, double>>)Options.GetTypeInfo(typeof(global::System.Collections.Immutable.IImmutableDictionary<string, double>));
        }

        /// <summary>
        /// Builds the contract for an interface-typed immutable dictionary. It has no public
        /// constructor, so deserialization collects entries and builds the result in one step.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Immutable.IImmutableDictionary<string, double>> Create_IImmutableDictionaryStringDouble(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Immutable.IImmutableDictionary<string, double>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Immutable.IImmutableDictionary<string, double>> jsonTypeInfo))
            {
                // ObjectCreator is null because an interface cannot be instantiated; only the
                // serialize handler is supplied here.
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Immutable.IImmutableDictionary<string, double>> info = new()
                {
                    ObjectCreator = null,
                    SerializeHandler = IImmutableDictionaryStringDoubleSerializeHandler,
                };

                // On read, the parsed key/value pairs are handed to
                // ImmutableDictionary.CreateRange, which returns the concrete ImmutableDictionary
                // assigned to the interface.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateImmutableDictionaryInfo<global::System.Collections.Immutable.IImmutableDictionary<string, double>, string, double>(options, info, createRangeFunc: global::System.Collections.Immutable.ImmutableDictionary.CreateRange<string, double>);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;

            return jsonTypeInfo;
        }

        /// <summary>
        /// Writes the dictionary as a JSON object whose member names are the keys and whose values
        /// are JSON numbers.
        /// </summary>
        private void IImmutableDictionaryStringDoubleSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Immutable.IImmutableDictionary<string, double> value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // An empty dictionary produces {}; a null one has already produced null above.
            writer.WriteStartObject();

            foreach (global::System.Collections.Generic.KeyValuePair<string, double> entry in value)
            {
                // Member order follows the dictionary's enumeration order. For example, a single
                // entry of "a" with 1.5 writes {"a":1.5}. Utf8JsonWriter rejects NaN and
                // infinities with an ArgumentException, because JSON has no literal for them.
                writer.WriteNumber(entry.Key, entry.Value);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Immutable.IImmutableDictionary<string, string>> IImmutableDictionaryStringString
        {
            // Same lazy caching as the other accessors, for the string-to-string dictionary
            // contract.
            get => _IImmutableDictionaryStringString ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Immutable.IImmutableDictionary<string, string>>)Options.GetTypeInfo(typeof(global::System.Collections.Immutable.IImmutableDictionary<string, string>));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Immutable.IImmutableDictionary<string, string>> Create_IImmutableDictionaryStringString(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Immutable.IImmutableDictionary<string, string>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Immutable.IImmutableDictionary<string, string>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Immutable.IImmutableDictionary<string, string>> info = new()
                {
                    ObjectCreator = null,
                    SerializeHandler = IImmutableDictionaryStringStringSerializeHandler,
                };

                // Deserialization builds the result with ImmutableDictionary.CreateRange over the
                // parsed string pairs, as for the double-valued dictionary.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateImmutableDictionaryInfo<global::System.Collections.Immutable.IImmutableDictionary<string, string>, string, string>(options, info, createRangeFunc: global::System.Collections.Immutable.ImmutableDictionary.CreateRange<string, string>);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;

            return jsonTypeInfo;
        }

        /// <summary>
        /// Writes the dictionary as a JSON object with one string member per entry, or the literal
        /// null for a null dictionary.
        /// </summary>
        private void IImmutableDictionaryStringStringSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Immutable.IImmutableDictionary<string, string> value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            foreach (global::System.Collections.Generic.KeyValuePair<string, string> entry in value)
            {
                // WriteString escapes the key and value as JSON strings; a null value is written
                // as JSON null rather than as an empty string.
                writer.WriteString(entry.Key, entry.Value);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Immutable.IImmutableList<global::Dratanor.WebApi.Models.Metrics.ISoftwareMetricEvent>> IImmutableListISoftwareMetricEvent
        {
            // Same lazy caching as the other accessors, for a list of metric events typed by their
            // interface.
            get => _IImmutableListISoftwareMetricEvent ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Immutable.IImmutableList<global::Dratanor.WebApi.Models.Metrics.ISoftwareMetricEvent>>)Options.GetTypeInfo(typeof(global::System.Collections.Immutable.IImmutableList<global::Dratanor.WebApi.Models.Metrics.ISoftwareMetricEvent>));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Immutable.IImmutableList<global::Dratanor.WebApi.Models.Metrics.ISoftwareMetricEvent>> Create_IImmutableListISoftwareMetricEvent(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Immutable.IImmutableList<global::Dratanor.WebApi.Models.Metrics.ISoftwareMetricEvent>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Immutable.IImmutableList<global::Dratanor.WebApi.Models.Metrics.ISoftwareMetricEvent>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Immutable.IImmutableList<global::Dratanor.WebApi.Models.Metrics.ISoftwareMetricEvent>> info = new()
                {
                    ObjectCreator = null,
                    SerializeHandler = IImmutableListISoftwareMetricEventSerializeHandler,
                };

                // Reads go through ImmutableList.CreateRange, so the parsed elements are collected
                // first and then wrapped in a single ImmutableList.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateImmutableEnumerableInfo<global::System.Collections.Immutable.IImmutableList<global::Dratanor.WebApi.Models.Metrics.ISoftwareMetricEvent>, global::Dratanor.WebApi.Models.Metrics.ISoftwareMetricEvent>(options, info, createRangeFunc: global::System.Collections.Immutable.ImmutableList.CreateRange<global::Dratanor.WebApi.Models.Metrics.ISoftwareMetricEvent>);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;

            return jsonTypeInfo;
        }

        /// <summary>
        /// Writes the list as a JSON array, one element per item, in list order; a null list writes
        /// null and an empty list writes [].
        /// </summary>
        private void IImmutableListISoftwareMetricEventSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Immutable.IImmutableList<global::Dratanor.WebApi.Models.Metrics.ISoftwareMetricEvent> value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();

            foreach (global::Dratanor.WebApi.Models.Metrics.ISoftwareMetricEvent element in value)
            {
                // Each element is written through the context's ISoftwareMetricEvent contract, so
                // that contract decides the shape of every item, including a null element.
                global::System.Text.Json.JsonSerializer.Serialize(writer, element, this.ISoftwareMetricEvent);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Immutable.ImmutableArray<(byte, byte, byte, byte)>> ImmutableArrayValueTupleByteByteByteByte
        {
            // Same lazy caching as the other accessors, for an ImmutableArray of four-byte value
            // tuples.
            get => _ImmutableArrayValueTupleByteByteByteByte ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Immutable.ImmutableArray<(byte, byte, byte, byte)>>)Options.GetTypeInfo(typeof(global::System.Collections.Immutable.ImmutableArray<(byte, byte, byte, byte)>));
        }

        /// <summary>
        /// Builds the contract for an ImmutableArray of four-byte tuples; unlike the
        /// interface-typed collections, a creator is supplied because ImmutableArray is a struct.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Immutable.ImmutableArray<(byte, byte, byte, byte)>> Create_ImmutableArrayValueTupleByteByteByteByte(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Immutable.ImmutableArray<(byte, byte, byte, byte)>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Immutable.ImmutableArray<(byte, byte, byte, byte)>> jsonTypeInfo))
            {
                // ImmutableArray is a struct, so the creator returns default(ImmutableArray), the
                // value with no backing array, rather than null.
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Immutable.ImmutableArray<(byte, byte, byte, byte)>> info = new()
                {
                    ObjectCreator = () => default(global::System.Collections.Immutable.ImmutableArray<(byte, byte, byte, byte)>),
                    SerializeHandler = ImmutableArrayValueTupleByteByteByteByteSerializeHandler,
                };

                // Parsed tuples are turned into the final value with ImmutableArray.CreateRange,
                // which yields an initialized array even when no elements were read.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateImmutableEnumerableInfo<global::System.Collections.Immutable.ImmutableArray<(byte, byte, byte, byte)>, (byte, byte, byte, byte)>(options, info, createRangeFunc: global::System.Collections.Immutable.ImmutableArray.CreateRange<(byte, byte, byte, byte)>);
                jsonTypeInfo.NumberHandling = default;
            }

            // As with every contract here, the origin is recorded whether the info came from a
            // runtime converter or from the metadata just built.
            jsonTypeInfo.OriginatingResolver = this;

            return jsonTypeInfo;
        }
    }
}
