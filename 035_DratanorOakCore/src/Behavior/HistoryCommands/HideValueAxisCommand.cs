using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Primitives;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	/// <summary>
	/// Represents a history command to hide a value axis.
	/// </summary>
	public sealed class HideValueAxisCommand
	{
		#region Public Constructors

		/// <summary>
		/// Creates an instance of <see cref="HideValueAxisCommand"/>.
		/// </summary>
		/// <param name="valueAxisKey">
		/// The value axis key.
		/// </param>
		/// <param name="plotDefinitionKey">
		/// The plot definition key.
		/// </param>
		public HideValueAxisCommand(ValueAxisKey valueAxisKey, PlotDefinitionKey plotDefinitionKey)
		{
			// The command only carries the keys; hiding the axis is left to whatever handles the
			// command.
			ValueAxisKey = valueAxisKey;
			PlotDefinitionKey = plotDefinitionKey;
		}

		#endregion Public Constructors

		#region Public Properties

		/// <summary>
		/// Gets the plot definition key.
		/// </summary>
		public PlotDefinitionKey PlotDefinitionKey { get; }

		/// <summary>
		/// Gets the value axis key.
		/// </summary>
		public ValueAxisKey ValueAxisKey { get; }

		#endregion Public Properties
	}
}
