using System;
using System.Linq;

namespace Dratanor.PowerPoint.Augmentation
{
    /// <summary>
    /// The XML documents in the presentation's custom XML parts, found by their namespace.
    /// </summary>
    internal sealed class CustomXml : ICustomXml
    {
        private readonly Func<PowerPoint.ICustomXmlPartCollection> _coreCustomXmlParts;

        internal CustomXml(Func<PowerPoint.ICustomXmlPartCollection> coreCustomXmlParts)
        {
            _coreCustomXmlParts = coreCustomXmlParts;
        }

        public CustomXmlNode[] Get(string namespaceUri) =>
            _coreCustomXmlParts().SelectByNamespace(namespaceUri).Select(CustomerData.ToNode).ToArray();

        /// <summary>
        /// An id the presentation does not hold deletes nothing.
        /// </summary>
        public void Delete(string id) => _coreCustomXmlParts().FirstOrDefault(x => x.Id == id)?.Delete();
    }
}
