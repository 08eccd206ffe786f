/*
 * Helpers for optional JObject fields: a field left out by WriteOptionalField reads back as null
 * through ReadOptionalIntField.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Dratanor.WebApi.Models.Converters.Newtonsoft
{
    [Obsolete("Use System.Text.Json instead")]
    public static class ConversionHelperNS
    {
        public static int? ReadOptionalIntField(JObject jsonObject, string fieldName)
        {
            // For example, reading "count" from {"count":5} gives 5, while from {} it gives null.
            if (!jsonObject.TryGetValue(fieldName, out var value))
                return null;

            return value.Value<int>();            
        }

        public static void WriteOptionalField(JObject jsonObject, string fieldName, object fieldValue)
        {
            if (fieldValue != null)
                jsonObject.Add(fieldName, JToken.FromObject(fieldValue));
        }
    }
}
