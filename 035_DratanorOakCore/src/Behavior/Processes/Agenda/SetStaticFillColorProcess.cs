/*
 * Adds a fill-colour customization for a given target to an agenda resource's background. It
 * builds one static customization from the stored colour and target and threads it through the
 * background, the style and the resource.
 */
using System.Collections.Immutable;

using Dratanor.Foundation;
using Dratanor.Library;

using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Resources.ResourceItems;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Behavior.Processes.Agenda;

public sealed class SetStaticFillColorProcess : IProcess<AgendaMasterResource, AgendaMasterResource>
{
	public SetStaticFillColorProcess(IColorPointer fillColor, IStaticCustomizationTarget target)
	{
		FillColor = fillColor;
		Target = target;
	}

	public IColorPointer FillColor { get; }
	public IStaticCustomizationTarget Target { get; }

	/// <summary>
	/// The customization is passed to the background's Push rather than replacing the whole stack.
	/// The resulting background then becomes the style's background, and that style the resource's
	/// static style.
	/// </summary>
	public AgendaMasterResource Resolve(AgendaMasterResource input) =>
		new StaticCustomization<IColorPointer>(Target, FillColor)
			.Pipe(input.Style.Background.Push)
			.Pipe(input.Style.WithBackground)
			.Pipe(input.WithStaticStyle);
}
