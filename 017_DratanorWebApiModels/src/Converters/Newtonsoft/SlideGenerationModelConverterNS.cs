using Dratanor.WebApi.Models.Ai;
using Newtonsoft.Json;
using System;

namespace Dratanor.WebApi.Models.Converters.Newtonsoft
{
    /// <summary>
    /// A converter for <see cref="SlideGenerationModel"/> based on Newtonsoft.Json.
    /// </summary>
    [Obsolete("Use System.Text.Json instead")]
    public class SlideGenerationModelConverterNS : JsonConverter<SlideGenerationModel>
    {
        /// <inheritdoc/>
        public override SlideGenerationModel ReadJson(JsonReader reader, Type objectType, SlideGenerationModel existingValue, bool hasExistingValue, JsonSerializer serializer)
            => new((string)reader.Value ?? "");

        /// <inheritdoc/>
        public override void WriteJson(JsonWriter writer, SlideGenerationModel value, JsonSerializer serializer)
            => writer.WriteValue(value?.Raw);
    }
}
