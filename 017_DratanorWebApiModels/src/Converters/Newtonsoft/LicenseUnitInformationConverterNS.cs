/*
 * Converts license unit records to and from a flat JSON object whose string "type" property
 * selects one of nine concrete classes. Reading loads the whole object first, picks the class by
 * that discriminator and then pulls each field by name. Writing builds a JObject in memory with
 * the matching discriminator and fields, then emits it in one go. Dates travel as raw DateTime
 * tick counts and subscription status as an integer. Anything the converter does not recognise, on
 * either side, maps to the unknown placeholder.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Immutable;

namespace Dratanor.WebApi.Models.Converters.Newtonsoft
{
    /// <summary>
    /// A converter for <see cref="ILicenseUnitInformation"/> based on Newtonsoft.Json.
    /// </summary>
    [Obsolete("Use System.Text.Json instead")]
    public sealed class LicenseUnitInformationConverterNS : JsonConverter<ILicenseUnitInformation>
    {
        /// <inheritdoc/>
        public override ILicenseUnitInformation ReadJson(JsonReader reader, Type objectType, ILicenseUnitInformation existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Loading the full object first means "type" is found wherever it sits among the
            // properties, not only when it comes first.
            var jsonObject = JObject.Load(reader);
            // A missing "type" yields null, which no named arm matches, so it falls to the unknown
            // result rather than throwing.
            var type = jsonObject.Value<string>("type");

            // Dates are rebuilt from tick counts and always marked UTC, whatever kind the written
            // DateTime had. Status integers are cast straight to SubscriptionStatus, so a number
            // with no named member still yields a value instead of an error.
            return type switch
            {
                // Personal
                "personal-trial" => new PersonalTrialLicenseUnitInformation(
                    new DateTime(jsonObject.Value<long>("expires"), DateTimeKind.Utc)),

                "personal-free" => new PersonalFreeLicenseUnitInformation(
                    new DateTime(jsonObject.Value<long>("expires"), DateTimeKind.Utc),
                    jsonObject.Value<string>("licenseId")
                ),

                "personal-subscription" => new PersonalSubscriptionLicenseUnitInformation(
                    licenseId: jsonObject.Value<string>("licenseId"),
                    paidUntil: new DateTime(jsonObject.Value<long>("paidUntil"), DateTimeKind.Utc),
                    status: (SubscriptionStatus)jsonObject.Value<int>("status")
                ),

                "personal-tools" => new PersonalToolsLicenseUnitInformation(
                    jsonObject.Value<bool>("canUserStartTrial")
                ),

                // Business
                "business-trial-admin" => new BusinessTrialAdminLicenseUnitInformation(
                    expires: new DateTime(jsonObject.Value<long>("expires"), DateTimeKind.Utc),
                    organizationName: jsonObject.Value<string>("organizationName"),
                    members: jsonObject.GetValue("members").Values<string>().ToImmutableArray(),
                    memberOverflow: jsonObject.Value<int>("memberOverflow")
                    ),

                "business-trial-member" => new BusinessTrialMemberLicenseUnitInformation(
                    expires: new DateTime(jsonObject.Value<long>("expires"), DateTimeKind.Utc),
                    jsonObject.Value<string>("organizationName"),
                    jsonObject.Value<string>("adminEmail")
                ),

                "business-free" => new BusinessFreeLicenseUnitInformation(
                    admin: jsonObject.Value<bool>("admin"),
                    expires: new DateTime(jsonObject.Value<long>("expires"), DateTimeKind.Utc),
                    licenseId: jsonObject.Value<string>("licenseId"),
                    organizationName: jsonObject.Value<string>("organizationName")
                ),

                "business-subscription" => new BusinessSubscriptionLicenseUnitInformation(
                    admin: jsonObject.Value<bool>("admin"),
                    licenseId: jsonObject.Value<string>("licenseId"),
                    organizationName: jsonObject.Value<string>("organizationName"),
                    paidUntil: new DateTime(jsonObject.Value<long>("paidUntil"), DateTimeKind.Utc),
                    status: (SubscriptionStatus)jsonObject.Value<int>("status")
                ),

                "business-light" => new BusinessLightLicenseUnitInformation(
                    admin: jsonObject.Value<bool>("admin"),
                    licenseId: jsonObject.Value<string>("licenseId"),
                    organizationName: jsonObject.Value<string>("organizationName"),
                    paidUntil: new DateTime(jsonObject.Value<long>("paidUntil"), DateTimeKind.Utc),
                    status: (SubscriptionStatus)jsonObject.Value<int>("status")
                ),

                // Unknown
                _ => new UnknownLicenseUnitInformation()
            };
        }

        /// <inheritdoc/>
        public override void WriteJson(JsonWriter writer, ILicenseUnitInformation value, JsonSerializer serializer)
        {
            // The object is assembled in memory and written only at the end, so each case just
            // adds its properties and breaks.
            var jsonObject = new JObject();

            // Dispatch is on the runtime class of value. Every case writes "type" first and then
            // the fields that the matching ReadJson arm reads back by name, so key order inside
            // the object does not affect reading.
            switch (value)
            {
                // Personal
                case PersonalTrialLicenseUnitInformation p:
                    jsonObject.Add("type", JToken.FromObject("personal-trial"));
                    // Ticks ignores DateTimeKind, and ReadJson marks every restored value as UTC,
                    // so a local or unspecified Expires comes back with the same ticks but a UTC
                    // kind.
                    jsonObject.Add("expires", JToken.FromObject(p.Expires.Ticks));
                    break;

                case PersonalFreeLicenseUnitInformation p:
                    jsonObject.Add("type", JToken.FromObject("personal-free"));
                    jsonObject.Add("expires", JToken.FromObject(p.Expires.Ticks));
                    jsonObject.Add("licenseId", JToken.FromObject(p.LicenseId));
                    break;

                case PersonalSubscriptionLicenseUnitInformation p:
                    jsonObject.Add("type", JToken.FromObject("personal-subscription"));
                    jsonObject.Add("paidUntil", JToken.FromObject(p.PaidUntil.Ticks));
                    // JToken.FromObject writes an enum as its integer value by default, which
                    // matches the integer cast in ReadJson.
                    jsonObject.Add("status", JToken.FromObject(p.Status));
                    jsonObject.Add("licenseId", JToken.FromObject(p.LicenseId));
                    break;

                case PersonalToolsLicenseUnitInformation p:
                    jsonObject.Add("type", JToken.FromObject("personal-tools"));
                    // Only the trial flag is stored for this kind; it carries no date, license id
                    // or status.
                    jsonObject.Add("canUserStartTrial", JToken.FromObject(p.CanUserStartTrial));
                    break;

                // Business
                case BusinessTrialAdminLicenseUnitInformation p:
                    jsonObject.Add("type", JToken.FromObject("business-trial-admin"));
                    jsonObject.Add("organizationName", JToken.FromObject(p.OrganizationName));
                    jsonObject.Add("expires", JToken.FromObject(p.Expires.Ticks));
                    // Members becomes a JSON array, which ReadJson reads back element by element
                    // as strings into an ImmutableArray. memberOverflow travels as a separate
                    // integer.
                    jsonObject.Add("members", JToken.FromObject(p.Members));
                    jsonObject.Add("memberOverflow", JToken.FromObject(p.MemberOverflow));
                    break;

                case BusinessTrialMemberLicenseUnitInformation p:
                    jsonObject.Add("type", JToken.FromObject("business-trial-member"));
                    jsonObject.Add("organizationName", JToken.FromObject(p.OrganizationName));
                    jsonObject.Add("expires", JToken.FromObject(p.Expires.Ticks));
                    // The member variant stores the admin's email address instead of a member
                    // list.
                    jsonObject.Add("adminEmail", JToken.FromObject(p.AdminEmail));
                    break;

                case BusinessFreeLicenseUnitInformation p:
                    jsonObject.Add("type", JToken.FromObject("business-free"));
                    // Business free, subscription and light records carry an admin flag that the
                    // personal kinds lack.
                    jsonObject.Add("admin", JToken.FromObject(p.Admin));
                    jsonObject.Add("organizationName", JToken.FromObject(p.OrganizationName));
                    jsonObject.Add("expires", JToken.FromObject(p.Expires.Ticks));
                    jsonObject.Add("licenseId", JToken.FromObject(p.LicenseId));
                    break;

                case BusinessSubscriptionLicenseUnitInformation p:
                    jsonObject.Add("type", JToken.FromObject("business-subscription"));
                    jsonObject.Add("admin", JToken.FromObject(p.Admin));
                    jsonObject.Add("organizationName", JToken.FromObject(p.OrganizationName));
                    jsonObject.Add("paidUntil", JToken.FromObject(p.PaidUntil.Ticks));
                    jsonObject.Add("status", JToken.FromObject(p.Status));
                    jsonObject.Add("licenseId", JToken.FromObject(p.LicenseId));
                    break;

                case BusinessLightLicenseUnitInformation p:
                    jsonObject.Add("type", JToken.FromObject("business-light"));
                    jsonObject.Add("admin", JToken.FromObject(p.Admin));
                    jsonObject.Add("organizationName", JToken.FromObject(p.OrganizationName));
                    // Light records write the same fields as subscription ones and differ only in
                    // the discriminator, so ReadJson tells them apart by "type" alone.
                    jsonObject.Add("paidUntil", JToken.FromObject(p.PaidUntil.Ticks));
                    jsonObject.Add("status", JToken.FromObject(p.Status));
                    jsonObject.Add("licenseId", JToken.FromObject(p.LicenseId));
                    break;

                // Unknown
                case UnknownLicenseUnitInformation:
                // An UnknownLicenseUnitInformation and any class without its own case share this
                // branch.
                default:
                    // ReadJson has no "unknown" arm, but the string falls to its discard arm,
                    // which rebuilds the placeholder, so the placeholder round-trips.
                    jsonObject.Add("type", JToken.FromObject("unknown"));
                    break;
            }

            jsonObject.WriteTo(writer);
        }
    }
}
