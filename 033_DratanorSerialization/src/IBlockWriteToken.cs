namespace Dratanor.Serialization;

/// <summary>
/// Returned by a writer's Begin call and handed back to the matching End call.
/// </summary>
public interface IBlockWriteToken
{
}
