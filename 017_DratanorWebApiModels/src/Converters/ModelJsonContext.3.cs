/*
 * Supplies System.Text.Json metadata for two license-unit models that share five members: Admin,
 * LicenseId, OrganizationName, PaidUntil and Status. For each model, a property initializer
 * describes the read-only properties, a constructor-parameter initializer lists the arguments the
 * object is rebuilt from, and a serialize handler writes the object straight to a Utf8JsonWriter
 * without walking the property metadata. Create_BusinessSubscriptionLicenseUnitInformation ties
 * one set of these pieces into a JsonTypeInfo. The public type-info properties obtain their value
 * from Options on first access and cache it. Both handlers use the context's PropName_ members and
 * its SubscriptionStatus type info.
 */
using System;
using System.CodeDom.Compiler;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
namespace Dratanor.WebApi.Models.Converters
{
    public partial class ModelJsonContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        /// <summary>
        /// Builds five property descriptors in declaration order. Each has a getter and a null
        /// setter, so serialization reads through the getters, while deserialization cannot assign
        /// these properties and must supply them as constructor arguments. No JSON name is set, so
        /// the name comes from PropertyName through the options' naming policy.
        /// </summary>
        private static JsonPropertyInfo[] BusinessLightLicenseUnitInformationPropInit(JsonSerializerOptions options)
        {
            // The array length must equal the number of slots filled below, or a slot is left
            // null.
            JsonPropertyInfo[] properties = new JsonPropertyInfo[5];
            properties[0] = JsonMetadataServices.CreatePropertyInfo<bool>(options, new JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Dratanor.WebApi.Models.BusinessLightLicenseUnitInformation),
                Converter = null,
                Getter = static obj => ((Dratanor.WebApi.Models.BusinessLightLicenseUnitInformation)obj).Admin,
                Setter = null,
                PropertyName = "Admin"
            });
            properties[1] = JsonMetadataServices.CreatePropertyInfo<string>(options, new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Dratanor.WebApi.Models.BusinessLightLicenseUnitInformation),
                Converter = null,
                Getter = static obj => ((Dratanor.WebApi.Models.BusinessLightLicenseUnitInformation)obj).LicenseId,
                Setter = null,
                PropertyName = "LicenseId"
            });
            // OrganizationName is declared string?, unlike LicenseId at index 1, so a null value
            // is expected here.
            properties[2] = JsonMetadataServices.CreatePropertyInfo<string?>(options, new JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Dratanor.WebApi.Models.BusinessLightLicenseUnitInformation),
                Converter = null,
                Getter = static obj => ((Dratanor.WebApi.Models.BusinessLightLicenseUnitInformation)obj).OrganizationName,
                Setter = null,
                PropertyName = "OrganizationName"
            });
            properties[3] = JsonMetadataServices.CreatePropertyInfo<DateTime>(options, new JsonPropertyInfoValues<DateTime>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Dratanor.WebApi.Models.BusinessLightLicenseUnitInformation),
                Converter = null,
                Getter = static obj => ((Dratanor.WebApi.Models.BusinessLightLicenseUnitInformation)obj).PaidUntil,
                Setter = null,
                PropertyName = "PaidUntil"
            });
            // Converter = null leaves Status to whatever converter the options resolve for
            // SubscriptionStatus.
            properties[4] = JsonMetadataServices.CreatePropertyInfo<SubscriptionStatus>(options, new JsonPropertyInfoValues<SubscriptionStatus>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Dratanor.WebApi.Models.BusinessLightLicenseUnitInformation),
                Converter = null,
                Getter = static obj => ((Dratanor.WebApi.Models.BusinessLightLicenseUnitInformation)obj).Status,
                Setter = null,
                PropertyName = "Status"
            });
            return properties;
        }

        /// <summary>
        /// Fast path used instead of the property metadata. A null instance becomes a JSON null.
        /// Otherwise the five members are written in a fixed order under names from the PropName_
        /// members, so the output names depend on those members and not on the PropertyName strings
        /// in the initializer above.
        /// </summary>
        private void BusinessLightLicenseUnitInformationSerializeHandler(Utf8JsonWriter writer, BusinessLightLicenseUnitInformation? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WriteBoolean(PropName_admin, value.Admin);
            writer.WriteString(PropName_licenseId, value.LicenseId);
            // WriteString writes a JSON null for a null string, so the key is still emitted when
            // OrganizationName is null.
            writer.WriteString(PropName_organizationName, value.OrganizationName);
            // The writer formats DateTime as ISO 8601 text; the value's DateTimeKind decides
            // whether an offset or Z suffix appears.
            writer.WriteString(PropName_paidUntil, value.PaidUntil);
            // The name is written first and the value is then handed to the SubscriptionStatus
            // type info, so the enum uses that type info's converter.
            writer.WritePropertyName(PropName_status);
            JsonSerializer.Serialize(writer, value.Status, SubscriptionStatus);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Describes the constructor arguments. Position must match the index the creator lambda
        /// reads from its args array. Name pairs each argument with the property of the same name.
        /// </summary>
        private static JsonParameterInfoValues[] BusinessLightLicenseUnitInformationCtorParamInit() => new JsonParameterInfoValues[]
        {
            new JsonParameterInfoValues
            {
                // HasDefaultValue is false throughout, but each entry carries a DefaultValue. The
                // serializer substitutes it for an argument whose member is absent from the JSON.
                // For example, JSON without a status member yields AutoRenewOn at position 4, and
                // JSON without admin yields false.
                Name = "admin",
                ParameterType = typeof(bool),
                Position = 0,
                HasDefaultValue = false,
                DefaultValue = default(bool)
            },
            new JsonParameterInfoValues
            {
                Name = "licenseId",
                ParameterType = typeof(string),
                Position = 1,
                HasDefaultValue = false,
                DefaultValue = null
            },
            new JsonParameterInfoValues
            {
                Name = "organizationName",
                ParameterType = typeof(string),
                Position = 2,
                HasDefaultValue = false,
                DefaultValue = null
            },
            new JsonParameterInfoValues
            {
                Name = "paidUntil",
                ParameterType = typeof(DateTime),
                Position = 3,
                HasDefaultValue = false,
                DefaultValue = default(DateTime)
            },
            new JsonParameterInfoValues
            {
                Name = "status",
                ParameterType = typeof(SubscriptionStatus),
                Position = 4,
                HasDefaultValue = false,
                DefaultValue = Dratanor.WebApi.Models.SubscriptionStatus.AutoRenewOn
            }
        };

        /// <summary>
        /// The first read resolves the info through Options and stores it in the backing field;
        /// later reads return the stored instance. The cast throws InvalidCastException if Options
        /// returns an info that is not typed for this model.
        /// </summary>
        public JsonTypeInfo<BusinessSubscriptionLicenseUnitInformation> BusinessSubscriptionLicenseUnitInformation => _BusinessSubscriptionLicenseUnitInformation ??= (JsonTypeInfo<BusinessSubscriptionLicenseUnitInformation>)Options.GetTypeInfo(typeof(BusinessSubscriptionLicenseUnitInformation));
        /// <summary>
        /// Builds the type info for the subscription model from the property, constructor-parameter
        /// and serialize-handler methods below, unless the helper call supplies one first.
        /// </summary>
        private JsonTypeInfo<BusinessSubscriptionLicenseUnitInformation> Create_BusinessSubscriptionLicenseUnitInformation(JsonSerializerOptions options)
        {
            // When the helper returns true, its type info is used unchanged and no object metadata
            // is built; only OriginatingResolver is still set.
            if (!TryGetTypeInfoForRuntimeCustomConverter<BusinessSubscriptionLicenseUnitInformation>(options, out JsonTypeInfo<BusinessSubscriptionLicenseUnitInformation> jsonTypeInfo))
            {
                // ObjectCreator is null, so instances come only from the five-argument
                // constructor. The creator lambda unboxes args by index in the order of the
                // Position values, so reordering parameters in the initializer requires the same
                // change in this lambda.
                JsonObjectInfoValues<BusinessSubscriptionLicenseUnitInformation> objectInfo = new JsonObjectInfoValues<BusinessSubscriptionLicenseUnitInformation>
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new BusinessSubscriptionLicenseUnitInformation((bool)args[0]!, (string)args[1]!, (string?)args[2]!, (DateTime)args[3]!, (SubscriptionStatus)args[4]!),
                    PropertyMetadataInitializer = _ => BusinessSubscriptionLicenseUnitInformationPropInit(options),
                    ConstructorParameterMetadataInitializer = BusinessSubscriptionLicenseUnitInformationCtorParamInit,
                    SerializeHandler = BusinessSubscriptionLicenseUnitInformationSerializeHandler
                };
                // The property initializer lambda captures options and ignores the context
                // argument it receives.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<BusinessSubscriptionLicenseUnitInformation>(options, objectInfo);
                // A null NumberHandling sets no type-level override, so number handling falls back
                // to the options.
                jsonTypeInfo.NumberHandling = null;
            }

            // Set on both paths; it records this context as the resolver that produced the
            // returned info.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Builds the same five read-only descriptors as the light-license initializer, bound to
        /// the subscription model's getters. Indices 0 to 4 follow the same order as the
        /// constructor positions.
        /// </summary>
        private static JsonPropertyInfo[] BusinessSubscriptionLicenseUnitInformationPropInit(JsonSerializerOptions options)
        {
            JsonPropertyInfo[] properties = new JsonPropertyInfo[5];
            properties[0] = JsonMetadataServices.CreatePropertyInfo<bool>(options, new JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Dratanor.WebApi.Models.BusinessSubscriptionLicenseUnitInformation),
                Converter = null,
                Getter = static obj => ((Dratanor.WebApi.Models.BusinessSubscriptionLicenseUnitInformation)obj).Admin,
                Setter = null,
                PropertyName = "Admin"
            });
            properties[1] = JsonMetadataServices.CreatePropertyInfo<string>(options, new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Dratanor.WebApi.Models.BusinessSubscriptionLicenseUnitInformation),
                Converter = null,
                Getter = static obj => ((Dratanor.WebApi.Models.BusinessSubscriptionLicenseUnitInformation)obj).LicenseId,
                Setter = null,
                PropertyName = "LicenseId"
            });
            properties[2] = JsonMetadataServices.CreatePropertyInfo<string?>(options, new JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Dratanor.WebApi.Models.BusinessSubscriptionLicenseUnitInformation),
                Converter = null,
                Getter = static obj => ((Dratanor.WebApi.Models.BusinessSubscriptionLicenseUnitInformation)obj).OrganizationName,
                Setter = null,
                PropertyName = "OrganizationName"
            });
            properties[3] = JsonMetadataServices.CreatePropertyInfo<DateTime>(options, new JsonPropertyInfoValues<DateTime>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Dratanor.WebApi.Models.BusinessSubscriptionLicenseUnitInformation),
                Converter = null,
                Getter = static obj => ((Dratanor.WebApi.Models.BusinessSubscriptionLicenseUnitInformation)obj).PaidUntil,
                Setter = null,
                PropertyName = "PaidUntil"
            });
            // Status again has no converter of its own, so the options decide how the enum is read
            // and written.
            properties[4] = JsonMetadataServices.CreatePropertyInfo<SubscriptionStatus>(options, new JsonPropertyInfoValues<SubscriptionStatus>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Dratanor.WebApi.Models.BusinessSubscriptionLicenseUnitInformation),
                Converter = null,
                Getter = static obj => ((Dratanor.WebApi.Models.BusinessSubscriptionLicenseUnitInformation)obj).Status,
                Setter = null,
                PropertyName = "Status"
            });
            return properties;
        }

        /// <summary>
        /// Writes the same shape and names as the light-license handler because both use the same
        /// PropName_ members. A null instance becomes a JSON null.
        /// </summary>
        private void BusinessSubscriptionLicenseUnitInformationSerializeHandler(Utf8JsonWriter writer, BusinessSubscriptionLicenseUnitInformation? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WriteBoolean(PropName_admin, value.Admin);
            writer.WriteString(PropName_licenseId, value.LicenseId);
            // A null OrganizationName is written as a JSON null rather than skipped.
            writer.WriteString(PropName_organizationName, value.OrganizationName);
            writer.WriteString(PropName_paidUntil, value.PaidUntil);
            // As in the light-license handler, the enum value goes through the SubscriptionStatus
            // type info after its name is written.
            writer.WritePropertyName(PropName_status);
            JsonSerializer.Serialize(writer, value.Status, SubscriptionStatus);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Mirrors the light-license parameter list. Positions 0 to 4 index the args array in
        /// Create_BusinessSubscriptionLicenseUnitInformation, and that lambda casts each slot to
        /// the ParameterType listed here, so a type change must be made in both places.
        /// </summary>
        private static JsonParameterInfoValues[] BusinessSubscriptionLicenseUnitInformationCtorParamInit() => new JsonParameterInfoValues[]
        {
            new JsonParameterInfoValues
            {
                // Members absent from the JSON take these DefaultValue entries: false for admin,
                // null for both strings, default(DateTime) for paidUntil and AutoRenewOn for
                // status.
                Name = "admin",
                ParameterType = typeof(bool),
                Position = 0,
                HasDefaultValue = false,
                DefaultValue = default(bool)
            },
            new JsonParameterInfoValues
            {
                Name = "licenseId",
                ParameterType = typeof(string),
                Position = 1,
                HasDefaultValue = false,
                DefaultValue = null
            },
            new JsonParameterInfoValues
            {
                Name = "organizationName",
                ParameterType = typeof(string),
                Position = 2,
                HasDefaultValue = false,
                DefaultValue = null
            },
            new JsonParameterInfoValues
            {
                Name = "paidUntil",
                ParameterType = typeof(DateTime),
                Position = 3,
                HasDefaultValue = false,
                DefaultValue = default(DateTime)
            },
            new JsonParameterInfoValues
            {
                Name = "status",
                ParameterType = typeof(SubscriptionStatus),
                Position = 4,
                HasDefaultValue = false,
                DefaultValue = Dratanor.WebApi.Models.SubscriptionStatus.AutoRenewOn
            }
        };

        /// <summary>
        /// Uses the same first-access caching through Options as the subscription property, here
        /// for the trial-admin model.
        /// </summary>
        public JsonTypeInfo<BusinessTrialAdminLicenseUnitInformation> BusinessTrialAdminLicenseUnitInformation => _BusinessTrialAdminLicenseUnitInformation ??= (JsonTypeInfo<BusinessTrialAdminLicenseUnitInformation>)Options.GetTypeInfo(typeof(BusinessTrialAdminLicenseUnitInformation));
    }
}
