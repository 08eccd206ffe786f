/*
 * Supplies System.Text.Json contract metadata for three model types on the partial
 * ModelJsonContext: two license-unit types and CheckVersionResult. Each Create_ method either
 * adopts a custom converter registered in the options or builds object metadata. That metadata
 * combines a constructor delegate, a property list, a constructor-parameter list and a direct
 * write handler. The public typed properties resolve metadata through Options.GetTypeInfo and
 * cache it in backing fields. Reading goes through constructors, because the listed properties
 * have no setters, so each args[] index must keep the position and type its parameter entry
 * declares.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;

#pragma warning disable CS0618 // Type or member is obsolete
#pragma warning disable CS0612 // Type or member is obsolete

namespace Dratanor.WebApi.Models.Converters {
    public partial class ModelJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        #nullable enable
        /// <summary>
        /// Builds the contract for the admin license-unit type; the public accessor reaches it
        /// indirectly through Options.GetTypeInfo, and each call creates a new JsonTypeInfo, so
        /// callers should rely on the cached accessor.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.BusinessTrialAdminLicenseUnitInformation> Create_BusinessTrialAdminLicenseUnitInformation(global::System.Text.Json.JsonSerializerOptions options)
        {
            // When the options hold a converter for this type, that converter's type info is used
            // as-is and none of the object metadata below is built, so the write handler and
            // constructor mapping are bypassed entirely.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.BusinessTrialAdminLicenseUnitInformation>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.BusinessTrialAdminLicenseUnitInformation>? jsonTypeInfo))
            {
                // ObjectCreator is null because the type is built only through its four-argument
                // constructor; the delegate casts args by position (0 DateTime expires, 1 string
                // organizationName, 2 ImmutableArray members, 3 int memberOverflow), matching the
                // Position values in the constructor-parameter list, so reordering either side
                // alone breaks deserialization with a cast failure or swapped values.
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Dratanor.WebApi.Models.BusinessTrialAdminLicenseUnitInformation> objectInfo = new()
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new global::Dratanor.WebApi.Models.BusinessTrialAdminLicenseUnitInformation((global::System.DateTime)args[0], (global::System.String?)args[1], (global::System.Collections.Immutable.ImmutableArray<global::System.String>)args[2], (global::System.Int32)args[3]),
                    PropertyMetadataInitializer = _ => BusinessTrialAdminLicenseUnitInformationPropInit(options),
                    ConstructorParameterMetadataInitializer = BusinessTrialAdminLicenseUnitInformationCtorParamInit,
                    SerializeHandler = BusinessTrialAdminLicenseUnitInformationSerializeHandler
                };
                // CreateObjectInfo takes the delegates but runs the property and parameter
                // initializers lazily, which is why the property initializer is a lambda capturing
                // options rather than a direct method group.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Dratanor.WebApi.Models.BusinessTrialAdminLicenseUnitInformation>(options, objectInfo);
                // Null means the type sets no number handling of its own, so the options-level
                // setting applies to MemberOverflow and other numeric members.
                jsonTypeInfo.NumberHandling = null;
            }
            // Set on both paths so the returned type info, including one produced for a custom
            // converter, records this context as the resolver it came from.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Provides metadata properties for <global::Dratanor.WebApi.Models.BusinessTrialAdminLicenseUnitInformation>.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] BusinessTrialAdminLicenseUnitInformationPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            // Sized to the four public properties; the slots run alphabetically by C# name, not in
            // constructor order, and the write handler emits them in this same order.
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[4];
            global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.DateTime> info0 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.BusinessTrialAdminLicenseUnitInformation),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.BusinessTrialAdminLicenseUnitInformation)obj).Expires,
                Setter = null,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "Expires",
                JsonPropertyName = null
            };
            // Converter and NumberHandling are left null, so the DateTime converter and number
            // rules come from the options; Setter is null, so Expires can only be filled through
            // the constructor parameter that System.Text.Json matches to it by name,
            // case-insensitively.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.DateTime>(options, info0);
            global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<System.Int32> info1 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.BusinessTrialAdminLicenseUnitInformation),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.BusinessTrialAdminLicenseUnitInformation)obj).MemberOverflow,
                Setter = null,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "MemberOverflow",
                JsonPropertyName = null
            };
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Int32>(options, info1);
            global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Immutable.ImmutableArray<global::System.String>> info2 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.BusinessTrialAdminLicenseUnitInformation),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.BusinessTrialAdminLicenseUnitInformation)obj).Members,
                Setter = null,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "Members",
                JsonPropertyName = null
            };
            // The ImmutableArray property gets its element handling from the converter the options
            // resolve for ImmutableArray<string>.
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Immutable.ImmutableArray<global::System.String>>(options, info2);
            global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.String?> info3 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.BusinessTrialAdminLicenseUnitInformation),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.BusinessTrialAdminLicenseUnitInformation)obj).OrganizationName,
                Setter = null,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "OrganizationName",
                JsonPropertyName = null
            };
            // Declared as nullable string, matching the nullable cast on args[1] in the
            // constructor delegate, so a JSON null for organizationName reaches the constructor as
            // null.
            properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.String?>(options, info3);
            return properties;
        }

        /// <summary>
        /// Direct write path used when the options allow it; it writes property names from the
        /// shared PropName_ fields instead of consulting the property metadata above, so renaming a
        /// property here must be kept in step with those fields.
        /// </summary>
        private void BusinessTrialAdminLicenseUnitInformationSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Dratanor.WebApi.Models.BusinessTrialAdminLicenseUnitInformation? value)
        {
            // A null instance becomes the JSON literal null instead of an empty object.
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }
            writer.WriteStartObject();
            // The Utf8JsonWriter DateTime overload writes an ISO 8601 string, for example a value
            // with Kind Utc as "2030-01-31T00:00:00Z".
            writer.WriteString(PropName_expires, value.Expires);
            writer.WriteNumber(PropName_memberOverflow, value.MemberOverflow);
            // Only the name is written here; the array value, including its element loop, comes
            // from the ImmutableArray<string> handler called next, which must write exactly one
            // JSON value.
            writer.WritePropertyName(PropName_members);
            ImmutableArrayStringSerializeHandler(writer, value.Members);
            // A null OrganizationName is written by this overload as "organizationName": null
            // rather than being omitted.
            writer.WriteString(PropName_organizationName, value.OrganizationName);
            writer.WriteEndObject();
        }
        /// <summary>
        /// Describes the constructor parameters by name and position; HasDefaultValue is false for
        /// all four, so each DefaultValue entry only carries the default of its type, and a missing
        /// memberOverflow would reach the constructor as 0.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[] BusinessTrialAdminLicenseUnitInformationCtorParamInit()
        {
            return new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[]
            {
                new()
                {
                    // The lowercase names are the C# parameter names, used to pair each JSON
                    // property with its constructor slot.
                    Name = "expires",
                    ParameterType = typeof(global::System.DateTime),
                    Position = 0,
                    HasDefaultValue = false,
                    DefaultValue = default(global::System.DateTime)
,
                },
                new()
                {
                    Name = "organizationName",
                    ParameterType = typeof(global::System.String),
                    Position = 1,
                    HasDefaultValue = false,
                    DefaultValue = null,
                },
                new()
                {
                    Name = "members",
                    ParameterType = typeof(global::System.Collections.Immutable.ImmutableArray<global::System.String>),
                    Position = 2,
                    HasDefaultValue = false,
                    DefaultValue = default(global::System.Collections.Immutable.ImmutableArray<global::System.String>)
,
                },
                new()
                {
                    Name = "memberOverflow",
                    ParameterType = typeof(global::System.Int32),
                    Position = 3,
                    HasDefaultValue = false,
                    DefaultValue = 0,
                },
            };
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        #nullable disable annotations
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.BusinessTrialMemberLicenseUnitInformation> BusinessTrialMemberLicenseUnitInformation
        {
            // Resolves once through Options so any converter or modifier on those options applies,
            // then caches the cast result in the backing field; later reads return the cached
            // instance.
            get => _BusinessTrialMemberLicenseUnitInformation ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.BusinessTrialMemberLicenseUnitInformation>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.BusinessTrialMemberLicenseUnitInformation));
        }

        /// <summary>
        /// Same pattern as the admin type, but with a three-argument constructor and no collection
        /// member.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.BusinessTrialMemberLicenseUnitInformation> Create_BusinessTrialMemberLicenseUnitInformation(global::System.Text.Json.JsonSerializerOptions options)
        {
            // A converter found in the options replaces all of the object metadata built inside
            // this branch.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.BusinessTrialMemberLicenseUnitInformation>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.BusinessTrialMemberLicenseUnitInformation>? jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Dratanor.WebApi.Models.BusinessTrialMemberLicenseUnitInformation> objectInfo = new()
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new global::Dratanor.WebApi.Models.BusinessTrialMemberLicenseUnitInformation((global::System.DateTime)args[0], (global::System.String)args[1], (global::System.String)args[2]),
                    PropertyMetadataInitializer = _ => BusinessTrialMemberLicenseUnitInformationPropInit(options),
                    ConstructorParameterMetadataInitializer = BusinessTrialMemberLicenseUnitInformationCtorParamInit,
                    SerializeHandler = BusinessTrialMemberLicenseUnitInformationSerializeHandler
                };
                // The delegate's argument order is DateTime expires, string organizationName,
                // string adminEmail, matching Position 0 to 2 in the parameter list; note it casts
                // both strings as non-nullable, while the OrganizationName property is typed
                // nullable.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Dratanor.WebApi.Models.BusinessTrialMemberLicenseUnitInformation>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Provides metadata properties for <global::Dratanor.WebApi.Models.BusinessTrialMemberLicenseUnitInformation>.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] BusinessTrialMemberLicenseUnitInformationPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            // Three slots, again in alphabetical order of the C# property names, which differs
            // from the constructor order.
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[3];
            global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.String> info0 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.BusinessTrialMemberLicenseUnitInformation),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.BusinessTrialMemberLicenseUnitInformation)obj).AdminEmail,
                Setter = null,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "AdminEmail",
                JsonPropertyName = null
            };
            // AdminEmail is get-only like the others; its value only enters through the adminEmail
            // constructor parameter.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.String>(options, info0);
            global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.DateTime> info1 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.BusinessTrialMemberLicenseUnitInformation),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.BusinessTrialMemberLicenseUnitInformation)obj).Expires,
                Setter = null,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "Expires",
                JsonPropertyName = null
            };
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.DateTime>(options, info1);
            global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.String?> info2 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.BusinessTrialMemberLicenseUnitInformation),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.BusinessTrialMemberLicenseUnitInformation)obj).OrganizationName,
                Setter = null,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "OrganizationName",
                JsonPropertyName = null
            };
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.String?>(options, info2);
            return properties;
        }

        /// <summary>
        /// Writes the three members in the same order as the property list, reusing
        /// PropName_expires and PropName_organizationName that the admin handler also uses.
        /// </summary>
        private void BusinessTrialMemberLicenseUnitInformationSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Dratanor.WebApi.Models.BusinessTrialMemberLicenseUnitInformation? value)
        {
            // Null input produces JSON null and no object.
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }
            writer.WriteStartObject();
            // If AdminEmail is null this overload writes a JSON null value for the property.
            writer.WriteString(PropName_adminEmail, value.AdminEmail);
            // Same ISO 8601 DateTime formatting as the admin type's Expires.
            writer.WriteString(PropName_expires, value.Expires);
            writer.WriteString(PropName_organizationName, value.OrganizationName);
            writer.WriteEndObject();
        }
        /// <summary>
        /// Positions 0 to 2 must line up with the args[] indexes in the member type's constructor
        /// delegate.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[] BusinessTrialMemberLicenseUnitInformationCtorParamInit()
        {
            return new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[]
            {
                new()
                {
                    // HasDefaultValue false on every entry means none of these parameters declares
                    // a C# default.
                    Name = "expires",
                    ParameterType = typeof(global::System.DateTime),
                    Position = 0,
                    HasDefaultValue = false,
                    DefaultValue = default(global::System.DateTime)
,
                },
                new()
                {
                    Name = "organizationName",
                    ParameterType = typeof(global::System.String),
                    Position = 1,
                    HasDefaultValue = false,
                    DefaultValue = null,
                },
                new()
                {
                    Name = "adminEmail",
                    ParameterType = typeof(global::System.String),
                    Position = 2,
                    HasDefaultValue = false,
                    DefaultValue = null,
                },
            };
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        #nullable enable
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.CheckVersionResult> CheckVersionResult
        {
            // Cached lazily like the other accessors; the first read goes through
            // Options.GetTypeInfo and stores the cast JsonTypeInfo.
            get => _CheckVersionResult ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.CheckVersionResult>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.CheckVersionResult));
        }

        /// <summary>
        /// Builds the CheckVersionResult contract through the same converter check and
        /// constructor-based object metadata as the two license types.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.CheckVersionResult> Create_CheckVersionResult(global::System.Text.Json.JsonSerializerOptions options)
        {
            // When the options hold a converter for CheckVersionResult, its type info is kept and
            // the object metadata is skipped.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.CheckVersionResult>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.CheckVersionResult>? jsonTypeInfo))
            {
                // The constructor delegate takes five arguments: a bool first, three nullable
                // strings, then a non-nullable string in position 4.
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Dratanor.WebApi.Models.CheckVersionResult> objectInfo = new()
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new global::Dratanor.WebApi.Models.CheckVersionResult((global::System.Boolean)args[0], (global::System.String?)args[1], (global::System.String?)args[2], (global::System.String?)args[3], (global::System.String)args[4]),
                    PropertyMetadataInitializer = _ => CheckVersionResultPropInit(options),
                    ConstructorParameterMetadataInitializer = CheckVersionResultCtorParamInit,
                    SerializeHandler = CheckVersionResultSerializeHandler
                };
                // Property and parameter metadata are supplied as delegates here and built only
                // when the type info needs them.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Dratanor.WebApi.Models.CheckVersionResult>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }
            // Records this context as the origin on both the converter path and the
            // object-metadata path.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
