/*
 * Color scheme pointer that refers to a resource item by key.
 */
using Dratanor.Oak.Core.Resources;

namespace Dratanor.Oak.Core.Theming;

public interface IResourceColorSchemePointer : IColorSchemePointer
{
    ResourceItemKey Key { get; }
}
