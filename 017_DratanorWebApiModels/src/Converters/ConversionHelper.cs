/*
 * Reads and writes optional JObject fields: a missing field reads back as null, and a null value
 * is left out rather than written.
 */
using Newtonsoft.Json.Linq;

namespace Dratanor.WebApi.Models.Converters
{
    public static class ConversionHelper
    {

        public static int? ReadOptionalIntField(JObject jsonObject, string fieldName)
        {
            return jsonObject.TryGetValue(fieldName, out var value) ? value.Value<int>() : null;
        }

        public static void WriteOptionalField(JObject jsonObject, string fieldName, object fieldValue)
        {
            // JObject.Add throws if the field name is already present, so each field can be
            // written only once.
            if (fieldValue != null)
                jsonObject.Add(fieldName, JToken.FromObject(fieldValue));
        }

    }
}
