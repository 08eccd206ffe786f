/*
 * Stores a DateTime as its raw tick count and rebuilds it from that number on read.
 */
using System;
using Newtonsoft.Json;

namespace Dratanor.WebApi.Models.Converters.Newtonsoft
{
    [Obsolete("Use System.Text.Json instead")]
    public sealed class DateTicksConverterNS : JsonConverter<DateTime>
    {
        public override DateTime ReadJson(JsonReader reader, Type objectType, DateTime existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Kind is not stored; each value read back is marked Utc with its ticks unchanged, and
            // the integer token arrives as a long.
            return new DateTime((long)reader.Value, DateTimeKind.Utc);
        }

        public override void WriteJson(JsonWriter writer, DateTime value, JsonSerializer serializer)
        {
            writer.WriteValue(value.Ticks);
        }
    }
}
