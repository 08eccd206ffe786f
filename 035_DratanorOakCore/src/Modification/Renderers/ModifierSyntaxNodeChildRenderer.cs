/*
 * Renders a node's children through the syntax tree renderer, using the path and property resolver
 * captured at construction. RenderToSingleChild reduces that result to null, the single element,
 * or a DefaultPanel that wraps several elements. Empty supplies a renderer that produces no
 * children at all.
 */
using System.Collections.Immutable;
using Dratanor.Elements;
using Dratanor.Elements.Panels;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Renderers;

public class ModifierSyntaxNodeChildRenderer : IModifierSyntaxNodeChildRenderer
{
    /// <summary>
    /// Each access creates a new no-op renderer.
    /// </summary>
    public static IModifierSyntaxNodeChildRenderer Empty => new EmptyModifierSyntaxNodeChildRenderer();

    private class EmptyModifierSyntaxNodeChildRenderer : IModifierSyntaxNodeChildRenderer
    {
        public ImmutableArray<Element> RenderInParallel()
        {
            return ImmutableArray<Element>.Empty;
        }

        public ImmutableArray<Element> Render()
        {
            return ImmutableArray<Element>.Empty;
        }

        public Element? RenderToSingleChild()
        {
            return null;
        }
    }

    private readonly ISyntaxNodePath _nodePath;
    private readonly ISyntaxPropertyResolver _syntaxPropertyResolver;
    private readonly SyntaxTreeRenderer _syntaxTreeRenderer;

    public ModifierSyntaxNodeChildRenderer(ISyntaxNodePath nodePath,
        ISyntaxPropertyResolver syntaxPropertyResolver, SyntaxTreeRenderer syntaxTreeRenderer)
    {
        _nodePath = nodePath;
        _syntaxPropertyResolver = syntaxPropertyResolver;
        _syntaxTreeRenderer = syntaxTreeRenderer;
    }

    public ImmutableArray<Element> Render()
    {
        return _syntaxTreeRenderer.RenderChildren(_nodePath, _syntaxPropertyResolver);
    }

    public Element? RenderToSingleChild()
    {
        var childElements = Render();
        if (childElements.Length == 0)
        {
            return null;
        }

        if (childElements.Length == 1)
        {
            return childElements[0];
        }

        // For example, three children become one panel that holds all three in their original
        // order.
        return DefaultPanel.Create().WithChildren(childElements);
    }
}
