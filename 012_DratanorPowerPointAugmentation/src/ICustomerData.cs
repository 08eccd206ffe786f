using Dratanor.Foundation;

namespace Dratanor.PowerPoint.Augmentation
{
    /// <summary>
    /// The add-in's own XML documents stored with a presentation; Add returns the new document's id.
    /// </summary>
    public interface ICustomerData
    {
        string Add(string xml);

        void Delete(string id);

        CustomXmlNode[] Get();

        Maybe<CustomXmlNode> GetById(string id);
    }
}
