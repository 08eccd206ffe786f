/*
 * Two response shapes: one with no data and one carrying a result string, each with value
 * equality.
 */
namespace Dratanor.WebApi.Models.Ai
{
    public class SlideGenerationDeprecatedResponse : ISlideGenerationResponse, System.IEquatable<SlideGenerationDeprecatedResponse>
    {
        /// <summary>
        /// The class has no fields, so any two non-null instances are equal; != here is a plain
        /// null check.
        /// </summary>
        public bool Equals(SlideGenerationDeprecatedResponse? other) => other != null;
        /// <summary>
        /// Any object of this type, including subclasses, counts as equal.
        /// </summary>
        public override bool Equals(object? obj) => obj is SlideGenerationDeprecatedResponse;
        public override int GetHashCode() => typeof(SlideGenerationDeprecatedResponse).GetHashCode();
    }
    
    public class SlideGenerationResponse : ISlideGenerationResponse, System.IEquatable<SlideGenerationResponse>
    {
        public SlideGenerationResponse(string result) => Result = result;
        
        public string Result { get; }
        
        public bool Equals(SlideGenerationResponse? other)
        {
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;
            return string.Equals(Result, other.Result);
        }

        public override bool Equals(object? obj) => obj is SlideGenerationResponse other && Equals(other);

        /// <summary>
        /// A null Result hashes to 0, consistent with Equals treating two null results as equal.
        /// </summary>
        public override int GetHashCode() => Result?.GetHashCode() ?? 0;
    }
}
