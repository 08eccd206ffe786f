namespace Dratanor.Office
{
    /// <summary>
    /// A custom XML part stored in a document.
    /// </summary>
    public interface ICustomXmlPart
    {
        string Id { get; }

        string NamespaceUri { get; }

        string Xml { get; }

        void Delete();

        /// <summary>
        /// Replaces the part's content with the given XML document.
        /// </summary>
        void LoadXml(string xml);
    }
}
