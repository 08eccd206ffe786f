/*
 * Holds the pruning that the agenda style processes share. Each customization's target tree is
 * searched for an agenda chapter target, and that target's active and inactive flags decide the
 * outcome: the entry is dropped, retargeted, or kept as it stands. A kept entry keeps its input
 * position.
 */
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using Dratanor.Foundation;
using Dratanor.Library;

using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Agenda;
using Dratanor.Oak.Core.Commands.Agenda;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Resources.ResourceItems;

namespace Dratanor.Oak.Core.Behavior.Processes.Agenda;

public static class PruneActivePropertyProcessModule
{
	/// <summary>
	/// Drops customizations whose <see cref="AgendaChapterCustomizationTarget"/> includes only active chapters, and replaces
	/// those that include both active and inactive chapters with a text target built from a new
	/// <see cref="AgendaChapterCustomizationTarget"/> over the same keys.
	/// </summary>
	public static ImmutableArray<StaticCustomization<T>> PruneAgendaPropertyStack<
		[DynamicallyAccessedMembers(
			DynamicallyAccessedMemberTypes.PublicConstructors |
			DynamicallyAccessedMemberTypes.PublicFields |
			DynamicallyAccessedMemberTypes.NonPublicFields |
			DynamicallyAccessedMemberTypes.PublicProperties |
			DynamicallyAccessedMemberTypes.NonPublicProperties)] T>(this ImmutableArray<StaticCustomization<T>> customizations)
	{
		// Built by Add in input order, so retained customizations keep their original stacking
		// order. An empty input returns an empty array.
		var result = ImmutableArray<StaticCustomization<T>>.Empty;

		foreach (var customization in customizations)
		{
			var chapterTarget = GetAgendaChapterTarget(customization.Target);
			AgendaChapterCustomizationTarget? prunedTarget = null;

			// A null chapter target means no chapter target was found, so the entry is kept
			// unchanged. An inactive-only target also falls through unchanged.
			if (chapterTarget is not null)
			{
				// Example: a target with IncludeActive true, IncludeInactive true and keys K
				// becomes a new chapter target with false, true and K.
				if (chapterTarget.IncludeActive &&
					chapterTarget.IncludeInactive)
				{
					prunedTarget = new AgendaChapterCustomizationTarget(
							false,
							true,
							chapterTarget.TargetedKeys
						);
				}
				else if (chapterTarget.IncludeActive)
				{
					// Active-only entries are skipped entirely, so the result can be shorter than
					// the input.
					continue;
				}
			}

			// The replacement target is built from the pruned chapter target alone, so any
			// text-within or composite wrappers around the original chapter target are not carried
			// over. Only the value is reused.
			var nextCustomization = prunedTarget is not null
				? new StaticCustomization<T>(Dratanor.Oak.Core.Commands.Agenda.AgendaChapterTargetingModule.ToTextTarget(prunedTarget), customization.Value)
				: customization;

			result = result.Add(nextCustomization);
		}

		return result;
	}

	/// <summary>
	/// Searches depth first. Text-within targets recurse into their parent, while composite and
	/// all-composition targets scan their Targets in order and return the first match. Any other
	/// target type yields null.
	/// </summary>
	private static AgendaChapterCustomizationTarget? GetAgendaChapterTarget(IStaticCustomizationTarget target)
	{
		if (target is AgendaChapterCustomizationTarget chapterTarget)
		{
			return chapterTarget;
		}

		if (target is TextWithinCustomizationTarget textWithinTarget)
		{
			return GetAgendaChapterTarget(textWithinTarget.ParentTarget);
		}

		if (target is CompositeCustomizationTarget compositeTarget)
		{
			foreach (var nestedTarget in compositeTarget.Targets)
			{
				if (GetAgendaChapterTarget(nestedTarget) is { } nestedChapterTarget)
				{
					return nestedChapterTarget;
				}
			}

			return null;
		}

		if (target is AllCompositionCustomizationTarget allCompositionTarget)
		{
			foreach (var nestedTarget in allCompositionTarget.Targets)
			{
				if (GetAgendaChapterTarget(nestedTarget) is { } nestedChapterTarget)
				{
					return nestedChapterTarget;
				}
			}
		}

		return null;
	}
}
