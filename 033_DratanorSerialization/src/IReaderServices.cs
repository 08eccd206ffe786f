using Dratanor.Serialization.References;

namespace Dratanor.Serialization;

/// <summary>
/// What a serializer needs beside the reader: members, out-of-band objects and the budget.
/// </summary>
public interface IReaderServices
{
    DeserializationBudget? Budget { get; }
    MemberReader MemberReader { get; }
    IObjectReader ObjectReader { get; }
}
