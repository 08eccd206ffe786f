/*
 * Wraps one custom XML entry of a CustomerData collection, holding its Id, namespace and a cached
 * copy of its XML. Delete and LoadXml pass the Id to that collection.
 */
using System;
using Dratanor.Office;
using Microsoft.Office.Core;

using ComCustomXMLPart = Microsoft.Office.Core.CustomXMLPart;

namespace Dratanor.PowerPoint
{
    internal sealed class CustomXmlDataPart : ICustomXmlPart
    {
        private readonly CustomerData _collection;

        internal CustomXmlDataPart(CustomerData collection, string id, string namespaceUri, string xml)
        {
            _collection = collection;
            Id = id;
            NamespaceUri = namespaceUri;
            Xml = xml;
        }

        public string Id { get; }
        public string NamespaceUri { get; }
        public string Xml { get; private set; }

        public void Delete() => _collection.Delete(Id);

        /// <summary>
        /// Replaces the entry's content in the collection passed in at construction, found by its Id.
        /// </summary>
        public void LoadXml(string xml)
        {
            _collection.GetById(Id).LoadXml(xml);
            // The cache changes only after the collection call returns, so if that call throws,
            // Xml keeps its old value.
            Xml = xml;
        }
    }
}
