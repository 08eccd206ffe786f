namespace Dratanor.Serialization;

/// <summary>
/// Maps a type identifier read from a stream to the name of the type that stands for it now.
/// </summary>
public interface IDynamicTypeForwarder
{
    string TransformDynamicType(string typeIdentifier);
}
