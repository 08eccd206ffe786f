namespace Dratanor.Serialization;

/// <summary>
/// Supplies the type model that the serialization service works with.
/// </summary>
public interface ITypeModelProvider
{
    TypeModel Model { get; }
}
