/*
 * Maps AutoLoginState to and from a JSON string for Newtonsoft.Json, using "validated" for
 * Validated and "not-validated" for every other value.
 */
using System;
using Newtonsoft.Json;

namespace Dratanor.WebApi.Models.Converters.Newtonsoft
{
    [Obsolete("Use System.Text.Json instead")]
    public class AutoLoginStateConverterNS : JsonConverter<AutoLoginState>
    {
        public override AutoLoginState ReadJson(JsonReader reader, Type objectType, AutoLoginState existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // The match is exact and case-sensitive, so "Validated", a null token or any other
            // text reads as NotValidated, as "not-validated" does.
            if ((string)reader.Value == "validated")
                return AutoLoginState.Validated;

            return AutoLoginState.NotValidated;
        }

        public override void WriteJson(JsonWriter writer, AutoLoginState value, JsonSerializer serializer)
        {
            if (value == AutoLoginState.Validated)
                writer.WriteValue("validated");
            else
                writer.WriteValue("not-validated");
        }
    }
}
