namespace Dratanor.Oak.Core.Theming;

/// <summary>
/// A resource colour scheme that can be shared between projects.
/// </summary>
public interface IShareableColorScheme : IResourceColorScheme
{
}
