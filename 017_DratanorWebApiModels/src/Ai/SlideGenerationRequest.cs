/*
 * Holds the six values of a slide generation call as read-only properties set once by the
 * constructor. Equals and GetHashCode both use all six, so two requests built from the same inputs
 * are interchangeable as dictionary keys or in comparisons.
 */
namespace Dratanor.WebApi.Models.Ai
{
    public class SlideGenerationRequest : ISlideGenerationRequest<SlideGenerationResponse>, System.IEquatable<SlideGenerationRequest>
    {
        /// <summary>
        /// Arguments are stored as given with no null checks; Equals and GetHashCode both tolerate
        /// null members.
        /// </summary>
        public SlideGenerationRequest(string emailAddress, string fingerprint, ReleaseVersion releaseVersion, SlideGenerationModel model, string state, string data)
        {
            EmailAddress = emailAddress;
            Fingerprint = fingerprint;
            ReleaseVersion = releaseVersion;
            Model = model;
            State = state;
            Data = data;
        }
        
        public string Data { get; }
        
        public string EmailAddress { get; }
        
        public string Fingerprint { get; }
        
        public SlideGenerationModel Model { get; }
        
        public ReleaseVersion ReleaseVersion { get; }
        
        public string State { get; }
        
        public bool Equals(SlideGenerationRequest? other)
        {
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;
            // object.Equals dispatches to each type's own Equals override, so Model compares by
            // its Raw string rather than by reference.
            return string.Equals(EmailAddress, other.EmailAddress)
                && string.Equals(Fingerprint, other.Fingerprint)
                && object.Equals(ReleaseVersion, other.ReleaseVersion)
                && object.Equals(Model, other.Model)
                && string.Equals(State, other.State)
                && string.Equals(Data, other.Data);
        }

        public override bool Equals(object? obj) => Equals(obj as SlideGenerationRequest);

        public override int GetHashCode()
        {
            unchecked
            {
                // Each step multiplies the running hash by 397 and XORs in the next member, so
                // member order affects the result; null members add 0 and unchecked lets the
                // multiplication wrap instead of throwing. With all six members null the hash is
                // 0.
                var hashCode = (EmailAddress != null ? EmailAddress.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Fingerprint != null ? Fingerprint.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (ReleaseVersion != null ? ReleaseVersion.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Model != null ? Model.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (State != null ? State.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Data != null ? Data.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
