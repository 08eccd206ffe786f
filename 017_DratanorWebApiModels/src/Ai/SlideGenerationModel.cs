/*
 * Wraps a model identifier string and gives it value semantics, so two instances with the same Raw
 * text compare and hash as equal. The static properties build a new instance on every access,
 * which is why comparisons must go through the overloaded == and Equals rather than reference
 * identity. Separate converters are attached for Newtonsoft and System.Text.Json.
 */
using System;
using System.Collections.Generic;
using Dratanor.WebApi.Models.Converters;
using Newtonsoft.Json;

using JsonConverterAttribute = Newtonsoft.Json.JsonConverterAttribute;

namespace Dratanor.WebApi.Models.Ai
{
    [JsonConverter(typeof(global::Dratanor.WebApi.Models.Converters.Newtonsoft.SlideGenerationModelConverterNS))]
    [System.Text.Json.Serialization.JsonConverter(typeof(SlideGenerationModelConverter))]
    public class SlideGenerationModel : IEquatable<SlideGenerationModel>
    {
        /// <summary>
        /// Each read allocates a fresh object, so GruntGenV1 == GruntGenV1 holds only through the
        /// Raw-based operator, not by reference.
        /// </summary>
        public static SlideGenerationModel GruntGenV1 => new SlideGenerationModel("grunt-gen-v1");
        public static SlideGenerationModel GruntGenTextV1 => new SlideGenerationModel("grunt-gen-text-v1");
        
        public SlideGenerationModel(string format) => Raw = format;
        
        public string Raw { get; }

        /// <summary>
        /// Delegates to ==, so a null argument compared with an instance that has a non-null Raw
        /// yields false.
        /// </summary>
        public bool Equals(SlideGenerationModel? other) => this == other;

        public override bool Equals(object? obj) => Equals(obj as SlideGenerationModel);
        
        /// <summary>
        /// Equal Raw strings give equal hashes, matching ==; the constant only offsets the string
        /// hash.
        /// </summary>
        public override int GetHashCode() => 1923152933 + EqualityComparer<string>.Default.GetHashCode(Raw);
        
        public static bool operator ==(SlideGenerationModel? left, SlideGenerationModel? right) => left?.Raw == right?.Raw;

        public static bool operator !=(SlideGenerationModel? left, SlideGenerationModel? right) => !(left == right);
    }
}
