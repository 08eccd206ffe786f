/*
 * Removes background-colour customizations that target only active agenda chapters and narrows
 * mixed ones to inactive chapters. It then writes the pruned stack back as the style's background,
 * and that style into the resource.
 */
using System.Collections.Immutable;

using Dratanor.Foundation;
using Dratanor.Library;

using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Resources.ResourceItems;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Behavior.Processes.Agenda;

public sealed class PruneActiveBackgroundColorProcess : IProcess<AgendaMasterResource, AgendaMasterResource>
{
	public AgendaMasterResource Resolve(AgendaMasterResource input) =>
		new StaticCustomizationStack<IColorPointer>(input.Style.Background.Customizations.PruneAgendaPropertyStack())
			.Pipe(input.Style.WithBackground)
			.Pipe(input.WithStaticStyle);
}
