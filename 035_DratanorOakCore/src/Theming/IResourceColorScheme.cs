using Dratanor.Oak.Core.Resources;

namespace Dratanor.Oak.Core.Theming;

/// <summary>
/// A colour scheme kept as a resource of the project, found by its key.
/// </summary>
public interface IResourceColorScheme : IColorScheme, IResourceItem
{
}
