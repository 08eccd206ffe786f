using System;

namespace Dratanor.Serialization.Exceptions
{
    /// <summary>
    ///     Exception thrown if a serializer could not be handling a spesific type.
    /// </summary>
    public sealed class SpesificSerializerNotFoundException : Exception
    {
        public SpesificSerializerNotFoundException(Type type)
            : base($"The serializer '{type}' has not been registered.")
        {
            Type = type;
        }

        /// <summary>
        /// The type that was requested, that causes the exception to occur.
        /// </summary>
        public Type Type { get; }
    }
}
