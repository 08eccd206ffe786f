/*
 * Builds an adorned control from a node whose child renderer yields exactly two elements. The
 * first element becomes the adorner and the second becomes the content. Margin comes from the
 * resolved margin property, and the placement and push options are copied from the annotation's
 * settings.
 */
using System.Collections.Immutable;
using Dratanor.Elements;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification.Renderers;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;

namespace Dratanor.Oak.Core.Modification.Modifiers.Renderers;

public sealed class AdornerSyntaxRenderer : IModifierSyntaxNodeRenderer<AdornerSyntaxAnnotation>
{
	public static Element? Render(ISyntaxNodePath path, AdornerSyntaxAnnotation annotation, IModifierSyntaxNodeChildRenderer childRenderer, ISyntaxPropertyResolver properties)
	{
		var margin = properties.ResolveValue<Thickness, MarginProperty>(path);

		var children = childRenderer.Render();

		// Any child count other than two gives null, so a node with one child or three children
		// renders nothing at all.
		if (children.Length != 2) return null;

		// Order matters here: swapping the two children would put the content in the adorner slot.
		var adorner = children.First();
		var content = children.Skip(1).First();

		return AdornedControl.Create()
		                     .WithMargin(margin)
		                     .WithAdorner(adorner)
		                     .WithChild(content)
		                     .WithHorizontalPosition(annotation.Settings.HorizontalPosition)
		                     .WithVerticalPosition(annotation.Settings.VerticalPosition)
		                     .WithPushHorizontal(annotation.Settings.PushHorizontal)
		                     .WithPushSymmetric(annotation.Settings.PushSymmetric)
		                     .WithPushVertical(annotation.Settings.PushVertical);
	}
}
