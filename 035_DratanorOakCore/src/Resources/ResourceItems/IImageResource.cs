namespace Dratanor.Oak.Core.Resources.ResourceItems;

/// <summary>
/// An image kept among the resources of a project (a bitmap or a vector image), referred to by
/// its resource key.
/// </summary>
public interface IImageResource : IResourceItem
{
}
