/*
 * Applies the shared agenda pruning to font-size customizations. Entries aimed only at active
 * chapters disappear, and entries aimed at both kinds of chapter are kept for inactive chapters
 * only.
 */
using System.Collections.Immutable;

using Dratanor.Foundation;
using Dratanor.Library;

using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Resources.ResourceItems;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Behavior.Processes.Agenda;

public sealed class PruneActiveFontSizeProcess : IProcess<AgendaMasterResource, AgendaMasterResource>
{
	/// <summary>
	/// The pruned array is wrapped in a new stack, which is handed to WithFontSize, and that result
	/// is passed on to WithStaticStyle.
	/// </summary>
	public AgendaMasterResource Resolve(AgendaMasterResource input) =>
		new StaticCustomizationStack<IFontSizeValue>(input.Style.FontSize.Customizations.PruneAgendaPropertyStack())
			.Pipe(input.Style.WithFontSize)
			.Pipe(input.WithStaticStyle);
}
