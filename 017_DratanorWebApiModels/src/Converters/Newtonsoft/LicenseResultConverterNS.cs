/*
 * Converts LicenseResult to a JSON object holding capabilities as an integer, a renewBefore
 * number, a signature string and a nested "unit" object, and reads the same fields back. An empty
 * object reads as null.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dratanor.WebApi.Models.Converters.Newtonsoft
{
    [Obsolete("Use System.Text.Json instead")]
    public class LicenseResultConverterNS : JsonConverter<LicenseResult>
    {
        public override LicenseResult ReadJson(JsonReader reader, Type objectType, LicenseResult existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jsonObject = JObject.Load(reader);

            // HasValues is false for {}, so an empty object means no license; a non-empty object
            // is expected to contain all four fields.
            if (!jsonObject.HasValues)
                return null;

            // The integer is cast straight to LicenseCapability, so a number with no named member
            // is kept as is.
            var capabilities = (LicenseCapability)jsonObject["capabilities"].Value<int>();
            var renewBefore  = jsonObject["renewBefore"].Value<long>();
            var signature    = jsonObject["signature"].Value<string>();
            var unitInformation = ((JObject)jsonObject["unit"]).ToObject<ILicenseUnitInformation>();

            return new LicenseResult(capabilities, renewBefore, signature, unitInformation);
        }

        public override void WriteJson(JsonWriter writer, LicenseResult value, JsonSerializer serializer)
        {
            // The "type" field tagged "license" is written here but not read by ReadJson.
            var jsonObject = new JObject()
            {
                { "type"        , JToken.FromObject("license") },
                { "capabilities", JToken.FromObject(value.Capabilities) },
                { "renewBefore" , JToken.FromObject(value.RenewBefore) },
                { "signature"   , JToken.FromObject(value.Signature) },
                { "unit"        , JToken.FromObject(value.Unit) },
            };

            jsonObject.WriteTo(writer);
        }
    }
}
