using System;

namespace Dratanor.Library.Serializable
{
    /// <summary>
    /// Marks a serializer that is shipped for other programs to read the same data.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class DistributableAttribute : Attribute
    {
        public SerializationLevel Level { get; set; }

        public DistributableLocation DistributableLocation { get; set; }
    }
}
