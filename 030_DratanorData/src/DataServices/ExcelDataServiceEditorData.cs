/*
 * Wraps editor state for an Excel data service as an immutable byte array, with a shared empty
 * instance and a serializer.
 */
using Dratanor.Library.Serializable.Immutability;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.DataServices;

public sealed record ExcelDataServiceEditorData(
    ImmutableByteArray Data)
    : IDataServiceEditorData
{
    public static ExcelDataServiceEditorData Empty { get; } = new(ImmutableByteArray.Empty);

    public sealed class Serializer : CompositeSerializer<ExcelDataServiceEditorData>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            // Index zero is the only registered member, so Data alone round-trips through
            // serialization.
            RegisterMember<ImmutableByteArray>(0, nameof(Data));
        }
    }
}
