namespace Dratanor.PowerPoint.Augmentation
{
    /// <summary>
    /// The XML documents a presentation holds in its custom XML parts.
    /// </summary>
    public interface ICustomXml
    {
        CustomXmlNode[] Get(string namespaceUri);

        void Delete(string id);
    }
}
