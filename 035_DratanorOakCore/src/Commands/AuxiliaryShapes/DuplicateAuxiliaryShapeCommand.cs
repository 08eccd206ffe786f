/*
 * Duplicates a set of auxiliary shapes within one plot definition. For each source key, the
 * handler creates a fresh unique key and reads the source's style. It then emits a clone process
 * and, when a style exists, a style process for the copy. All of these run as one composite inside
 * a ChangePlotDefinitionProcess.
 */
using System.Collections.Immutable;
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses.AuxiliaryShapes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands.AuxiliaryShapes;

public sealed record DuplicateAuxiliaryShapeCommand(ImmutableHashSet<AuxiliaryShapeKey> Keys, PlotDefinitionKey PlotDefinitionKey)
{
	/// <summary>
	/// Convenience factory for duplicating a single shape; it wraps the key in a one-element set.
	/// </summary>
	public static DuplicateAuxiliaryShapeCommand Create(AuxiliaryShapeKey Key, PlotDefinitionKey PlotDefinitionKey) =>
		new([ Key ], PlotDefinitionKey);
}

[VisualizeProgress]
[TrackMetric("595CB357-C0A3-41D3-B7B7-131A9D1AF90A")]
[RequiredLicenseCapability(LicenseCapability.Duplication)]
[AutoRegister(LifestyleType.Scoped,
			  typeof(ICommandHandlerBase<DuplicateAuxiliaryShapeCommand, ICommandContext>),
			  false, "CommandHandlers")]
public sealed class DuplicateAuxiliaryShapeCommandHandler(IAuxiliaryShapeStyleInspector styleInspector) : ICommandHandler<DuplicateAuxiliaryShapeCommand, ICommandContext>
{
	private static KeyBasedAuxiliaryShapeCloner GetCloner(AuxiliaryShapeKey keyToCopy,
														  AuxiliaryShapeKey newKey) =>
		new(keyToCopy, newKey);

	/// <summary>
	/// Lazy iterator yielding one or two processes per key, in the set's enumeration order. For
	/// example, keys A (styled) and B (unstyled) give: duplicate A to A', style A', duplicate B to
	/// B'.
	/// </summary>
	private IEnumerable<IProcess<IPlotDefinition, IPlotDefinition>> GetProcesses(ImmutableHashSet<AuxiliaryShapeKey> keys,
																				 PlotDefinitionKey plotDefinitionKey)
	{
		foreach (var key in keys)
		{
			var newKey = AuxiliaryShapeKey.CreateUnique();
			// The style is read from the source key, since newKey has no shape or style yet.
			var style = styleInspector.GetStyle(key, plotDefinitionKey);

			yield return new DuplicateAuxiliaryShapeProcess(GetCloner(key, newKey));

			// Apply style to new auxiliary shape.
			if (style is not null)
				yield return new SetAuxiliaryShapeStyleProcess(newKey, style);
		}
	}

	public void Execute(DuplicateAuxiliaryShapeCommand command, ICommandContext ctx)
	{
		// Compose the operations to do
		var processes = GetProcesses(command.Keys, command.PlotDefinitionKey);
		// Returns early only when Keys is empty, since each key yields at least its duplicate
		// process.
		if (!processes.Any())
			return;

		ctx.Run(new ChangePlotDefinitionProcess(command.PlotDefinitionKey, CompositeProcess.Create(processes)));
	}
}
