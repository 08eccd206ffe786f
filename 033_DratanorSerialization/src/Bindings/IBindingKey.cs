namespace Dratanor.Serialization.Bindings;

/// <summary>
/// The key a binding is cached under.
/// </summary>
internal interface IBindingKey
{
}
