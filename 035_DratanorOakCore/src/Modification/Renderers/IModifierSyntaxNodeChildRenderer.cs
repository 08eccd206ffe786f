/*
 * Renders children either as an immutable array of elements or as a single element.
 */
namespace Dratanor.Oak.Core.Modification.Renderers;

using System.Collections.Immutable;
using Dratanor.Elements;

public interface IModifierSyntaxNodeChildRenderer
{
    ImmutableArray<Element> Render();
    Element RenderToSingleChild();
}
