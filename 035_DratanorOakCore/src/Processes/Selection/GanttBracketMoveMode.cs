namespace Dratanor.Oak.Core.Processes.Selection
{
	/// <summary>
	/// Selection modes for a Gantt chart bracket.
	/// </summary>
	public enum GanttBracketMoveMode
	{
		/// <summary>
		/// Move bracket.
		/// </summary>
		Bracket,

		/// <summary>
		/// Expand bracket.
		/// </summary>
		Shade
	}
}
