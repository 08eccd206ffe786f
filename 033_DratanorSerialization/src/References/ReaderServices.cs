/*
 * Bundles the read-side helpers: the ReferenceReader and MemberReader created here each get this
 * instance back, so they share its optional budget and can reach each other through it.
 */
namespace Dratanor.Serialization.References;

public sealed class ReaderServices : IReaderServices
{
    public ReaderServices(IIOFactory ioFactory, IDynamicTypeForwarder dynamicTypeForwarder, DeserializationBudget? budget = null)
    {
        Budget = budget;
        ObjectReader = new ReferenceReader(this, ioFactory, dynamicTypeForwarder);
        MemberReader = new MemberReader(this);
    }

    public DeserializationBudget? Budget { get; }
    public MemberReader MemberReader { get; }

    public IObjectReader ObjectReader { get; }
}
