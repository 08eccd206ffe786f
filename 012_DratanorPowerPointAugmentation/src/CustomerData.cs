using System;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Office.Exceptions;

namespace Dratanor.PowerPoint.Augmentation
{
    /// <summary>
    /// The add-in's XML documents in the presentation's customer data, each stored as one custom XML
    /// part and found again by the part's id.
    /// </summary>
    internal sealed class CustomerData : ICustomerData
    {
        private readonly Func<PowerPoint.ICustomerData> _coreCustomerData;

        internal CustomerData(Func<PowerPoint.ICustomerData> coreCustomerData)
        {
            _coreCustomerData = coreCustomerData;
        }

        public string Add(string xml)
        {
            var part = _coreCustomerData().Add();
            part.LoadXml(xml);
            return part.Id;
        }

        public void Delete(string id) => _coreCustomerData().Delete(id);

        public CustomXmlNode[] Get() => _coreCustomerData().Select(ToNode).ToArray();

        /// <summary>
        /// An id the presentation does not hold gives no node.
        /// </summary>
        public Maybe<CustomXmlNode> GetById(string id)
        {
            try
            {
                var part = _coreCustomerData().GetById(id);
                return part == null ? Maybe<CustomXmlNode>.Empty : ToNode(part);
            }
            catch (ResourceNotFoundException)
            {
                return Maybe<CustomXmlNode>.Empty;
            }
        }

        internal static CustomXmlNode ToNode(Office.ICustomXmlPart part) => new CustomXmlNode(part.Id, part.NamespaceUri, part.Xml);
    }
}
