/*
 * Checks a TypeModel ahead of use. It configures every registered serializer that implements
 * IConfigurableSerializer. It then resolves the field type of each required field in every
 * composite message format, so that resolution happens during this call rather than on first use.
 */
using Dratanor.Serialization.Composites;

namespace Dratanor.Serialization;

public static class TypeModelExtensions
{
    public static void Validate(this TypeModel typeModel)
    {
        // The query is lazy, so the composite-format query below enumerates it again and calls
        // GetSerializer a second time.
        IEnumerable<IConfigurableSerializer> configurableSerializers = typeModel.ExportRegistrations().Select(kvp =>
        {
            Dratanor.Serialization.Registration registration = kvp.Value;
            return registration.GetSerializer();
        }).OfType<IConfigurableSerializer>();
        
        foreach (IConfigurableSerializer serializer in configurableSerializers)
        {
            // Configure runs here even when IsConfigured is already true, unlike the guarded call
            // in TypeModel.
            serializer.Configure(typeModel.ResolverContainer);
        }

        IEnumerable<IMessageFormat> compositeFormats = configurableSerializers.OfType<ICompositeSerializer>()
            .Select(x => x.MessageFormat);

        foreach (IMessageFormat format in compositeFormats)
        {
            uint[] requiredFieldNumbers = format.GetRequiredFieldNumbers().ToArray();
            foreach (uint fieldNumber in requiredFieldNumbers)
            {
                Type valueType = format.GetFieldType(fieldNumber);
                // The resolved serializer is discarded, because only the act of resolving matters
                // here.
                typeModel.ResolverContainer.GetResolver(valueType)
                    .Resolve(valueType, true);
            }
        }
    }
}
