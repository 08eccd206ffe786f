/*
 * Supplies one binary serialization factory for both communication and page-object duplication, so
 * both properties share the single instance created in the constructor.
 */
using Dratanor.Serialization;

namespace Dratanor.Oak.Core.Serialization
{
    public sealed class DratanorIOFactorySelector : IIOFactorySelector
    {
        public DratanorIOFactorySelector()
        {
            var serializationFactory = new BinarySerializationIOFactory();
            Communication = serializationFactory;
            PageObjectDuplication = serializationFactory;
        }

        public IIOFactory Communication { get; }

        public IIOFactory PageObjectDuplication { get; }
    }
}
