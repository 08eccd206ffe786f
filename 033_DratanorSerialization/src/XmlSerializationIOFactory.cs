namespace Dratanor.Serialization;

using System;
using System.IO;

/// <summary>
/// Factory class for creating readers and writers for XML serialization.
/// </summary>
public sealed class XmlSerializationIOFactory : IIOFactory
{
    /// <summary>
    /// Create a reader from the specified stream.
    /// </summary>
    /// <param name="source">Source of serialized data.</param>
    /// <param name="budget">Deserialization budget. XML does not support enforcement; pass <c>null</c>.</param>
    /// <returns><see cref="IReader"/> associated with the stream.</returns>
    /// <exception cref="NotSupportedException">Thrown when a non-null budget is passed.</exception>
    public IReader CreateReader(Stream source, DeserializationBudget? budget = null)
    {
        // XML reading performs no budget enforcement, so a budget is refused instead of being
        // silently ignored.
        if (budget is not null)
        {
            throw new NotSupportedException("XML readers do not support bounded deserialization.");
        }

        return new XmlReader(source);
    }

    /// <summary>
    /// Create writer with a wrapper on the specified stream.
    /// </summary>
    /// <param name="target">Target of serialized data.</param>
    /// <returns>Writer on target.</returns>
    public IWriter CreateWriter(Stream target)
    {
        return new XmlWriter(target);
    }
}
