namespace Dratanor.PowerPoint.Augmentation
{
    /// <summary>
    /// One XML document stored in a presentation, under its id and namespace.
    /// </summary>
    public sealed record CustomXmlNode(string Id, string NamespaceUri, string Xml);
}
