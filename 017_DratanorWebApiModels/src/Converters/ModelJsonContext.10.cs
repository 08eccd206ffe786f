/*
 * Supplies System.Text.Json contract metadata for three style-preference models inside the partial
 * ModelJsonContext resolver. Each Create_ method first asks whether the options carry a custom
 * converter for its type. If they do not, it assembles object metadata from a property
 * initializer, a serialize handler and, where present, a creator with constructor-parameter info.
 * In both cases it then records this context as the originating resolver. Public JsonTypeInfo
 * properties fetch that metadata once through the context's Options and cache it. The serialize
 * handlers write objects directly with Utf8JsonWriter, using property-name fields and array
 * helpers shared with other parts of the class.
 */
namespace Dratanor.WebApi.Models.Converters
{
    public partial class ModelJsonContext : System.Text.Json.Serialization.JsonSerializerContext, System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        /// <summary>
        /// Builds the metadata for ColorCollectionStylePreference. When
        /// TryGetTypeInfoForRuntimeCustomConverter finds a converter for this type in options, that
        /// converter's type info is used as it is and the object metadata below is never built.
        /// </summary>
        private System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.StylePreferences.ColorCollectionStylePreference> Create_ColorCollectionStylePreference(System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.StylePreferences.ColorCollectionStylePreference>(options, out System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.StylePreferences.ColorCollectionStylePreference> jsonTypeInfo))
            {
                var objectInfo = new System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Dratanor.WebApi.Models.StylePreferences.ColorCollectionStylePreference>
                {
                    // ObjectCreator is null because instances come only from the two-argument
                    // constructor. args is filled in the order set by
                    // ColorCollectionStylePreferenceCtorParamInit, so args[0] holds the "name"
                    // value and args[1] the "colors" value. The casts unbox exactly, so changing a
                    // parameter's Position or type there without changing this lambda fails at run
                    // time with an invalid cast.
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new global::Dratanor.WebApi.Models.StylePreferences.ColorCollectionStylePreference((string)args[0], (global::System.Collections.Immutable.ImmutableArray<(byte, byte, byte, byte)>)args[1]),
                    PropertyMetadataInitializer = _ => ColorCollectionStylePreferencePropInit(options),
                    ConstructorParameterMetadataInitializer = ColorCollectionStylePreferenceCtorParamInit,
                    SerializeHandler = ColorCollectionStylePreferenceSerializeHandler
                };
                jsonTypeInfo = System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Dratanor.WebApi.Models.StylePreferences.ColorCollectionStylePreference>(options, objectInfo);
                // A null NumberHandling sets no type-level override, so number handling falls back
                // to the options and to any property-level setting.
                jsonTypeInfo.NumberHandling = default(System.Text.Json.Serialization.JsonNumberHandling?);
            }

            // Set on both branches, so even a type info that came from a custom converter reports
            // this context as its source.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Returns one JsonPropertyInfo per public property, three here, and the array size must
        /// match the number of slots filled below. Every entry has a getter and no setter. On
        /// reading, values therefore reach the object only through constructor parameters, which
        /// are matched to properties by name: Name and Colors have one, Type does not.
        /// </summary>
        private static System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] ColorCollectionStylePreferencePropInit(System.Text.Json.JsonSerializerOptions options)
        {
            var properties = new System.Text.Json.Serialization.Metadata.JsonPropertyInfo[3];

            // Colors comes first here but is the constructor's second parameter. Properties and
            // parameters are paired by name, not by index, so the two orders do not have to agree.
            var info0 = new System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Immutable.ImmutableArray<(byte, byte, byte, byte)>>
            {
                // A null Converter lets the options resolve the converter for the tuple array. A
                // null JsonPropertyName means the JSON name comes from PropertyName and any naming
                // policy in options.
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.StylePreferences.ColorCollectionStylePreference),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.StylePreferences.ColorCollectionStylePreference)obj).Colors,
                Setter = null,
                IgnoreCondition = default(System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "Colors",
                JsonPropertyName = null
            };

            // CreatePropertyInfo turns the value bag into property metadata bound to options. The
            // slot index fixes where the property sits in the returned array.
            properties[0] = System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Immutable.ImmutableArray<(byte, byte, byte, byte)>>(options, info0);

            var info1 = new System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.String>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.StylePreferences.ColorCollectionStylePreference),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.StylePreferences.ColorCollectionStylePreference)obj).Name,
                Setter = null,
                IgnoreCondition = default(System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "Name",
                JsonPropertyName = null
            };

            properties[1] = System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.String>(options, info1);

            // Type has neither a setter nor a constructor parameter. Through this metadata it is
            // written on output, but a "Type" value read from JSON has nowhere to go.
            var info2 = new System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.String>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.StylePreferences.ColorCollectionStylePreference),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.StylePreferences.ColorCollectionStylePreference)obj).Type,
                Setter = null,
                IgnoreCondition = default(System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "Type",
                JsonPropertyName = null
            };

            properties[2] = System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.String>(options, info2);

            // The array is built anew on each call, and the caller receives the same slot order
            // used above.
            return properties;
        }

        /// <param name="writer">The destination <see cref="System.Text.Json.Utf8JsonWriter"/>.</param>
        /// <param name="value">The value to serialize.</param>
        private void ColorCollectionStylePreferenceSerializeHandler(System.Text.Json.Utf8JsonWriter writer, global::Dratanor.WebApi.Models.StylePreferences.ColorCollectionStylePreference value)
        {
            // A null reference is written as the JSON literal null, and no object is opened.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            // Names are taken from the PropName_ fields shared across the class, not from the
            // PropertyName entries above. Both sources have to produce the same names, or this
            // direct writer and the metadata path would emit different keys for the same object.
            writer.WritePropertyName(PropName_colors);
            // The helper writes only the array value, so the property name must be written just
            // before it. Every color tuple is serialized by that shared ImmutableArray handler.
            ImmutableArrayValueTupleByteByteByteByteSerializeHandler(writer, value.Colors);
            // WriteString emits a JSON null when Name is null. The output order is colors, name,
            // type, and it stays the same even if the property metadata changes.
            writer.WriteString(PropName_name, value.Name);
            writer.WriteString(PropName_type, value.Type);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Gives each constructor parameter a name and a Position. The Position is the index into
        /// the args array read by the creator lambda, so the order here and the casts there must
        /// stay in step.
        /// </summary>
        private static System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[] ColorCollectionStylePreferenceCtorParamInit() => new System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[]
        {
            new()
            {
                // HasDefaultValue is false for both parameters, so neither is marked optional. The
                // DefaultValue given for colors is default(ImmutableArray), an uninitialized array
                // whose IsDefault is true, which is not the same as an empty array.
                Name = "name",
                ParameterType = typeof(global::System.String),
                Position = 0,
                HasDefaultValue = false,
                DefaultValue = null
            },
            new()
            {
                Name = "colors",
                ParameterType = typeof(global::System.Collections.Immutable.ImmutableArray<(byte, byte, byte, byte)>),
                Position = 1,
                HasDefaultValue = false,
                DefaultValue = default(global::System.Collections.Immutable.ImmutableArray<(byte, byte, byte, byte)>)!
            }
        };
        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.StylePreferences.ColorSchemeStylePreference> ColorSchemeStylePreference
        {
            // Fills _ColorSchemeStylePreference on first access, and later reads return the cached
            // instance without asking Options again. The cast expects Options.GetTypeInfo to
            // return the typed JsonTypeInfo for this exact type.
            get => _ColorSchemeStylePreference ??= (System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.StylePreferences.ColorSchemeStylePreference>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.StylePreferences.ColorSchemeStylePreference));
        }

        /// <summary>
        /// Has the same shape as Create_ColorCollectionStylePreference. However, it supplies no
        /// creator of either kind and no constructor-parameter initializer, so this metadata gives
        /// the serializer no way to build an instance, and it serves writing.
        /// </summary>
        private System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.StylePreferences.ColorSchemeStylePreference> Create_ColorSchemeStylePreference(System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.StylePreferences.ColorSchemeStylePreference>(options, out System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.StylePreferences.ColorSchemeStylePreference> jsonTypeInfo))
            {
                var objectInfo = new System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Dratanor.WebApi.Models.StylePreferences.ColorSchemeStylePreference>
                {
                    // Both creator slots are null, so whether a type info can read this type rests
                    // on a runtime converter taking over in the check above.
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => ColorSchemeStylePreferencePropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    SerializeHandler = ColorSchemeStylePreferenceSerializeHandler
                };
                jsonTypeInfo = System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Dratanor.WebApi.Models.StylePreferences.ColorSchemeStylePreference>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default(System.Text.Json.Serialization.JsonNumberHandling?);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Builds four read-only properties in this order: DefaultSchemeKey, Name, Schemes, Type.
        /// The array size of 4 must match the slots filled.
        /// </summary>
        private static System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] ColorSchemeStylePreferencePropInit(System.Text.Json.JsonSerializerOptions options)
        {
            var properties = new System.Text.Json.Serialization.Metadata.JsonPropertyInfo[4];

            // DefaultSchemeKey is a nullable Guid, so a missing key is written as null rather than
            // as an all-zero Guid.
            var info0 = new System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Guid?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.StylePreferences.ColorSchemeStylePreference),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.StylePreferences.ColorSchemeStylePreference)obj).DefaultSchemeKey,
                Setter = null,
                IgnoreCondition = default(System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "DefaultSchemeKey",
                JsonPropertyName = null
            };

            properties[0] = System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Guid?>(options, info0);

            var info1 = new System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.String>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.StylePreferences.ColorSchemeStylePreference),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.StylePreferences.ColorSchemeStylePreference)obj).Name,
                Setter = null,
                IgnoreCondition = default(System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "Name",
                JsonPropertyName = null
            };

            properties[1] = System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.String>(options, info1);

            // Schemes is an array of the interface IColorScheme, so its property metadata is
            // described by the interface element type. The direct writer hands it to
            // ImmutableArrayIColorSchemeSerializeHandler.
            var info2 = new System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.StylePreferences.IColorScheme>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.StylePreferences.ColorSchemeStylePreference),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.StylePreferences.ColorSchemeStylePreference)obj).Schemes,
                Setter = null,
                IgnoreCondition = default(System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "Schemes",
                JsonPropertyName = null
            };

            properties[2] = System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.StylePreferences.IColorScheme>>(options, info2);

            var info3 = new System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.String>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.StylePreferences.ColorSchemeStylePreference),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.StylePreferences.ColorSchemeStylePreference)obj).Type,
                Setter = null,
                IgnoreCondition = default(System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "Type",
                JsonPropertyName = null
            };

            properties[3] = System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.String>(options, info3);

            return properties;
        }

        /// <param name="writer">The destination <see cref="System.Text.Json.Utf8JsonWriter"/>.</param>
        /// <param name="value">The value to serialize.</param>
        private void ColorSchemeStylePreferenceSerializeHandler(System.Text.Json.Utf8JsonWriter writer, global::Dratanor.WebApi.Models.StylePreferences.ColorSchemeStylePreference value)
        {
            // A null reference is written as the JSON literal null, and no object is opened.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WritePropertyName(PropName_defaultSchemeKey);
            // The nullable Guid is written through JsonSerializer.Serialize with the NullableGuid
            // type info. That call writes null when DefaultSchemeKey has no value and the Guid's
            // string form otherwise.
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.DefaultSchemeKey, NullableGuid);
            writer.WriteString(PropName_name, value.Name);
            writer.WritePropertyName(PropName_schemes);
            // The shared helper writes only the array value, right after the name written above.
            ImmutableArrayIColorSchemeSerializeHandler(writer, value.Schemes);
            // The output order is defaultSchemeKey, name, schemes, type.
            writer.WriteString(PropName_type, value.Type);
            writer.WriteEndObject();
        }
        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.StylePreferences.ColorStylePreference> ColorStylePreference
        {
            // Caches the ColorStylePreference metadata in _ColorStylePreference on first access,
            // in the same way as the scheme property.
            get => _ColorStylePreference ??= (System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.StylePreferences.ColorStylePreference>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.StylePreferences.ColorStylePreference));
        }

        /// <summary>
        /// Builds metadata for ColorStylePreference, which is created through a five-argument
        /// constructor. As above, a runtime converter in options takes precedence.
        /// </summary>
        private System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.StylePreferences.ColorStylePreference> Create_ColorStylePreference(System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.StylePreferences.ColorStylePreference>(options, out System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.StylePreferences.ColorStylePreference> jsonTypeInfo))
            {
                var objectInfo = new System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Dratanor.WebApi.Models.StylePreferences.ColorStylePreference>
                {
                    // args[0] is cast to string, and args[1] to args[4] are unboxed as byte.
                    // ColorStylePreferenceCtorParamInit must therefore list a string at Position 0
                    // and four byte parameters at Positions 1 to 4. For example, a boxed byte 255
                    // unboxes unchanged, while a boxed int in the same slot throws an invalid
                    // cast.
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new global::Dratanor.WebApi.Models.StylePreferences.ColorStylePreference((string)args[0], (byte)args[1], (byte)args[2], (byte)args[3], (byte)args[4]),
                    PropertyMetadataInitializer = _ => ColorStylePreferencePropInit(options),
                    ConstructorParameterMetadataInitializer = ColorStylePreferenceCtorParamInit,
                    SerializeHandler = ColorStylePreferenceSerializeHandler
                };
                jsonTypeInfo = System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Dratanor.WebApi.Models.StylePreferences.ColorStylePreference>(options, objectInfo);
                // A null NumberHandling leaves number handling to the options and the properties
                // instead of setting it for this type.
                jsonTypeInfo.NumberHandling = default(System.Text.Json.Serialization.JsonNumberHandling?);
            }

            // Set whether the type info came from a runtime converter or from the object metadata.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
