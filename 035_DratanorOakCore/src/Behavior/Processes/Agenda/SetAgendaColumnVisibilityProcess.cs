/*
 * Sets the visibility of one agenda structure column. The structure returns an updated version
 * with that setting, and the process places it into the resource.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Agenda;

using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Resources.ResourceItems;

namespace Dratanor.Oak.Core.Behavior.Processes.Agenda;

public sealed class SetAgendaColumnVisibilityProcess : IProcess<AgendaMasterResource, AgendaMasterResource>
{
	private readonly AgendaStructureColumnKey _columnKey;
	private readonly bool _isVisible;

	/// <summary>
	/// The key and the flag are fixed at construction, so every Resolve call on an instance applies
	/// the same setting.
	/// </summary>
	public SetAgendaColumnVisibilityProcess(AgendaStructureColumnKey columnKey, bool isVisible)
	{
		_columnKey = columnKey;
		_isVisible = isVisible;
	}

	public AgendaMasterResource Resolve(AgendaMasterResource input)
	{
		var nextStructure = input.Structure
			.WithColumnVisibility(_columnKey, _isVisible)
			.Pipe(input.WithStructure);

		return nextStructure;
	}
}
