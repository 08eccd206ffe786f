/*
 * Gives one entry point each way: Serialize writes an instance of TInstance to a stream and
 * Deserialize reads one back, each given an IIOFactory along with the stream.
 */
using System.IO;
using System.Diagnostics.CodeAnalysis;

namespace Dratanor.Serialization;

/// <summary>
/// Writes a value to a stream and reads it back, through the serializers of the type model.
/// </summary>
public interface ISerializationService
{
    /// <summary>
    /// The trimming annotation keeps TInstance's public constructors and all its fields and
    /// properties, which reflection-based serializers reach at run time.
    /// </summary>
    TInstance Deserialize<[DynamicallyAccessedMembers(
            DynamicallyAccessedMemberTypes.PublicConstructors |
            DynamicallyAccessedMemberTypes.PublicFields |
            DynamicallyAccessedMemberTypes.NonPublicFields |
            DynamicallyAccessedMemberTypes.PublicProperties |
            DynamicallyAccessedMemberTypes.NonPublicProperties)]
        TInstance>(IIOFactory ioFactory, Stream stream, DeserializationBudget budget = null);

    void Serialize<[DynamicallyAccessedMembers(
            DynamicallyAccessedMemberTypes.PublicConstructors |
            DynamicallyAccessedMemberTypes.PublicFields |
            DynamicallyAccessedMemberTypes.NonPublicFields |
            DynamicallyAccessedMemberTypes.PublicProperties |
            DynamicallyAccessedMemberTypes.NonPublicProperties)]
        TInstance>(IIOFactory ioFactory, Stream stream, TInstance instance);
}
