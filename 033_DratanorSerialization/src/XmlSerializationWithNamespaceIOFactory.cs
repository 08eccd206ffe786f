namespace Dratanor.Serialization;

using System;
using System.IO;

/// <summary>
/// Factory class for creating reader and writers for XML serialization. Allows to specify the namespace to include in XML.
/// </summary>
public sealed class XmlSerializationWithNamespaceIOFactory : IIOFactory
{
    private readonly string _namespace;
    private readonly ITimestampProvider _timestampProvider;

    /// <summary>
    /// Ctor.
    /// </summary>
    /// <param name="namespace">Namespace of the data.</param>
    /// <param name="timestampProvider">Timestamp provider.</param>
    public XmlSerializationWithNamespaceIOFactory(string @namespace, ITimestampProvider timestampProvider)
    {
        // Both values are fixed at construction and shared by every writer this factory creates.
        _namespace = @namespace ?? throw new ArgumentNullException(nameof(@namespace));
        _timestampProvider = timestampProvider ?? throw new ArgumentNullException(nameof(timestampProvider));
    }

    /// <summary>
    /// Create a reader from the specified stream.
    /// </summary>
    /// <param name="source">Source of serialized data.</param>
    /// <param name="budget">Deserialization budget. XML does not support enforcement; pass <c>null</c>.</param>
    /// <returns><see cref="IReader"/> associated with the stream.</returns>
    public IReader CreateReader(Stream source, DeserializationBudget? budget = null)
    {
        // Reading does not depend on the namespace or timestamp, so this is the same reader the
        // plain factory creates, with the same rejection of a budget.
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
        var xmlWriter = new XmlWriter(target);
        // Every writer from this factory gets the namespace. A timestamp is written only when the
        // provider supplies one, and a new one is requested for each writer created.
        xmlWriter.SetNamespace(_namespace);
        if (_timestampProvider.TryGetTimestamp(out long timestamp))
        {
            xmlWriter.SetTimestamp(timestamp);
        }
        return xmlWriter;
    }
}
