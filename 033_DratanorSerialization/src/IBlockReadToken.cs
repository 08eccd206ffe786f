namespace Dratanor.Serialization;

/// <summary>
/// Returned by a reader's Begin call and handed back to the matching End call.
/// </summary>
public interface IBlockReadToken
{
}
