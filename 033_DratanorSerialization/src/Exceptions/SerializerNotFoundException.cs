using System;

namespace Dratanor.Serialization.Exceptions
{
    /// <summary>
    /// The requested type does not exist in a list of known serializers.
    /// </summary>
    public sealed class SerializerNotFoundException : Exception
    {
        public SerializerNotFoundException(Type type)
            : base($"No serializer was found for the type '{type}'.")
        {
            Type = type;
        }

        ///<summary>
        /// The type that was requested, and causes the exception to occur.
        ///</summary>
        public Type Type { get; }
    }
}
